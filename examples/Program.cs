using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Runs one part's example: Examples.exe NNN [inputs]. Each part's example is a class
    /// ExampleNNN with a static Run(string[] inputs).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var examples = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Name.StartsWith("Example") && t.GetMethod("Run") != null)
                .OrderBy(t => t.Name).ToList();
            Type example = args.Length > 0 ? examples.FirstOrDefault(t => t.Name == "Example" + args[0]) : null;
            // A child that 009's ExternalProcessThread starts gets its port first:
            // Examples.exe PORT NNN JOB [inputs]; the port moves to the end of the inputs.
            if (example == null && args.Length > 1 && args[0].All(char.IsDigit))
            {
                args = args.Skip(1).Concat(new[] { args[0] }).ToArray();
                example = examples.FirstOrDefault(t => t.Name == "Example" + args[0]);
            }
            if (example == null)
            {
                Console.WriteLine("usage: mono examples/bin/Examples.exe NNN [inputs]");
                Console.WriteLine("parts: " + string.Join(" ", examples.Select(t => t.Name.Substring(7))));
                return 2;
            }
            try
            {
                example.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
                return 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("error: " + ex.InnerException.Message);
                return 1;
            }
        }
    }
}
