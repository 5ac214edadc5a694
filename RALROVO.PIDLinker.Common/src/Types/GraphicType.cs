/*
 * Drawing kinds with fixed values; their names also form the folder names in Constants.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    public enum GraphicType
    {
        PID = 0,
        ISO = 1,
        SPI = 2,
        ELE = 3
    }
}
