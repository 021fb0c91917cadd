/*
 * Runs indicators over short hand-built runs of five-minute bars and compares each plot, read by
 * primary bar index, with values worked out by hand. Signals turns off the session, both trend
 * filters and the trailing stop, so each test switches on only the feature it checks. An N in an
 * expected array marks a bar whose slot was never set.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;
#endregion

public class IndicatorTests
{
	private const double N = double.NaN;
	/// <summary>
	/// A Monday at 10:05, so fifteen-minute slots end at 10:15, 10:30 and 10:45, and the day's bars
	/// share one daily slot.
	/// </summary>
	private static readonly DateTime monday = new DateTime(2026, 12, 7, 10, 5, 0);

	/// <summary>
	/// Five-minute bars from the given close time on, each (high, low, close).
	/// </summary>
	private static List<Bar> FiveMinuteBars(DateTime first, params (double High, double Low, double Close)[] values)
	{
		// The open equals the close; bar i closes 5 * i minutes after first.
		return values.Select((value, index) => new Bar(first.AddMinutes(5 * index), value.Close, value.High, value.Low, value.Close)).ToList();
	}

	private static double[] Plot(Series<double> plot, int count)
	{
		// GetValueAt reads slots directly, so the result does not depend on the indicator's
		// current bar.
		return Enumerable.Range(0, count).Select(plot.GetValueAt).ToArray();
	}

	private static EVVENIAIndicator Signals()
	{
		return new EVVENIAIndicator { EnableTradingSession = false, EnableHTFFilter = false, EnableLTFFilter = false, EnableTrailingStop = false };
	}

	[Fact]
	public void EMAStartsAtTheFirstCloseThenWeightsEachClose()
	{
		EMA ema = new EMA { Period = 3 };
		ema.Run(FiveMinuteBars(monday, (0, 0, 10), (0, 0, 13), (0, 0, 7), (0, 0, 10)));

		// Period 3 weights each close by 2 / (3 + 1) = 0.5: 10, then 0.5 * 13 + 0.5 * 10 = 11.5,
		// then 9.25, then 9.625.
		Assert.Equal(new[] { 10, 11.5, 9.25, 9.625 }, Plot(ema.Value, 4));
	}

	[Fact]
	public void HigherAndLowerTimeFramePlotsCarryTheEMAOfTheirSeriesOncePerCompletedBar()
	{
		EVVENIAIndicator indicator = Signals();
		indicator.HigherTimeFrame	= ETimeFrame.M15;
		indicator.LowerTimeFrame	= ETimeFrame.D1;
		indicator.HtfFastEMAPeriod	= indicator.LtfFastEMAPeriod = 1;
		indicator.HtfSlowEMAPeriod	= indicator.LtfSlowEMAPeriod = 3;
		indicator.ShowHtfFastEMA	= indicator.ShowHtfSlowEMA = indicator.ShowLtfFastEMA = indicator.ShowLtfSlowEMA = true;
		List<Bar> bars = FiveMinuteBars(monday, Enumerable.Range(1, 6).Select(close => (200.0, 0.0, (double)close)).ToArray());
		bars.AddRange(FiveMinuteBars(monday.AddDays(1), Enumerable.Range(7, 6).Select(close => (200.0, 0.0, (double)close)).ToArray()));
		indicator.Run(bars);

		// 15-minute bars close at 3, 6, 9 and 12 on bars 2, 5, 8 and 11; each is seen from the next bar on.
		Assert.Equal(new[] { N, N, N, 3, 3, 3, 6, 6, 6, 9, 9, 9 }, Plot(indicator.HTFFastEMAPlot, 12));
		// The slow EMA over the fifteen-minute closes 3, 6 and 9, weighted 0.5, gives 3, 4.5 and
		// 6.75; the close 12 completes on bar 11 and so is never seen.
		Assert.Equal(new[] { N, N, N, 3, 3, 3, 4.5, 4.5, 4.5, 6.75, 6.75, 6.75 }, Plot(indicator.HTFSlowEMAPlot, 12));
		// The first day closes at 6 on bar 5.
		Assert.Equal(new[] { N, N, N, N, N, N, 6, 6, 6, 6, 6, 6 }, Plot(indicator.LTFFastEMAPlot, 12));
		// Only one daily close is seen, so both EMAs equal it.
		Assert.Equal(new[] { N, N, N, N, N, N, 6, 6, 6, 6, 6, 6 }, Plot(indicator.LTFSlowEMAPlot, 12));
	}

	[Fact]
	public void EntriesSetStopAndTargetAndLastUntilOneIsReached()
	{
		EVVENIAIndicator indicator = Signals();
		indicator.RewardRiskMultiple = 0.5;
		indicator.Run(FiveMinuteBars(monday, (105, 100, 100), (104, 99, 99), (103, 98, 98), (108, 99, 99), (109, 100, 100), (111, 99, 99)));

		// Long on bar 1: stop 99 - 8 * 0.25, target 104 + 7 * 0.5; bar 2 repeats the pattern while
		// the long is open; bar 3 reaches the target and opens a short: stop 110, target 99 - 11 * 0.5;
		// bar 5 reaches the short's stop.
		Assert.Equal(new[] { N, 99, N, N, N, N }, Plot(indicator.LongEntry, 6));
		Assert.Equal(new[] { N, N, N, 108, N, N }, Plot(indicator.ShortEntry, 6));
		Assert.Equal(new[] { N, 97, 97, 110, 110, N }, Plot(indicator.StopLossLine, 6));
		// 7 is the high 104 less the stop 97, and 11 is the stop 110 less the low 99.
		Assert.Equal(new[] { N, 107.5, 107.5, 93.5, 93.5, N }, Plot(indicator.TakeProfitLine, 6));
	}

	[Theory]
	[InlineData(true, new[] { N, 97, 98.5, 98.5 })]
	[InlineData(false, new[] { N, 97, 97, 97 })]
	public void TrailingStopRisesWithLaterLowsAndNeverFalls(bool trailing, double[] stops)
	{
		EVVENIAIndicator indicator = Signals();
		indicator.EnableTrailingStop = trailing;
		indicator.Run(FiveMinuteBars(monday, (105, 100, 100), (104, 99, 99), (106, 100.5, 100.5), (105, 99.5, 99.5)));

		// Bar 2's low gives 100.5 - 8 * 0.25 = 98.5; bar 3's lower low would give 97.5, so the
		// stop stays at 98.5.
		Assert.Equal(stops, Plot(indicator.StopLossLine, 4));
	}

	[Theory]
	[InlineData("10:30", true, false)]
	[InlineData("12:30", true, true)]
	[InlineData("12:35", true, false)]
	[InlineData("10:30", false, true)]
	public void EntriesComeOnlyAfterTheSessionStartsUntilItEnds(string signalTime, bool session, bool entry)
	{
		EVVENIAIndicator indicator = Signals();
		indicator.EnableTradingSession = session;
		// The first bar starts five minutes early, so the signal bar, index 1, closes at
		// signalTime.
		indicator.Run(FiveMinuteBars(monday.Date + TimeSpan.Parse(signalTime) - TimeSpan.FromMinutes(5), (105, 100, 100), (104, 99, 99)));

		Assert.Equal(entry ? 99 : N, indicator.LongEntry.GetValueAt(1));
	}

	[Theory]
	[InlineData(true, 1, true)]
	[InlineData(true, -1, false)]
	[InlineData(false, 1, true)]
	[InlineData(false, -1, false)]
	public void TrendFiltersLetLongsThroughOnlyWhileTheFastEMAIsAboveTheSlow(bool higher, int trend, bool entry)
	{
		EVVENIAIndicator indicator = Signals();
		indicator.EnableHTFFilter	= higher;
		indicator.EnableLTFFilter	= !higher;
		indicator.HigherTimeFrame	= indicator.LowerTimeFrame = ETimeFrame.M15;
		indicator.HtfFastEMAPeriod	= indicator.LtfFastEMAPeriod = 1;
		indicator.HtfSlowEMAPeriod	= indicator.LtfSlowEMAPeriod = 3;
		// Nine bars with one high and low, closes moving with the trend, then a lower high and low.
		List<Bar> bars = FiveMinuteBars(monday, Enumerable.Range(0, 9).Select(index => (110.0, 90.0, 95.0 + trend * index)).ToArray());
		bars.AddRange(FiveMinuteBars(monday.AddMinutes(45), (109, 89, 89)));
		indicator.Run(bars);

		// Fifteen-minute closes are 97, 100 and 103 (slow EMA 100.75) with trend 1, or 93, 90 and
		// 87 (slow EMA 89.25) with trend -1, against a fast EMA equal to the last close.
		Assert.Equal(entry ? 89 : N, indicator.LongEntry.GetValueAt(9));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TrendFiltersLetNoEntryThroughBeforeTheirTimeFrameHasABar(bool higher)
	{
		EVVENIAIndicator indicator = Signals();
		indicator.EnableHTFFilter	= higher;
		indicator.EnableLTFFilter	= !higher;
		indicator.HigherTimeFrame	= indicator.LowerTimeFrame = ETimeFrame.M15;
		// A higher high and low on the second bar, inside the first 15-minute bar.
		indicator.Run(FiveMinuteBars(monday, (104, 99, 99), (105, 100, 100)));

		// Both bars fall in the slot ending 10:15, so the filter's series has no completed bar
		// when the short pattern appears.
		Assert.Equal(N, indicator.ShortEntry.GetValueAt(1));
	}
}
