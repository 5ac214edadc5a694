namespace SmartSketchFacade.Objects
{
    // Intergraph-provided value constants for Color.
    public enum ColorConstants
    {
        /// <summary>Black</summary>
        igBlackColor = 0, // Black

        /// <summary>Medium Blue - RGB(0,0,255)</summary>
        igBlueColor = 0x00FF0000, // RGB(0,0,255) - Medium Blue

        /// <summary>Medium Cyan - RGB(0,255,255)</summary>
        igCyanColor = 0x00FFFF00, // RGB(0,255,255) - Medium Cyan

        /// <summary>Medium Green - RGB(0,255,0)</summary>
        igGreenColor = 0x0000FF00, // RGB(0,255,0) - Medium Green

        /// <summary>Medium Magenta - RGB(255,0,255)</summary>
        igMagentaColor = 0x00FF00FF, // RGB(255,0,255) - Medium Magenta

        /// <summary>Medium Red - RGB(255,0,0)</summary>
        igRedColor = 0x000000FF, // RGB(255,0,0) - Medium Red

        /// <summary>Medium Yellow - RGB(255,255,0)</summary>
        igYellowColor = 0x0000FFFF, // RGB(255,255,0) - Medium Yellow

        /// <summary>White - RGB(255,255,255)</summary>
        igWhiteColor = 0x00FFFFFF, // RGB(255,255,255) - White

        /// <summary>Dark Blue- RGB(0,0,128)</summary>
        igDkBlueColor = 0x00800000, // RGB(0,0,128) - Dark Blue

        /// <summary>Dark Cyan - RGB(0,128,128)</summary>
        igDkCyanColor = 0x00808000, // RGB(0,128,128) - Dark Cyan

        /// <summary>Dark Green - RGB(0,128,0)</summary>
        igDkGreenColor = 0x00008000, // RGB(0,128,0) - Dark Green

        /// <summary>Dark Magenta - RGB(128,0,128)</summary>
        igDkMagentaColor = 0x00800080, // RGB(128,0,128) - Dark Magenta

        /// <summary>Dark Red - RGB(128,0,0)</summary>
        igDkRedColor = 0x00000080, // RGB(128,0,0) - Dark Red

        /// <summary>Dark Yellow - RGB(128,128,0)</summary>
        igDkYellowColor = 0x00008080, // RGB(128,128,0) - Dark Yellow

        /// <summary>Dark Gray - RGB(128,128,128)</summary>
        igDkGrayColor = 0x00808080, // RGB(128,128,128) - Dark Gray

        /// <summary>Light Gray - RGB(192,192,192)</summary>
        igLtGrayColor = 0x00C0C0C0, // RGB(192,192,192) - Light Gray

        /// <summary>Background - this is the same color as the view background</summary>
        igBackgroundColor = unchecked((int)0x80000000), // Background color
    }

    // Constants for ObjectType.
    internal enum ObjectType
    {
        /// <summary>Locate Filter</summary>
        igLocateFilter = -2115247550, // Locate Filter

        /// <summary>Dynamics Display</summary>
        igDynamicsDisplay2d = -1911842877, // Dynamics Display

        /// <summary>2D Circle</summary>
        igCircle2d = -1876241792, // 2D Circle

        /// <summary>Distance Units Of Measure</summary>
        igUnitsOfMeasure = -1869924320, // Distance Units Of Measure

        /// <summary>Plane Section</summary>
        igSection = -1821673744, // Plane Section

        /// <summary>Linear Pattern</summary>
        igLinearPattern = -1817329616, // Linear Pattern

        /// <summary>2D B-spline Curve</summary>
        igBsplineCurve2d = -1803336960, // 2D B-spline Curve

        /// <summary>Ellipse Geometry</summary>
        igEllipseGeometry2d = -1801785327, // Ellipse Geometry

        /// <summary>AttributeSets</summary>
        igAttributeSets = -1744936112, // AttributeSets

        /// <summary>AttributeSet</summary>
        igAttributeSet = -1744936111, // AttributeSet

        /// <summary>Attribute</summary>
        igAttribute = -1744936110, // Attribute

        /// <summary>2D Point</summary>
        igPoint2d = -1728529392, // 2D Point

        /// <summary>Datum Frame</summary>
        igDatumFrame = -1727514096, // Datum Frame

        /// <summary>2D Arc</summary>
        igArc2d = -1654322688, // 2D Arc

        /// <summary>2D Ellipse</summary>
        igEllipse2d = -1555480560, // 2D Ellipse

        /// <summary>Stroke</summary>
        igStroke = -1497633853, // Stroke

        /// <summary>Object Set</summary>
        igSelectSet = -1343917919, // Object Set

        /// <summary>Symmetry Relation</summary>
        igSymmetricRelation2d = -1337543808, // Symmetry Relation

        /// <summary>Equal Relation</summary>
        igEqualRelation2d = -1337543803, // Equal Relation

        /// <summary>Colinear Relation</summary>
        igColinearRelation2d = -1337543801, // Colinear Relation

        /// <summary>Arc Geometry</summary>
        igArcGeometry2d = -1277595685, // Arc Geometry

        /// <summary>Simple Dependency Object</summary>
        igSimpleDependencyObject = -1253130051, // Simple Dependency Object

        /// <summary>Circle Geometry</summary>
        igCircleGeometry2d = -1239177342, // Circle Geometry

        /// <summary>Vertical Align Relation</summary>
        igVerticalAlignRelation2d = -1179755088, // Vertical Align Relation

        /// <summary>Offset Relation</summary>
        igOffsetRelation2d = -1164898928, // Offset Relation

        /// <summary>Line Geometry</summary>
        igLineStringGeometry2d = -1056322319, // Line Geometry

        /// <summary>Application</summary>
        igApplication = -1031065312, // Application

        /// <summary>Output Type/</summary>
        igPrinter = -1023074289, // Output Type

        /// <summary>Dialog Bar</summary>
        igDialogBar = -990982573, // Dialog Bar

        /// <summary>Dialog Bar Control</summary>
        igDialogbarControl = -990982567, // Dialog Bar Control

        /// <summary>Transform</summary>
        igTransform = -983297967, // Transform

        /// <summary>Sheet Window</summary>
        igSheetWindow = -945616692, // Sheet Window

        /// <summary>Fix Relation</summary>
        igFixRelation2d = -902087584, // Fix Relation

        /// <summary>Fitted Curve</summary>
        igFittedCurve2d = -822504112, // Fitted Curve

        /// <summary>2D Connection Point</summary>
        igConnector2d = -773244111, // 2D Connection Point

        /// <summary>Active X Control</summary>
        igActiveXControlWindow = -741551547, // Active X Control

        /// <summary>Smart Symbol 2D</summary>
        igSmartSymbol2d = -694205729, // Smart Symbol 2D

        /// <summary>Variable</summary>
        igVariable = -646299728, // Variable

        /// <summary>Group</summary>
        igGroup = -637360432, // Group

        /// <summary>Elliptical Arc</summary>
        igEllipticalArc2d = -566911424, // Elliptical Arc

        /// <summary>Smart Frame Mouse</summary>
        igSmartMouse = -445665943, // Smart Frame Mouse

        /// <summary>Horizontal Align Relation</summary>
        igHorizontalAlignRelation2d = -401894992, // Horizontal Align Relation

        /// <summary>Fillet Relation</summary>
        igFilletRelation2d = -367594016, // Fillet Relation

        /// <summary>
        /// Offset with Hint Relation. Each ObjectType value is a fixed code reported by the sketch
        /// program for an object's type, so a value must never be renumbered or derived. Only the
        /// member name may change without breaking the match against objects read from a sketch.
        /// </summary>
        igOffsetWithHintRelation2d = -328272172, // Offset with Hint Relation

        /// <summary>Layer</summary>
        igLayer = -310847136, // Layer

        /// <summary>Horizontal Relation</summary>
        igHorizontalRelation2d = -280074960, // Horizontal Relation

        /// <summary>Line String</summary>
        igLineString2d = -126503776, // Line String

        /// <summary>Line Geometry</summary>
        igLineGeometry2d = -108649046, // Line Geometry

        /// <summary>Vertical Relation</summary>
        igVerticalRelation2d = -83892864, // Vertical Relation

        /// <summary>
        /// AddIn. The enum's underlying type is int, so negative codes like this one compare
        /// directly with a signed 32-bit type value from the sketch program. No cast or unchecked
        /// conversion is needed here, unlike igBackgroundColor in ColorConstants.
        /// </summary>
        igAddIn = -69359228, // AddIn

        /// <summary>Point Geometry</summary>
        igPointGeometry2d = -45653919, // Point Geometry

        /// <summary>Weld Symbol</summary>
        igWeldSymbol = -42581280, // Weld Symbol

        /// <summary>Layer Group</summary>
        igLayerGroup = -12618560, // Layer Group

        /// <summary>Feature Control Frame</summary>
        igFeatureControlFrame = 77832960, // Feature Control Frame

        /// <summary>Locate Tree</summary>
        igLocateTree = 155444484, // Locate Tree

        /// <summary>Symbol Document</summary>
        igSymbolDocument = 169669181, // Symbol Document

        /// <summary>Point On Relation</summary>
        igPointOnRelation2d = 273497200, // Point On Relation

        /// <summary>Flex Set Relation</summary>
        igFlexSetRelation2d = 279928288, // Flex Set Relation

        /// <summary>Elliptical Arc Geometry</summary>
        igEllipticalArcGeometry2d = 384280993, // Elliptical Arc Geometry

        /// <summary>Rectangle Geometry</summary>
        igRectangleGeometry2d = 384280996, // Rectangle Geometry

        /// <summary>B-Spline Curve Geometry</summary>
        igBSplineCurveGeometry2d = 384280999, // B-Spline Curve Geometry

        /// <summary>Ballon Annotation Element</summary>
        igBalloon = 384307874, // Ballon Annotation Element

        /// <summary>Tool Bar</summary>
        igToolBar = 425014595, // Tool Bar

        /// <summary>Toolbar Control</summary>
        igToolbarControl = 425014599, // Toolbar Control

        /// <summary>Highlight List</summary>
        igHighlightList = 431570965, // Highlight List

        /// <summary>Point Style</summary>
        igPointStyle = 459239585, // Point Style

        /// <summary>Parallel Relation2d</summary>
        igParallelRelation2d = 463670656, // Parallel Relation2d

        /// <summary>Sheet Setup</summary>
        igSheetSetup = 474881841, // Sheet Setup

        /// <summary>Dimension</summary>
        igDimension = 488188096, // Dimension

        /// <summary>Center Mark</summary>
        igCenterMark = 505332096, // Center Mark

        /// <summary>Center Line</summary>
        igCenterLine = 505332097, // Center Line

        /// <summary>Boundary 2D</summary>
        igBoundary2d = 515045920, // Boundary 2D

        /// <summary>Simple Associative Segmented Style</summary>
        igSimpleAssociativeSegmentedStyle = 575062436, // Simple Associative Segmented Style

        /// <summary>Perpendicular2d</summary>
        igPerpendicularRelation2d = 640124384, // Perpendicular2d

        /// <summary>Vector</summary>
        igVector = 666215474, // Vector

        /// <summary>Tangent2d</summary>
        igTangentRelation2d = 709097856, // Tangent2d

        /// <summary>Line</summary>
        igLine2d = 760091584, // Line

        /// <summary>Variable List</summary>
        igVariableList = 761723400, // Variable List

        /// <summary>Key Point Relation</summary>
        igKeyPointRelation2d = 768508992, // Key Point Relation

        /// <summary>Set Relation</summary>
        igSetRelation2d = 769466240, // Set Relation

        /// <summary>2D Rectangle</summary>
        igRectangle2d = 910407728, // 2D Rectangle

        /// <summary>2D Complex String</summary>
        igComplexString2d = 928044128, // 2D Complex String

        /// <summary>Sheet</summary>
        igSheet = 1028092896, // Sheet

        /// <summary>Intersect2d</summary>
        igIntersectRelation2d = 1166881824, // Intersect2d

        /// <summary>Fill Style</summary>
        igFillStyle = 1207747377, // Fill Style

        /// <summary>Hatch Pattern Style</summary>
        igHatchPatternStyle = 1207747378, // Hatch Pattern Style

        /// <summary>Text Character Style</summary>
        igTextCharStyle = 1207747379, // Text Character Style

        /// <summary>Text Style</summary>
        igTextStyle = 1207747380, // Text Style

        /// <summary>Background Sheet</summary>
        igBackdrop = 1261248592, // Background Sheet

        /// <summary>Simple Graphics Bag</summary>
        igSimpleGraphicsBag = 1412436700, // Simple Graphics Bag

        /// <summary>2D Leader</summary>
        igLeader = 1421415312, // 2D Leader

        /// <summary>Smart Frame 2D</summary>
        igSmartFrame2d = 1532309040, // Smart Frame 2D

        /// <summary>Grind Texture</summary>
        igSurfaceFinishTexture = 1546072208, // Grind Texture

        /// <summary>View Filter Set</summary>
        igViewFilterSet = 1547758401, // View Filter Set

        /// <summary>Linear Style</summary>
        igLinearStyle = 1617945632, // Linear Style

        /// <summary>Chamfer Relation2d</summary>
        igChamferRelation2d = 1650559520, // Chamfer Relation2d

        /// <summary>Concentric Relation2d</summary>
        igConcentricRelation2d = 1679388272, // Concentric Relation2d

        /// <summary>Menu Control</summary>
        igMenuControl = 1795531079, // Menu Control

        /// <summary>
        /// 2D Symbol. This is the sketch program's object type code, not the
        /// GraphicSymbolType.Symbol2d file kind. The two enums are separate, and their numeric
        /// values have no relation to each other, so one must never be cast to the other.
        /// </summary>
        igSymbol2d = 1906059870, // 2D Symbol

        /// <summary>TextBox</summary>
        igTextBox = 2004510816, // TextBox

        /// <summary>TransformServices</summary>
        igTransformServices = 2035534108, // TransformServices

        /// <summary>Document</summary>
        igDocument = 2130689632, // Document

        /// <summary>
        /// Glue Point. The other members run in ascending order of value, but this one is placed
        /// last even though its value falls between igRectangle2d and igComplexString2d. Code that
        /// walks the members must not assume they are sorted by value, for example by binary
        /// searching over Enum.GetValues. A new member must also not reuse an existing value, or
        /// Enum.GetName and ToString on that code could return either name.
        /// </summary>
        igGluePoint = 912270654
    }
}
