/*
 * Holds a late-bound symbol object given by internal code and exposes no public members.
 */
using SmartSketchFacade.Objects;

namespace SmartSketchFacade.Objects
{
    public class Symbol2d
    {
        internal dynamic _Symbol2d;

        internal Symbol2d(object obj)
        {
            _Symbol2d = obj;
        }
    }
}
