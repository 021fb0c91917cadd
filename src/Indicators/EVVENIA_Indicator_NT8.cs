/*
 * Marks long and short entries on the primary series and follows one simulated trade at a time,
 * drawing its stop and target. Configure adds two more series, BarsArray[1] for the higher
 * timeframe and BarsArray[2] for the lower one, and DataLoaded builds EMAs and per-bar state
 * series on them. OnBarUpdate runs once for each series: the secondary passes store the latest EMA
 * values in fields, and the primary pass reads those stored values as trend filters. Trade state,
 * stops and targets live in Series synced to primary bars, so each bar starts from the values at
 * [1].
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
using SharpDX.Direct2D1;
using NinjaTrader.Gui.Tools;
#endregion

using NinjaTrader.NinjaScript.DrawingTools;

/// <summary>
/// Timeframes for the two added series. extraTFValue turns the M values into minute counts, while
/// D1, W1 and MN1 give a period of 1 and their unit comes from the bars period type chosen in
/// Configure.
/// </summary>
public enum ETimeFrame
{
	// Minute timeframes
	M1,
	M3,
	M5,
	M10,
	M15,
	M30,
	M45,
	M60,
	M120,
	M180,
	M240,
	// Daily and higher timeframes
	D1,  // Daily
	W1,  // Weekly
	MN1  // Monthly
}

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Sets the order of the property groups in the indicator dialog, from 0 to 3.
	/// </summary>
	[CategoryOrder("Trading Sessions", 0)]
	[CategoryOrder("Stop and Profit", 1)]
	[CategoryOrder("HTF Filter", 2)]
	[CategoryOrder("LTF Filter", 3)]
	public class EVVENIAIndicator : Indicator
	{
		/// <summary>
		/// Latest EMA values, stored when the added series update so that the primary pass can read
		/// them. They start as NaN and keep their last value between secondary bars.
		/// </summary>
		private double htfFastEMA_0 = double.NaN;
		private double htfSlowEMA_0 = double.NaN;
		private double ltfFastEMA_0 = double.NaN;
		private double ltfSlowEMA_0 = double.NaN;

		/// <summary>
		/// Child EMAs created in DataLoaded, the HTF pair over BarsArray[1] and the LTF pair over
		/// BarsArray[2].
		/// </summary>
		private EMA htfFastEMA;
		private EMA htfSlowEMA;
		private EMA ltfFastEMA;
		private EMA ltfSlowEMA;

		/// <summary>
		/// Synced to primary bars, so [1] holds the previous bar's trade state. Only one side can
		/// be active at a time, because a new signal needs both flags false.
		/// </summary>
		private Series<bool> buyTradeActive;
		private Series<bool> sellTradeActive;

		/// <summary>
		/// Stop and target levels for each side, carried forward bar by bar. They stay NaN until
		/// that side's first signal.
		/// </summary>
		private Series<double> buyStopLoss;
		private Series<double> sellStopLoss;
		private Series<double> buyTakeProfit;
		private Series<double> sellTakeProfit;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description = @"Enter the description for your new custom Indicator here.";
				Name = "EVVENIAIndicator";
				// OnBarUpdate runs once per closed bar, so [0] is the bar that just finished.
				Calculate = Calculate.OnBarClose;
				IsOverlay = true;
				DisplayInDataBox = true;
				DrawOnPricePanel = true;
				DrawHorizontalGridLines = true;
				DrawVerticalGridLines = true;
				PaintPriceMarkers = true;
				// Infinite look-back lets the custom Series keep every bar rather than a limited
				// window.
				MaximumBarsLookBack = MaximumBarsLookBack.Infinite;
				ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive = true;
				EnableTradingSession = true;
				// Only the hour and minute of these values are used, in isInSession.
				SessionStartTime = DateTime.Parse("10:30 AM");
				SessionEndTime = DateTime.Parse("12:30 PM");

				HigherTimeFrame = ETimeFrame.M240;

				LowerTimeFrame = ETimeFrame.M30;
					
				StopLossBufferTicks = 8;
				RewardRiskMultiple = 3;
				EnableTrailingStop = true;
				EnableHTFFilter = true;
				HtfFastEMAPeriod = 20;
				ShowHtfFastEMA = false;
				HtfSlowEMAPeriod = 100;
				ShowHtfSlowEMA = false;
				EnableLTFFilter = true;
				LtfFastEMAPeriod = 20;
				ShowLtfFastEMA = false;
				LtfSlowEMAPeriod = 100;
				ShowLtfSlowEMA = false;


				// The order of these AddPlot calls sets the Values indices 0 to 7 that the plot
				// properties below return, so reordering them changes which plot each property
				// points to.
				AddPlot(new Stroke(Brushes.Green, 6), PlotStyle.TriangleUp, "LongEntry");
				AddPlot(new Stroke(Brushes.Red, 6), PlotStyle.TriangleDown, "ShortEntry");
				AddPlot(new Stroke(Brushes.Green, 2), PlotStyle.Line, "TakeProfitLine");
				AddPlot(new Stroke(Brushes.Red, 2), PlotStyle.Line, "StopLossLine");

				AddPlot(Brushes.Orange, "HTFFastEMA");
				AddPlot(Brushes.SteelBlue, "HTFSlowEMA");
				AddPlot(Brushes.Orange, "LTFFastEMA");
				AddPlot(Brushes.SteelBlue, "LTFSlowEMA");
			}
			
			else if (State == State.Configure)
			{
				// The HTF series is added first and becomes BarsArray[1], then the LTF series
				// becomes BarsArray[2]. DataLoaded and OnBarUpdate depend on this order. The final
				// else branch handles MN1.
				if (HigherTimeFrame == ETimeFrame.M1 || HigherTimeFrame == ETimeFrame.M3 || HigherTimeFrame == ETimeFrame.M5 || 
				    HigherTimeFrame == ETimeFrame.M10 || HigherTimeFrame == ETimeFrame.M15 || HigherTimeFrame == ETimeFrame.M30 || 
				    HigherTimeFrame == ETimeFrame.M45 || HigherTimeFrame == ETimeFrame.M60 || HigherTimeFrame == ETimeFrame.M120 || 
				    HigherTimeFrame == ETimeFrame.M180 || HigherTimeFrame == ETimeFrame.M240)
				    AddDataSeries(BarsPeriodType.Minute, extraTFValue(HigherTimeFrame));
				else if (HigherTimeFrame == ETimeFrame.D1)
				    AddDataSeries(BarsPeriodType.Day, extraTFValue(HigherTimeFrame));
				else if (HigherTimeFrame == ETimeFrame.W1)
				    AddDataSeries(BarsPeriodType.Week, extraTFValue(HigherTimeFrame));
				else // Monthly
				    AddDataSeries(BarsPeriodType.Month, extraTFValue(HigherTimeFrame));
				
				// Add Lower Timeframe series
				if (LowerTimeFrame == ETimeFrame.M1 || LowerTimeFrame == ETimeFrame.M3 || LowerTimeFrame == ETimeFrame.M5 || 
				    LowerTimeFrame == ETimeFrame.M10 || LowerTimeFrame == ETimeFrame.M15 || LowerTimeFrame == ETimeFrame.M30 || 
				    LowerTimeFrame == ETimeFrame.M45 || LowerTimeFrame == ETimeFrame.M60 || LowerTimeFrame == ETimeFrame.M120 || 
				    LowerTimeFrame == ETimeFrame.M180 || LowerTimeFrame == ETimeFrame.M240)
				    AddDataSeries(BarsPeriodType.Minute, extraTFValue(LowerTimeFrame));
				else if (LowerTimeFrame == ETimeFrame.D1)
				    AddDataSeries(BarsPeriodType.Day, extraTFValue(LowerTimeFrame));
				else if (LowerTimeFrame == ETimeFrame.W1)
				    AddDataSeries(BarsPeriodType.Week, extraTFValue(LowerTimeFrame));
				else // Monthly
				    AddDataSeries(BarsPeriodType.Month, extraTFValue(LowerTimeFrame));
			}
			
			else if (State == State.DataLoaded)
			{				
				// Each EMA is built on its own timeframe's bars, so its [0] changes only when that
				// series closes a bar.
				htfFastEMA				= EMA(BarsArray[1], HtfFastEMAPeriod);
				htfSlowEMA				= EMA(BarsArray[1], HtfSlowEMAPeriod);
				
				ltfFastEMA				= EMA(BarsArray[2], LtfFastEMAPeriod);
				ltfSlowEMA				= EMA(BarsArray[2], LtfSlowEMAPeriod);
				
				// Series created with this owner get one slot for each primary bar.
				buyTradeActive			= new Series<bool>(this);
				sellTradeActive			= new Series<bool>(this);
				
				buyStopLoss				= new Series<double>(this);
				sellStopLoss			= new Series<double>(this);
				buyTakeProfit			= new Series<double>(this);
				sellTakeProfit			= new Series<double>(this);
			}
		}
		
		/// <summary>
		/// Gives the period value for AddDataSeries. For example, M240 becomes Minute with 240, and
		/// W1 becomes Week with 1.
		/// </summary>
		private int extraTFValue(ETimeFrame timeFrame)
		{
		    switch (timeFrame)
		    {
		        case ETimeFrame.M1: return 1;
		        case ETimeFrame.M3: return 3;
		        case ETimeFrame.M5: return 5;
		        case ETimeFrame.M10: return 10;
		        case ETimeFrame.M15: return 15;
		        case ETimeFrame.M30: return 30;
		        case ETimeFrame.M45: return 45;
		        case ETimeFrame.M60: return 60;
		        case ETimeFrame.M120: return 120;
		        case ETimeFrame.M180: return 180;
		        case ETimeFrame.M240: return 240;
		        case ETimeFrame.D1: return 1;
		        case ETimeFrame.W1: return 1;
		        case ETimeFrame.MN1: return 1;
		        default: return 1;  // Default to 1 minute if timeframe is not found
		    }
		}

		/// <summary>
		/// Compares minutes since midnight, with the start excluded and the end included. With
		/// 10:30 to 12:30 the window is 630 to 750, so a bar stamped 10:30 is outside and bars at
		/// 10:31 and 12:30 are inside.
		/// </summary>
		private bool isInSession()
		{
			if (!EnableTradingSession)
				return true;
			
			int time = Times[0][0].Hour * 60 + Times[0][0].Minute;
			int sessStart = SessionStartTime.Hour * 60 + SessionStartTime.Minute;
			int sessEnd = SessionEndTime.Hour * 60 + SessionEndTime.Minute;
			
			if (time > sessStart && time <= sessEnd)
		        return true;
		    else
		        return false;
		}

		/// <summary>
		/// BarsInProgress shows which series (0, 1 or 2) caused this call.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Stores the HTF EMA values for later primary passes to use.
			if (BarsInProgress == 1 && CurrentBars[1] >= 0)
			{
				htfFastEMA_0 = htfFastEMA[0];
				htfSlowEMA_0 = htfSlowEMA[0];
			}
			
			if (BarsInProgress == 2 && CurrentBars[2] >= 0)
			{
				ltfFastEMA_0 = ltfFastEMA[0];
				ltfSlowEMA_0 = ltfSlowEMA[0];
			}
			
			// Primary-series pass, where trades are evaluated and plots written.
			if (BarsInProgress == 0 && CurrentBars[0] >= 0)
			{
				// Any exception is printed with the bar time, and processing goes on with the next
				// bar.
				try
				{
					// Seeds the state series so the next bar's reads at [1] have defined values.
					// It returns early because Low[1] and High[1] do not exist yet.
					if (CurrentBars[0] == 0)
					{
						buyTradeActive[0] 		= false;
						sellTradeActive[0] 		= false;
						
						sellStopLoss[0]			= double.NaN;
						buyStopLoss[0]			= double.NaN;
						sellTakeProfit[0]		= double.NaN;
						buyTakeProfit[0]		= double.NaN;
						
						return;
					}
					
					// Each EMA plot is set only when its Show option is on; otherwise that bar
					// stays unset.
					if (ShowHtfFastEMA)
						HTFFastEMAPlot[0] = htfFastEMA_0;
						
					if (ShowHtfSlowEMA)
						HTFSlowEMAPlot[0] = htfSlowEMA_0;
						
					if (ShowLtfFastEMA)
						LTFFastEMAPlot[0] = ltfFastEMA_0;
					
					if (ShowLtfSlowEMA)
						LTFSlowEMAPlot[0] = ltfSlowEMA_0;
						
					bool trendUp = (!EnableHTFFilter || htfFastEMA_0 > htfSlowEMA_0);
			        // Equal fast and slow values count as down, so exactly one of trendUp and
			        // trendDown holds while the filter is on; with it off both hold. Until the
			        // timeframe's first bar the cached EMAs are NaN, so neither holds.
			        bool trendDown = (!EnableHTFFilter || htfFastEMA_0 <= htfSlowEMA_0);
					
					// Same rule as the HTF filter, applied to the lower timeframe's EMAs.
					bool ltfUp = (!EnableLTFFilter || ltfFastEMA_0 > ltfSlowEMA_0);
					bool ltfDown = (!EnableLTFFilter || ltfFastEMA_0 <= ltfSlowEMA_0);
					
					// Checks the previous bar's levels against this bar's range. For example, with
					// a stop of 99.5 and Low[0] = 99.4 the long ends here. A trade that ends on
					// this bar leaves the way open for a new signal on the same bar.
					if (buyTradeActive[1] && (Low[0] <= buyStopLoss[1] || High[0] >= buyTakeProfit[1]))
				        buyTradeActive[0] = false;
				    else
						buyTradeActive[0] = buyTradeActive[1];
						
					if (sellTradeActive[1] && (High[0] >= sellStopLoss[1] || Low[0] <= sellTakeProfit[1]))
					    sellTradeActive[0] = false;
					else
						sellTradeActive[0] = sellTradeActive[1];

					// A long needs no active trade on either side, both filters up, a bar with a
					// lower high and lower low than the previous one, and the bar inside the
					// session. bullPush and bearPush cannot both be true, since their low
					// comparisons are opposite.
					bool bullPush = !buyTradeActive[0] && !sellTradeActive[0] && trendUp && ltfUp && Low[1] > Low[0] && High[1] > High[0] && isInSession();
					bool bearPush = !sellTradeActive[0] && !buyTradeActive[0] && trendDown && ltfDown && Low[1] < Low[0] && High[1] < High[0] && isInSession();
					
					// A signal resets both levels from this bar. Otherwise the else branch carries
					// them forward, and with trailing on, Math.Max keeps the stop NaN until the
					// first trade. After a trade ends, the stop keeps trailing until the next
					// signal replaces it.
					if (bullPush)
				    {
						buyTradeActive[0] = true;
						
				        // Example: Low 100, High 101, 8 ticks and TickSize 0.25 give a stop of 98.
				        // Risk from the high is 3, so with a multiple of 3 the target is 101 + 9 =
				        // 110.
				        buyStopLoss[0] = Low[0] - StopLossBufferTicks * TickSize;
				        buyTakeProfit[0] = High[0] + (High[0] - buyStopLoss[0]) * RewardRiskMultiple;
				    }
					else
					{
						// Sets proper stop and profit for existing long trade 
						if (EnableTrailingStop)
					    	buyStopLoss[0] = Math.Max(buyStopLoss[1], Low[0] - StopLossBufferTicks * TickSize);
						else
							buyStopLoss[0] = buyStopLoss[1];
					    
					    // The target stays fixed for the life of a trade; only the stop trails.
					    buyTakeProfit[0] = buyTakeProfit[1];
					}

					if (bearPush)
				    {
						sellTradeActive[0] = true;
						
				        // Mirror of the long case. With High 101, Low 100, 8 ticks of 0.25 and a
				        // multiple of 3, the stop is 103 and the target is 100 − 9 = 91.
				        sellStopLoss[0] = High[0] + StopLossBufferTicks * TickSize;
				        sellTakeProfit[0] = Low[0] - (sellStopLoss[0] - Low[0]) * RewardRiskMultiple;
				    }
					else
					{
						// Sets proper stop and profit for existing short trade
						if (EnableTrailingStop)
					    	sellStopLoss[0] = Math.Min(sellStopLoss[1], High[0] + StopLossBufferTicks * TickSize);
						else
							sellStopLoss[0] = sellStopLoss[1];
					    
					    // With trailing on, Math.Min lets the short stop only move down.
					    sellTakeProfit[0] = sellTakeProfit[1];
					}
					
					//Send back buy/sell stops for charting
					if (buyTradeActive[0])
					{
						// When no trade is active, neither line is set on that bar.
						StopLossLine[0]			= buyStopLoss[0];
						TakeProfitLine[0]		= buyTakeProfit[0];
					}
					else if (sellTradeActive[0])
				    {
						StopLossLine[0] 		= sellStopLoss[0];
						TakeProfitLine[0] 		= sellTakeProfit[0];
				    }
					
					//Draw triangles
					if (bullPush)
						LongEntry[0] = Low[0];
					
					if (bearPush)
						ShortEntry[0] = High[0];
				}
				
				catch (Exception e)
				{
					// Time[0] is the primary bar time, since only the primary pass reaches this
					// catch.
					Print(Time[0] + " " + e.Message);
				}
			}
		}

		#region Properties
		
		// User Input Below
		[NinjaScriptProperty]
		[Display(Name="Enable Trading Sessions", Order=10, GroupName="Trading Sessions")]
		public bool EnableTradingSession
		{ get; set; }
		
		/// <summary>
		/// The date part is ignored; only the hour and minute count.
		/// </summary>
		[NinjaScriptProperty]
		[PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
		[Display(Name="Session Start Time", Order=20, GroupName="Trading Sessions")]
		public DateTime SessionStartTime
		{ get; set; }
		
		[NinjaScriptProperty]
		[PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
		[Display(Name="Session End Time", Order=30, GroupName="Trading Sessions")]
		public DateTime SessionEndTime
		{ get; set; }

		
		/// <summary>
		/// Multiplied by TickSize, so the distance depends on the instrument.
		/// </summary>
		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		[Display(Name="Stop Loss Buffer (in Ticks)", Order=10, GroupName="Stop and Profit")]
		public int StopLossBufferTicks
		{ get; set; }

		/// <summary>
		/// A value of 0 puts a long's target at the signal bar's high and a short's at its low.
		/// </summary>
		[NinjaScriptProperty]
		[Range(0, double.MaxValue)]
		[Display(Name="Reward Risk Multiple", Order=20, GroupName="Stop and Profit")]
		public double RewardRiskMultiple
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name="Enable Trailing Stop", Order=30, GroupName="Stop and Profit")]
		public bool EnableTrailingStop
		{ get; set; }
		
		[NinjaScriptProperty]
		[Display(Name="Enable", Order=10, GroupName="HTF Filter")]
		public bool EnableHTFFilter
		{ get; set; }

		/// <summary>
		/// Read only in Configure, where it picks the period type and value for BarsArray[1].
		/// </summary>
		[NinjaScriptProperty]
		[Display(Name="Timeframe", Order=20, GroupName="HTF Filter")]
		public ETimeFrame HigherTimeFrame
		{ get; set; }

		/// <summary>
		/// No rule requires the fast period to be shorter than the slow one; the filter only
		/// compares the two EMA values.
		/// </summary>
		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		[Display(Name="Fast EMA Period", Order=30, GroupName="HTF Filter")]
		public int HtfFastEMAPeriod
		{ get; set; }

		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		[Display(Name="Slow EMA Period", Order=40, GroupName="HTF Filter")]
		public int HtfSlowEMAPeriod
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name="Show Fast EMA", Order=50, GroupName="HTF Filter")]
		public bool ShowHtfFastEMA
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name="Show Slow EMA", Order=60, GroupName="HTF Filter")]
		public bool ShowHtfSlowEMA
		{ get; set; }
		
		[NinjaScriptProperty]
		[Display(Name="Enable", Order=10, GroupName="LTF Filter")]
		public bool EnableLTFFilter
		{ get; set; }

		/// <summary>
		/// Read only in Configure, where it picks the period type and value for BarsArray[2].
		/// </summary>
		[NinjaScriptProperty]
		[Display(Name="Lower Timeframe", Order=20, GroupName="LTF Filter")]
		public ETimeFrame LowerTimeFrame
		{ get; set; }

		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		[Display(Name="Fast EMA Period", Order=30, GroupName="LTF Filter")]
		public int LtfFastEMAPeriod
		{ get; set; }

		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		[Display(Name="Slow EMA Period", Order=40, GroupName="LTF Filter")]
		public int LtfSlowEMAPeriod
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name="Show Fast EMA", Order=50, GroupName="LTF Filter")]
		public bool ShowLtfFastEMA
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name="Show Slow EMA", Order=60, GroupName="LTF Filter")]
		public bool ShowLtfSlowEMA
		{ get; set; }
		// End User Input

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> LongEntry
		{
			// Values[0] is the first plot added in SetDefaults; each property below follows that
			// same order.
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> ShortEntry
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> TakeProfitLine
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> StopLossLine
		{
			get { return Values[3]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> HTFFastEMAPlot
		{
			get { return Values[4]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> HTFSlowEMAPlot
		{
			get { return Values[5]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> LTFFastEMAPlot
		{
			get { return Values[6]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> LTFSlowEMAPlot
		{
			get { return Values[7]; }
		}


		#endregion
	}
}
