// Stand-in for the trading platform host: bars and the series that scripts index by bars-ago,
// where [0] is the bar in progress and [1] the one before it.
#region Using declarations
using System;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;
#endregion

namespace NinjaTrader.Data
{
	public enum BarsPeriodType
	{
		Minute,
		Day,
		Week,
		Month,
	}

	/// <summary>
	/// One bar; Time is the time the bar closes.
	/// </summary>
	public record Bar(DateTime Time, double Open, double High, double Low, double Close);

	/// <summary>
	/// A series of bars; indexed by bars-ago it gives the close.
	/// </summary>
	public class Bars : NinjaTrader.NinjaScript.ISeries<double>
	{
		private readonly List<Bar> bars = new List<Bar>();
		private readonly List<int> lastSourceBars = new List<int>();

		/// <summary>
		/// Groups the source bars into slots: consecutive bars whose slotEnd is the same make one
		/// bar with the first open, highest high, lowest low, last close and the slot's end as time.
		/// </summary>
		public Bars(IEnumerable<Bar> source, Func<DateTime, DateTime> slotEnd)
		{
			int index = 0;
			foreach (Bar bar in source)
			{
				DateTime end = slotEnd(bar.Time);
				if (bars.Count > 0 && bars[bars.Count - 1].Time == end)
				{
					Bar last = bars[bars.Count - 1];
					bars[bars.Count - 1] = last with { High = Math.Max(last.High, bar.High), Low = Math.Min(last.Low, bar.Low), Close = bar.Close };
					lastSourceBars[bars.Count - 1] = index++;
				}
				else
				{
					bars.Add(bar with { Time = end });
					lastSourceBars.Add(index++);
				}
			}
		}

		public IReadOnlyList<Bar> Items { get { return bars; } }

		public int CurrentBar { get; private set; } = -1;

		public double this[int barsAgo] { get { return GetBar(barsAgo).Close; } }

		public Bar GetBar(int barsAgo)
		{
			if (barsAgo < 0 || barsAgo > CurrentBar)
				throw new ArgumentOutOfRangeException(nameof(barsAgo), barsAgo, "Bar " + barsAgo + " bars ago is before the first bar.");
			return bars[CurrentBar - barsAgo];
		}

		/// <summary>
		/// Moves to the next bar when the source bar at sourceIndex completes it.
		/// </summary>
		public bool Advance(int sourceIndex)
		{
			if (CurrentBar + 1 >= bars.Count || lastSourceBars[CurrentBar + 1] != sourceIndex)
				return false;
			CurrentBar++;
			return true;
		}
	}
}

namespace NinjaTrader.NinjaScript
{
	public interface ISeries<T>
	{
		T this[int barsAgo] { get; }
	}

	/// <summary>
	/// One field of the bars, indexed by bars-ago.
	/// </summary>
	public class BarValues<T> : ISeries<T>
	{
		private readonly Bars bars;
		private readonly Func<Bar, T> field;

		public BarValues(Bars bars, Func<Bar, T> field)
		{
			this.bars	= bars;
			this.field	= field;
		}

		public T this[int barsAgo] { get { return field(bars.GetBar(barsAgo)); } }
	}

	/// <summary>
	/// A value per bar of the indicator's first series; a double slot that was never set reads NaN.
	/// </summary>
	public class Series<T> : ISeries<T>
	{
		private static readonly T empty = typeof(T) == typeof(double) ? (T)(object)double.NaN : default(T);
		private readonly Indicator indicator;
		private readonly Dictionary<int, T> slots = new Dictionary<int, T>();

		public Series(Indicator indicator)
		{
			this.indicator = indicator;
		}

		public T this[int barsAgo]
		{
			get { return GetValueAt(Index(barsAgo)); }
			set { slots[Index(barsAgo)] = value; }
		}

		private int Index(int barsAgo)
		{
			int index = indicator.BarsArray[0].CurrentBar - barsAgo;
			if (index < 0)
				throw new ArgumentOutOfRangeException(nameof(barsAgo), barsAgo, "Bar " + barsAgo + " bars ago is before the first bar.");
			return index;
		}

		public T GetValueAt(int barIndex)
		{
			T value;
			return slots.TryGetValue(barIndex, out value) ? value : empty;
		}
	}
}
