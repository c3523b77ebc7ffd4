/*
 * Parses a date string under a named culture. Any exception is logged to the console and turns
 * into false, with result left at DateTime.MinValue.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

public class DateParser
{
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool TryParseDate(string cultureName, string dateToParse, out DateTime result)
	{
		result = DateTime.MinValue;
		try
		{
			// An unknown culture name throws here and is caught by the general handler.
			CultureInfo cultureInfo = new CultureInfo(cultureName);
			DateTime dateTime = Convert.ToDateTime(dateToParse, cultureInfo);
			result = dateTime;
			return true;
		}
		catch (FormatException formatException)
		{
			Console.WriteLine(string.Format("DateTime::TryParseDate - Format Exception {0} {1}", formatException.Message, formatException.InnerException));
			return false;
		}
		catch (Exception exception)
		{
			Console.WriteLine(string.Format("DateTime::TryParseDate - Exception {0} {1}", exception.Message, exception.InnerException));
			return false;
		}
	}

	public DateParser()
	{
	}
}
