/*
 * A serializable record that pairs a Commands value with a list of string arguments and gives a
 * short text summary of them.
 */
using System;
using System.Collections.Generic;

namespace PipeContainers
{
    [Serializable]
    public class PipeContainer
    {
        public List<string> Arguments = new List<string>();
        public Commands Command;
        public override string ToString()
        {
            // Shows "null" for a null list and the argument itself when there is exactly one;
            // otherwise it shows the count, so an empty list gives "count=0".
            var arguments = "null";
            if (Arguments != null)
            {
                if (Arguments.Count == 1)
                    arguments = Arguments[0];
                else
                    arguments = $"count={Arguments.Count}";
            }

            return $"Command: {Command}\nArg: {arguments}";
        }
    }

    public enum Commands
    {
        Show,
        Load,
        Unload,
        Fit,
        Request,
        Response,
        Empty
    }
}
