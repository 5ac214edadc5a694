namespace SmartSketchFacade
{
    /// <summary>
    /// The type of the symbol file, eg symbol2d is 2d graphics while symbol3d
    /// is 3d graphics
    /// </summary>
    internal enum GraphicSymbolType
    {
        /// <summary>
        /// A group of graphics - not a real file
        /// </summary>
        Group,

        /// <summary>
        /// A 2d symbol - these are migrated from the 2d SmartSketch environment
        /// </summary>
        Symbol2d,

        /// <summary>
        /// Inner 2d symbol
        /// </summary>
        Symbol2dInner,

        /// <summary>
        /// 2d frame - these will be edited by the SmartFrame2d command
        /// </summary>
        SmartFrame2d,

        /// <summary>
        /// a 2d nozzle
        /// </summary>
        Nozzle,
    }
}
