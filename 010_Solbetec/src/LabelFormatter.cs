/*
 * Expands tokens in a label name: #S becomes the index, #N the object's display name, #K
 * Length/1000 and #M Length (both with three decimals), and #U a hundreds-plus-remainder form.
 */
using System;

public class LabelFormatter
{
    private static string Name2Render(string name, RecordBase Obj, int Index, double Length)
    {
        string str = name;
        if (name.IndexOf("#S") != -1)
        {
            str = name.Replace("#S", Index.ToString());
        }
        if (str.IndexOf("#N") != -1)
        {
            str = str.Replace("#N", RecordAttributes.GetDisplayName(Obj));
        }
        if (str.IndexOf("#K") != -1)
        {
            double num = Length * 0.001;
            str = str.Replace("#K", num.ToString("F3"));
        }
        if (str.IndexOf("#M") != -1)
        {
            double num2 = Length;
            str = str.Replace("#M", num2.ToString("F3"));
        }
        if (str.IndexOf("#U") != -1)
        {
            string str2;
            if (Length < 0.0)
            {
                str2 = "-";
            }
            else
            {
                str2 = "+";
            }
            // For example, 1234.5 gives 12, "+" and 34.5, so "12+34.50". Likewise -1234.5 gives
            // "-12-34.50", and 5 gives "0+05.00".
            int num3 = (int) (Length * 0.01);
            double num4 = Math.Abs(Length) - (Math.Abs(num3) * 100.0);
            string str3 = string.Format("{0}{1}{2:00.00}", num3, str2, num4);
            str = str.Replace("#U", str3);
        }
        return str;
    }
}
