using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

// The members of the partial wrappers that their native half held: creation from a native
// object (copied into a block of the wrapper's own), and release.

public unsafe partial class NativeBuffer
{
    private void OnFinalize()
    {
        Module1.b((void*)this.buffer);
        this.buffer = null;
    }
}

public unsafe partial class NativeEntryCollection
{
    private void ReleaseNative()
    {
        if (this.list != null)
        {
            Module1.b(this.list->Entries);
            Module1.b((void*)this.list);
        }
        this.list = null;
    }
}

public unsafe partial class NativeHandleHolder
{
    private void ReleaseNative()
    {
        Module1.b((void*)this.handle);
        this.handle = null;
    }
}

public unsafe partial class NativeBinSet
{
    public NativeBinSet(NativeState* state, Zone primaryZone, Zone secondaryZone)
    {
        this.state = Module1.Clone(state);
        this.primaryZone = primaryZone;
        this.secondaryZone = secondaryZone;
    }

    private void ReleaseNative()
    {
        Module1.b((void*)this.state);
        this.state = null;
    }
}

public unsafe partial class NativeOptions
{
    /// <summary>The processing options' formats that GetGeoFormat decodes.</summary>
    public enum FormatGeoEnumerations
    {
        Format_Undefined,
        Format_Tides,
        Format_XML,
        Format_CQim,
        Format_AsciiInterpolated,
        Format_AsciiNearest
    }

    public NativeOptions(NativeOptionsHandle* options)
    {
        this.options = Module1.Clone(options);
    }

    private void OnFinalize()
    {
        Module1.b((void*)this.options);
        this.options = null;
    }
}

public unsafe partial class NativeSession
{
    private void OnFinalize()
    {
        if (this.session != null)
        {
            Module1.c(this.session);
            Module1.b((void*)this.session);
        }
        this.session = null;
    }
}

/// <summary>A reference to a native list of doubles, released with the reference when owned.</summary>
public unsafe partial class NativeReference
{
    public NativeReference(NativeReferenceHandle* reference, bool ownsReference)
    {
        this.reference = reference;
        this.ownsReference = ownsReference;
    }

    private void OnFinalize()
    {
        if (this.ownsReference && this.reference != null)
        {
            StdVector.Free(this.reference);
            Module1.b((void*)this.reference);
        }
        this.reference = null;
    }
}

public unsafe partial class NativeEnumerable
{
    /// <summary>The value at the cursor.</summary>
    public object GetCurrent()
    {
        return *(double*)StdVector.At((void*)this.enumerator->Reference, this.enumerator->Position, sizeof(double));
    }

    private void OnFinalize()
    {
        Module1.b((void*)this.enumerator);
        this.enumerator = null;
    }
}

public unsafe partial class LegacyTransform
{
    private void OnFinalize()
    {
        this.Release();
        this.transform = null;
    }
}

public unsafe partial class NativeHolder
{
    private void FreeNative()
    {
        if (this.headerBlock != null)
        {
            StdString.Tidy(this.headerBlock, true, 0u);
            Module1.FreeObject(this.headerBlock);
        }
        Module1.FreeObject(this.bodyBlock);
        this.headerBlock = null;
        this.bodyBlock = null;
    }
}

public partial class ComponentConfig
{
    /// <summary>A started component is on.</summary>
    private void OnStart()
    {
        this.Mode = Toggle.On;
    }
}

public partial class SettingsValidator
{
    /// <summary>
    /// True when the list holds settings and each has a name, a positive bin size and a minimum
    /// below its maximum on both axes.
    /// </summary>
    public static bool Validate(List<BinningSettings> list)
    {
        return list.Count > 0 && list.TrueForAll(s => s != null && !string.IsNullOrEmpty(s.Name)
            && s.BinSizeX > 0.0 && s.BinSizeY > 0.0 && s.MinimumX < s.MaximumX && s.MinimumY < s.MaximumY);
    }
}

public partial class ObservationRecord
{
    /// <summary>
    /// Reads an observation file: lines NAME=VALUE for Number, Value and Time (invariant culture,
    /// times as ISO 8601); other lines are skipped. IsLoaded tells whether the file was read.
    /// </summary>
    public static bool Load(string fileName, ObservationRecord record)
    {
        if (!File.Exists(fileName))
        {
            return false;
        }
        foreach (string line in File.ReadAllLines(fileName))
        {
            int at = line.IndexOf('=');
            string name = at < 0 ? line : line.Substring(0, at).Trim();
            string value = at < 0 ? string.Empty : line.Substring(at + 1).Trim();
            if (name == "Number")
                record.Number = int.Parse(value, CultureInfo.InvariantCulture);
            else if (name == "Value")
                record.Value = double.Parse(value, CultureInfo.InvariantCulture);
            else if (name == "Time")
                record.Time = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        record.IsLoaded = true;
        return true;
    }
}
