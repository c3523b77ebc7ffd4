using System.Collections.Generic;
using System.Globalization;

/// <summary>Range text: values and runs separated by commas, such as "1-3,7".</summary>
internal static class RangeText
{
	/// <summary>The values of the text; a part that is not a number or a run throws FormatException.</summary>
	public static IEnumerable<int> Parse(string text)
	{
		var values = new List<int>();
		foreach (string part in (text ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] ends = part.Split(new[] { '-' }, 2);
			int first = int.Parse(ends[0].Trim(), CultureInfo.InvariantCulture);
			int last = ends.Length > 1 ? int.Parse(ends[1].Trim(), CultureInfo.InvariantCulture) : first;
			for (int value = first; value <= last; value++)
				values.Add(value);
		}
		return values;
	}

	/// <summary>The set as text, each run of consecutive values written first-last (009's DecimalRange).</summary>
	public static string Format(SortedSet<int> values)
	{
		return Solbetec.Format.Strings.DecimalRange.ToStringRange(values);
	}
}
