// Stand-in for the trading platform host: the enums, attributes, resources and drawing types that
// the scripts in src/ name. The platform itself is not here; nothing reads a colour or a stroke.
#region Using declarations
using System;
#endregion

namespace NinjaTrader.Cbi { }
namespace NinjaTrader.Core.FloatingPoint { }
namespace NinjaTrader.Gui.Tools { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Shapes { }

namespace System.Windows.Media
{
	public class Brush
	{
	}

	public static class Brushes
	{
		public static readonly Brush Green		= new Brush();
		public static readonly Brush Red		= new Brush();
		public static readonly Brush Orange		= new Brush();
		public static readonly Brush SteelBlue	= new Brush();
		public static readonly Brush Goldenrod	= new Brush();
	}
}

namespace NinjaTrader.Gui
{
	public enum PlotStyle
	{
		Line,
		TriangleUp,
		TriangleDown,
	}

	public class Stroke
	{
		public Stroke(System.Windows.Media.Brush brush, float width)
		{
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification
	{
		Right,
	}
}

namespace NinjaTrader.Custom
{
	/// <summary>
	/// The platform's display strings, looked up by name.
	/// </summary>
	public static class Resource
	{
		public static string NinjaScriptIndicatorDescriptionEMA { get { return "Exponential moving average of the input series."; } }
		public static string NinjaScriptIndicatorNameEMA { get { return "EMA"; } }
		public static string Period { get { return "Period"; } }
	}
}

namespace NinjaTrader.NinjaScript
{
	public enum State
	{
		SetDefaults,
		Configure,
		DataLoaded,
	}

	public enum Calculate
	{
		OnBarClose,
	}

	public enum MaximumBarsLookBack
	{
		Infinite,
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyEditorAttribute : Attribute
	{
		public PropertyEditorAttribute(string editorKey)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CategoryOrderAttribute : Attribute
	{
		public CategoryOrderAttribute(string category, int order)
		{
		}
	}
}

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public class PriceLevel
	{
	}
}
