/*
 * Provides one shared help manager for the program: the static constructor creates it once, and
 * GetInstance hands out that same object. The help folder it is built with comes from the working
 * directory and the current UI language, falling back to an EN subfolder.
 */
using System;
using System.Globalization;
using System.IO;
using Solbetec.Help;

internal class IoTesterHelp : HelpManager
{
    private static IoTesterHelp _instance;

    // Methods
    static IoTesterHelp()
    {
        IoTesterHelp._instance = new IoTesterHelp();
    }

    public IoTesterHelp() : base(GetHelpFolder(), "IOTester")
    {
    }

    public override void ShowHelp(object sender)
    {
        base.ShowHelp(sender);
    }

    public static IoTesterHelp GetInstance()
    {
        return IoTesterHelp._instance;
    }

    private static string GetHelpFolder()
    {
        // The path is based on the current working directory, not on the executable's folder, so
        // starting the program from elsewhere changes which Help folder is found.
        string currentDirectoryPath = Environment.CurrentDirectory;

        CultureInfo currentUICulture = CultureInfo.CurrentUICulture;
        string helpPath = Path.Combine(currentDirectoryPath, "Help");

        // For a German UI this tries Help/de. If that folder is missing, the result is Help/EN.
        string testedHelpPath = Path.Combine(helpPath, currentUICulture.TwoLetterISOLanguageName);

        if (Directory.Exists(testedHelpPath))
        {
            return testedHelpPath;
        }

        helpPath = Path.Combine(helpPath, "EN");
        return helpPath;
    }
}
