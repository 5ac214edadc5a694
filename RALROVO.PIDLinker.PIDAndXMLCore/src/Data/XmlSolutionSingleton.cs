/*
 * Gives one shared XmlSolution, created on the first read of Solution; in its default mode, Lazy
 * lets only one thread run the factory.
 */
using System;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    public static class XmlSolutionSingleton
    {
        static XmlSolution SolutionFactory()
        {
            return new XmlSolution();
        }
        static readonly Lazy<XmlSolution> Lazy = new Lazy<XmlSolution>(SolutionFactory);

        public static XmlSolution Solution
        {
            get
            {
                return Lazy.Value;
            }
        }
    }
}
