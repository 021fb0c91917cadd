/*
 * Declares TrendLevel, a PriceLevel subclass that adds no members and whose empty constructor
 * leaves all setup to the base class.
 */
#region Using declarations
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
    public class TrendLevel : PriceLevel 
    {
        public TrendLevel()
        {
        }
    }
}
