/*
 * Builds an IppException from a code and a status number, or from a text message when a fourth
 * argument is present, and prints its message. The severity job parses a LoaderCodes.Severity name
 * or number and prints its integer value.
 */
extern alias p021;
using System;
using co2 = p021::co2;
using co3 = p021::co3;
using IppException = p021::IppException;
using LoaderCodes = p021::LoaderCodes;

namespace Examples
{
    /// <summary>021_ax: mono examples/bin/Examples.exe 021 JOB [inputs].</summary>
    public static class Example021
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "message":
                    // With text given, the code and status arguments must still be present to
                    // reach index 3, but they are not parsed, so any placeholder works.
                    var exception = args.Length > 3 ? new IppException(args[3]) : new IppException((co2)int.Parse(args[1]), (co3)int.Parse(args[2]));
                    Console.WriteLine(exception.Message);
                    break;
                case "severity":
                    var severity = (LoaderCodes.Severity)Enum.Parse(typeof(LoaderCodes.Severity), args[1]);
                    Console.WriteLine("{0} = {1}", severity, (int)severity);
                    break;
                default:
                    Console.WriteLine("jobs: message CODE STATUS | message CODE STATUS TEXT | severity NAME|NUMBER");
                    break;
            }
        }
    }
}
