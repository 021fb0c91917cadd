// Stand-in for the trading platform host: the base of every indicator. It does the host's part:
// takes an indicator through its states, feeds it the bars of each series that it asked for,
// keeps the indicators that it built on those series up to date, and holds its plots.
#region Using declarations
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator
	{
		private readonly List<Indicator> children = new List<Indicator>();

		protected Indicator()
		{
			SetState(State.SetDefaults);
		}

		protected virtual void OnStateChange()
		{
		}

		protected virtual void OnBarUpdate()
		{
		}

		#region Properties
		public State State { get; private set; }
		public string Description { get; set; }
		public string Name { get; set; }
		public Calculate Calculate { get; set; }
		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool DrawHorizontalGridLines { get; set; }
		public bool DrawVerticalGridLines { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public MaximumBarsLookBack MaximumBarsLookBack { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }
		public double TickSize { get; set; } = 0.25;

		public List<Bars> BarsArray { get; } = new List<Bars>();
		public int BarsInProgress { get; private set; }
		public int CurrentBar { get { return BarsArray[BarsInProgress].CurrentBar; } }
		public int[] CurrentBars { get { return BarsArray.Select(bars => bars.CurrentBar).ToArray(); } }
		public ISeries<double> Input { get { return BarsArray[0]; } }
		public ISeries<double> High { get { return new BarValues<double>(BarsArray[BarsInProgress], bar => bar.High); } }
		public ISeries<double> Low { get { return new BarValues<double>(BarsArray[BarsInProgress], bar => bar.Low); } }
		public ISeries<DateTime> Time { get { return new BarValues<DateTime>(BarsArray[BarsInProgress], bar => bar.Time); } }
		public ISeries<DateTime>[] Times { get { return BarsArray.Select(bars => new BarValues<DateTime>(bars, bar => bar.Time)).ToArray(); } }

		public List<string> PlotNames { get; } = new List<string>();
		public List<Series<double>> Values { get; } = new List<Series<double>>();
		public Series<double> Value { get { return Values[0]; } }
		public double this[int barsAgo] { get { return Value[barsAgo]; } }
		#endregion

		protected void AddPlot(Stroke stroke, PlotStyle plotStyle, string name)
		{
			PlotNames.Add(name);
			Values.Add(new Series<double>(this));
		}

		protected void AddPlot(Brush brush, string name)
		{
			AddPlot(new Stroke(brush, 1), PlotStyle.Line, name);
		}

		/// <summary>
		/// Adds a series built from the primary bars: Minute groups into slots of value minutes
		/// counted from midnight, Day, Week (Monday to Sunday) and Month by calendar.
		/// </summary>
		protected void AddDataSeries(BarsPeriodType periodType, int value)
		{
			Func<DateTime, DateTime> slotEnd;
			if (periodType == BarsPeriodType.Minute)
				slotEnd = time => time.Date.AddMinutes(Math.Ceiling(time.TimeOfDay.TotalMinutes / value) * value);
			else if (periodType == BarsPeriodType.Day)
				slotEnd = time => time.Date.AddDays(1);
			else if (periodType == BarsPeriodType.Week)
				slotEnd = time => time.Date.AddDays(7 - ((int)time.DayOfWeek + 6) % 7);
			else
				slotEnd = time => new DateTime(time.Year, time.Month, 1).AddMonths(1);
			BarsArray.Add(new Bars(BarsArray[0].Items, slotEnd));
		}

		public void Print(object value)
		{
			Console.WriteLine(value);
		}

		/// <summary>
		/// Runs the indicator over the bars: Configure, DataLoaded, then for each bar OnBarUpdate on
		/// the primary series and on each added series whose bar this one completes.
		/// </summary>
		public void Run(IEnumerable<Bar> bars)
		{
			Load(new Bars(bars, time => time));
			for (int index = 0; index < BarsArray[0].Items.Count; index++)
				for (int series = 0; series < BarsArray.Count; series++)
					if (BarsArray[series].Advance(index))
						Update(series);
		}

		/// <summary>
		/// Puts the indicator on its first series and takes it through Configure and DataLoaded.
		/// </summary>
		private void Load(Bars bars)
		{
			BarsArray.Add(bars);
			SetState(State.Configure);
			SetState(State.DataLoaded);
		}

		private void SetState(State state)
		{
			State = state;
			OnStateChange();
		}

		private T AddChild<T>(T indicator, ISeries<double> input) where T : Indicator
		{
			indicator.Load((Bars)input);
			children.Add(indicator);
			return indicator;
		}

		private void Update(int series)
		{
			foreach (Indicator child in children)
				if (child.BarsArray[0] == BarsArray[series])
					child.Update(0);
			BarsInProgress = series;
			OnBarUpdate();
		}
	}
}
