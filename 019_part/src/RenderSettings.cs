/*
 * Holds rendering and key-binding options: flags, a ratio and a factor, integer values, a level,
 * and Windows Forms key bindings. The Layer setter copies the enabled flag, the primary key, the
 * factor and the level into a native layer structure. MapIndexToCode and MapCodeToIndex translate
 * between a zero-based index and a set of integer codes, in both directions.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class RenderSettings : IDisposable
{
    private bool isEnabled;
    private bool option1;
    private bool option2;
    private float ratio;
    private bool option3;
    private bool option4;
    private bool option5;
    private Keys primaryKey;
    private Keys key1;
    private Keys key2;
    private Keys key3;
    private Keys key4;
    private Keys key5;
    private Keys key6;
    private Keys key7;
    private Keys key8;
    private Keys key9;
    private Keys key10;
    private Keys key11;
    private Keys key12;
    private Keys key13;
    private Keys key14;
    private Keys key15;
    private Keys key16;
    private Keys key17;
    private Keys key18;
    private Keys key19;
    private Keys key20;
    private Keys key21;
    private Keys key22;
    private Keys key23;
    private float factor;
    private int value1;
    private int value2;
    private int value3;
    private int value4;
    private int value5;
    private int value6;
    private int value7;
    private int value8;
    private int value9;
    private int value10;
    private int level;
    private int value11;
    private int value12;
    private int value13;
    private bool option6;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    /// <summary>
    /// Write-only, and hidden from the designer property grid by Browsable(false). Hands the
    /// settings on to the layer given.
    /// </summary>
    [Browsable(false)]
    public unsafe NativeLayer* Layer
    {
        set
        {
            // The native field is an int, so the bool becomes 1 or 0.
            value->IsEnabled = this.isEnabled ? 1 : 0;
            // Keys is an enum, so the cast passes its numeric value, with any modifier bits
            // included.
            value->PrimaryKey = (int)this.primaryKey;
            value->Factor = this.factor;
            value->Level = this.level;
        }
    }

    /// <summary>
    /// Maps indices 0 to 8 to codes; for example, index 0 gives 0x11 and index 4 gives 8. Any index
    /// outside 0 to 8 falls through to code 0.
    /// </summary>
    private int MapIndexToCode(int index)
    {
        switch (index)
        {
            case 0:
                return 0x11;

            case 1:
                return 0;

            case 2:
                return 1;

            case 3:
                return 2;

            case 4:
                return 8;

            case 5:
                return 9;

            case 6:
                return 10;

            case 7:
                return 15;

            case 8:
                return 0x10;
        }
        return 0;
    }

    /// <summary>
    /// Reverses MapIndexToCode for its nine codes: code 8 maps back to index 4, and 0x11 maps back
    /// to index 0.
    /// </summary>
    private int MapCodeToIndex(int code)
    {
        switch (code)
        {
            case 0:
                return 1;

            case 1:
                return 2;

            case 2:
                return 3;

            case 8:
                return 4;

            case 9:
                return 5;

            case 10:
                return 6;

            case 15:
                return 7;

            case 0x10:
                return 8;

            case 0x11:
                return 0;
        }
        // An unknown code gives index 0, which MapIndexToCode turns into 0x11 rather than back
        // into the input. Likewise, an unknown index gives code 0, which maps to index 1.
        return 0;
    }

    /// <summary>
    /// Unlike the members below, this property has no Browsable(false), so it stays visible in a
    /// designer property grid.
    /// </summary>
    public Keys PrimaryKey { get { return this.primaryKey; } set { this.primaryKey = value; } }

    [Browsable(false)]
    public bool IsEnabled { [return: MarshalAs(UnmanagedType.U1)] get { return this.isEnabled; } [param: MarshalAs(UnmanagedType.U1)] set { this.isEnabled = value; } }

    [Browsable(false)]
    public float Factor { get { return this.factor; } set { this.factor = value; } }

    /// <summary>
    /// The Layer setter copies this value into the native layer's Level.
    /// </summary>
    [Browsable(false)]
    public int Level { get { return this.level; } set { this.level = value; } }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            this.ReleaseUnmanaged();
        }
        else
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
