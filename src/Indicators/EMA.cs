#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Plots an exponential moving average of the Input series.
	/// An exponential moving average is a moving average where the most current data has a heavier weighting. 
	/// We take the current value and multiply it by a weighting factor, then we take the last period's 
	/// EMA and add it to our current value times 1-the weighting factor.
	/// </summary>
	public class EMA : Indicator
	{
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description					= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionEMA;
				Name						= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameEMA;
				// Non-lag indicators such as this should be marked as overlay
				IsOverlay					= true;
				/*By default we suspend this indicator while it's not plotted, to avoid causing unnecessary
				calculation overhead. In the event that your use case requires specific action execute regardless
				of whether it's plotted or not, please change this value.*/
				IsSuspendedWhileInactive 	= true;
				Period		 				= 14;
				AddPlot(Brushes.Goldenrod, NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameEMA);
			}
			else if (State == State.Configure)	
			{
				// Weighting factor: with Period 14, constant1 is 2/15 ≈ 0.1333 and constant2 is
				// 13/15 ≈ 0.8667; they always sum to 1.
				constant1 = 2.0 / (1 + Period);
				constant2 = 1 - (2.0 / (1 + Period));
			}
		}

		protected override void OnBarUpdate()
		{
			// On the first bar just initialize the Indicator with Input[0], otherwise calculate the EMA
			Value[0] = (CurrentBar == 0) 
				? Input[0] 
				: Input[0] * constant1 + constant2 * Value[1];
		}

		#region Properties
		[NinjaScriptProperty] // this attribute is required for any variable to appear to user in indicator/strategy dialog box
		[Display(ResourceType = typeof(NinjaTrader.Custom.Resource), Name = "Period", GroupName = "NinjaScriptParameters", Order = 0)]
		[Range(1, int.MaxValue)]
		public int Period
		{ get; set; }
	#endregion

		/// <summary>
		/// Set in Configure, so they reflect the Period in force when the indicator is configured.
		/// </summary>
		private double constant1;
		private double constant2;
	}
}

#region Factory method

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator
	{
		public EMA EMA(ISeries<double> input, int period)
		{
			EMA indicator = new EMA();
			indicator.Period = period;
			return AddChild(indicator, input);
		}
	}
}

#endregion
