/*
 * Wraps a native options handle and turns int fields at fixed offsets in it into managed values:
 * enums for format, reference and quality, a level, flag tests and an active check. The
 * constructor calls Module1.b(0x3408u) and sets up the result through Module1.a with 0 and
 * NativeOptionsHandle.a.Undefined; it stores null when nothing came back. Each getter reads the
 * native value again on every call, so its result follows later changes to the handle. Values that
 * match no case fall back to a fixed result rather than raising an error.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Format.Geo;
using Solbetec.QINSy.SharedFiles.Project;

public partial class NativeOptions : IDisposable
{
    // Fields
    unsafe
    private NativeOptionsHandle* options;

    // Methods
    unsafe
    public NativeOptions()
    {
        NativeOptionsHandle* handle;
        NativeOptionsHandle* memory = (NativeOptionsHandle*) Module1.b(0x3408u);
        bool flag = false;
        try
        {
            if (memory != null)
            {
                handle = Module1.a(memory, 0, NativeOptionsHandle.a.Undefined);
                flag = true;
            }
            else
            {
                handle = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                Module1.a(&Module1.ReleaseBlock, (void*) memory);
            }
        }
        this.options = handle;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe
    public bool TestFlag(FileAccessFlags flag)
    {
        int num;
        // Every bit of flag must be set in the int at 0x33cc. With stored bits 0b0110, a flag of
        // 0b0010 gives true but 0b0011 gives false. A flag of 0 always gives true.
        if ((*((int*) (((byte*) this.options) + 0x33cc)) & (int) flag) == (int) flag)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return (num != 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe
    public bool IsActive()
    {
        int num;
        if (*((int*) (((byte*) this.options) + 0x33f8)) == 0)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return (num != 0);
    }

    unsafe
    public int GetLevel()
    {
        // Values up to 10 pass through unchanged, including negative ones, and anything above 10
        // becomes 2; for example, 7 gives 7 and 11 gives 2.
        int ticks = *((int*) (((byte*) this.options) + 20));
        int num2;
        if (ticks <= 10)
        {
            num2 = ticks;
        }
        else
        {
            num2 = 2;
        }
        ticks = num2;
        return ticks;
    }

    unsafe
    public FormatGeoEnumerations GetGeoFormat()
    {
        // Several stored values share a result. 0, 3, 4, 8, 10 and 11 give Format_Tides; 1, 9 and
        // 13 give Format_XML; 2 gives Format_CQim; 5 gives Format_AsciiInterpolated; 6 and 12 give
        // Format_AsciiNearest; 7, 14 and any unlisted value give Format_Undefined.
        switch (*((int*) (((byte*) this.options) + 0x10)))
        {
            case 0:
            case 4:
                return FormatGeoEnumerations.Format_Tides;

            case 1:
                return FormatGeoEnumerations.Format_XML;

            case 2:
                return FormatGeoEnumerations.Format_CQim;

            case 3:
            case 8:
            case 10:
            case 11:
                return FormatGeoEnumerations.Format_Tides;

            case 5:
                return FormatGeoEnumerations.Format_AsciiInterpolated;

            case 6:
                return FormatGeoEnumerations.Format_AsciiNearest;

            case 7:
                return FormatGeoEnumerations.Format_Undefined;

            case 9:
            case 13:
                return FormatGeoEnumerations.Format_XML;

            case 12:
                return FormatGeoEnumerations.Format_AsciiNearest;

            case 14:
                return FormatGeoEnumerations.Format_Undefined;
        }
        return FormatGeoEnumerations.Format_Undefined;
    }

    unsafe
    public ProjectGlobalReference GetPrimaryReference()
    {
        // 0 maps to True, 1 to Grid and 2 to Magnetic; any other value, such as 5 or -1, also
        // falls back to Grid.
        int num = *((int*) (((byte*) this.options) + 0x18));
        switch (num)
        {
            case 0:
                return ProjectGlobalReference.True;

            case 1:
                return ProjectGlobalReference.Grid;
        }
        ProjectGlobalReference reference;
        if (num == 2)
        {
            reference = ProjectGlobalReference.Magnetic;
        }
        else
        {
            reference = ProjectGlobalReference.Grid;
        }
        return reference;
    }

    unsafe
    public ProjectGlobalReference GetSecondaryReference()
    {
        // Uses the same mapping as GetPrimaryReference, but reads the int at 0x1c instead of 0x18.
        int num = *((int*) (((byte*) this.options) + 0x1c));
        switch (num)
        {
            case 0:
                return ProjectGlobalReference.True;

            case 1:
                return ProjectGlobalReference.Grid;
        }
        ProjectGlobalReference reference;
        if (num == 2)
        {
            reference = ProjectGlobalReference.Magnetic;
        }
        else
        {
            reference = ProjectGlobalReference.Grid;
        }
        return reference;
    }

    unsafe
    public Quality GetMode()
    {
        // 1 has no case of its own. 0 gives Draft, 2 gives Approved and 3 gives Released, while 1
        // and every other value fall through to Review.
        int num = *((int*) (((byte*) this.options) + 0x24));
        switch (num)
        {
            case 0:
                return Quality.Draft;

            case 2:
                return Quality.Approved;
        }
        Quality mode;
        if (num == 3)
        {
            mode = Quality.Released;
        }
        else
        {
            mode = Quality.Review;
        }
        return mode;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
