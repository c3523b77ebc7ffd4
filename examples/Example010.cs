extern alias p010;
using System;
using p010::Solbetec.Cad;

namespace Examples
{
    /// <summary>010_Solbetec: mono examples/bin/Examples.exe 010 JOB [inputs].</summary>
    public static class Example010
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "detect":
                    for (int k = 1; k < args.Length; k++)
                        Detect(args[k]);
                    break;
                default:
                    Console.WriteLine("jobs: detect FILE...");
                    break;
            }
        }

        /// <summary>The CAD format of a file name, and whether it is read as text or binary.</summary>
        private static void Detect(string file)
        {
            CadFileFormats format = p010::CadFormatDetector.FormatFromExtension(file);
            Console.WriteLine("{0}: {1} text={2} binary={3}", file, format, p010::CadFormatDetector.IsTextFormat(format), p010::CadFormatDetector.IsBinaryFormat(format));
        }
    }
}
