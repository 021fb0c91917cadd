// Plays the host's chart: loads bars from a CSV file, creates an indicator by its class name,
// sets its properties as the property dialog does, runs it and prints its plots as a CSV table.
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;
#endregion

/// <summary>
/// Reads bars and indicator settings from the command line and writes one CSV row per bar with the
/// indicator's plots after the prices.
/// </summary>
internal static class Program
{
	private const string timeFormat = "yyyy-MM-dd HH:mm";
	/// <summary>
	/// Invariant culture makes decimal points and times parse and print the same under any machine
	/// locale.
	/// </summary>
	private static readonly CultureInfo culture = CultureInfo.InvariantCulture;

	private static int Main(string[] args)
	{
		// Skip(1) drops the header row, and each row must be time, open, high, low, close in that
		// order.
		Bar[] bars = File.ReadLines(args[0]).Skip(1).Select(line => line.Split(',')).Select(fields => new Bar(
			DateTime.ParseExact(fields[0], timeFormat, culture), double.Parse(fields[1], culture),
			double.Parse(fields[2], culture), double.Parse(fields[3], culture), double.Parse(fields[4], culture))).ToArray();
		// args[1] is a class name in the Indicators namespace; the constructor already runs
		// SetDefaults, so the settings below overwrite the defaults.
		Indicator indicator = (Indicator)Activator.CreateInstance(typeof(Indicator).Assembly.GetType("NinjaTrader.NinjaScript.Indicators." + args[1], true));

		foreach (string setting in args.Skip(2))
		{
			try
			{
				// The value is everything after the first '=', so a value may itself contain '='.
				string name = setting.Split('=')[0];
				PropertyInfo property = indicator.GetType().GetProperty(name);
				if (property == null)
					throw new ArgumentException(args[1] + " has no property " + name + ".");
				// The type's converter turns the text into the property type, e.g. "3" into an int
				// or a member name into an enum.
				object value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(setting.Substring(name.Length + 1));
				// Validation attributes such as a range are checked before the property is set, so
				// a bad value never reaches the indicator.
				Validator.ValidateProperty(value, new ValidationContext(indicator) { MemberName = name });
				property.SetValue(indicator, value);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(setting + ": " + e.Message);
				// Exit code 1 and the indicator never runs.
				return 1;
			}
		}

		// Configure and DataLoaded run only here, after every setting is in place.
		indicator.Run(bars);
		Console.WriteLine(string.Join(",", new[] { "Time", "Open", "High", "Low", "Close" }.Concat(indicator.PlotNames)));
		for (int index = 0; index < bars.Length; index++)
		{
			Bar bar = bars[index];
			// Plots are read by primary bar index; a slot that was never set is NaN and prints as
			// an empty field.
			double[] prices = new[] { bar.Open, bar.High, bar.Low, bar.Close }.Concat(indicator.Values.Select(plot => plot.GetValueAt(index))).ToArray();
			Console.WriteLine(bar.Time.ToString(timeFormat, culture) + "," + string.Join(",", prices.Select(price => double.IsNaN(price) ? "" : price.ToString(culture))));
		}
		return 0;
	}
}
