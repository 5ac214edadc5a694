namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
    }
}
