using System;

public class InterpolateLabelFormatter
{
    private static string expandSignName(string name, string objname, string fmtSBTRNO, int nIndex, double value)
    {
        string str = name;
        if (name.IndexOf("#N1") != -1)
        {
            // #N1 is replaced before #N2, so an objname that contains "#N2" is expanded too.
            str = name.Replace("#N1", objname);
        }
        if (str.IndexOf("#N2") != -1)
        {
            str = str.Replace("#N2", fmtSBTRNO);
        }
        if (str.IndexOf("#S") != -1)
        {
            str = str.Replace("#S", nIndex.ToString());
        }
        if (str.IndexOf("#I") != -1)
        {
            double num = value;
            str = str.Replace("#I", num.ToString("F2"));
        }
        return str;
    }
}
