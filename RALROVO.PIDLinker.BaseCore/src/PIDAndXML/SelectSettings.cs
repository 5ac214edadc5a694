/*
 * Holds selection-highlight settings as mutable public fields with defaults: a red brush and red
 * shadow for selected elements, gray for others, a thickness multiple of 2, a z-order of 100, and
 * a per-key brush map.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace RALROVO.PIDLinker.BaseCore.PIDAndXML
{
	public class SelectSettings
	{
		public bool UseCustomElementsColor = false;
		public int ZOrder = 100;
		public Brush SelectedBrush = Brushes.Red;
		public double ThicknessMultiple = 2;
		public Dictionary<string, Brush> CurrentElementBrushes { get; } = new Dictionary<string, Brush>();
		public DropShadowEffect Effect = new DropShadowEffect { BlurRadius = 10, Color = Colors.Red, ShadowDepth = 0 };
		public Brush BaseElementBrush = Brushes.Gray;
	}
}
