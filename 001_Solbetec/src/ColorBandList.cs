/*
 * Presents a native band list as an IList<ColorBand> and an IValueColorizer. Band records live in
 * native memory at 48 bytes each, and Count and every bounds check derive the band count from two
 * ints at byte offset 8 of the native list. Reads copy a record into a new ColorBand, so changing
 * a returned ColorBand has no effect until it is assigned back through the indexer. SetRange keeps
 * its limits in managed fields and also passes them with the native range to Module1.a. The below
 * and above colors are held only in managed fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class ColorBandList : IValueColorizer, IList<ColorBand>, IDisposable
{
    private string _name;

    private NativeRenderOptions _renderOptions;

    private unsafe cun* _nativeList;

    private unsafe cv3* _nativeRange;

    private unsafe cv4* _nativeType;

    private Color _belowColor;

    private Color _aboveColor;

    private double _minimum;

    private double _maximum;

    private ColorBandSource _source;

    public string Name => _name;

    public NativeRenderOptions RenderOptions
    {
        get
        {
            return _renderOptions;
        }
        set
        {
            _renderOptions = value;
        }
    }

    public unsafe cun* NativeList => _nativeList;

    public virtual double Minimum => _minimum;

    public virtual double Maximum => _maximum;

    /// <summary>
    /// Only a setter exists. It writes a type code into the int at byte offset 8 of the native type
    /// object: 1 for int, 2 for DateTime and 0 for any other type.
    /// </summary>
    public virtual unsafe System.Type DataType
    {
        set
        {
            if (value == typeof(int))
            {
                *(int*)((byte*)_nativeType + 8) = 1;
            }
            else if (value == typeof(DateTime))
            {
                *(int*)((byte*)_nativeType + 8) = 2;
            }
            else
            {
                *(int*)((byte*)_nativeType + 8) = 0;
            }
        }
    }

    public ColorBandSource Source
    {
        get
        {
            return _source;
        }
        set
        {
            _source = value;
        }
    }

    public virtual unsafe int Count
    {
        get
        {
            cux* list = (cux*)((byte*)_nativeList + 8);
            // The difference of the two ints, divided by the 48-byte record size, is the count;
            // with 96 and 240 it gives (240 − 96) / 48 = 3.
            return (*(int*)((byte*)list + 4) - *(int*)list) / 48;
        }
    }

    public virtual object SyncRoot => this;

    public virtual bool IsReadOnly
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return false;
        }
    }

    public virtual unsafe ColorBand this[int index]
    {
        get
        {
            // Valid indices run from 0 to Count − 1; the returned ColorBand is a fresh copy of the
            // native record.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return new ColorBand(Band(index));
        }
        set
        {
            // Computes the same count as Count directly from the native list, then overwrites the
            // existing record in place through Write.
            int count = (*(int*)((byte*)_nativeList + 8 + 4) - *(int*)((byte*)_nativeList + 8)) / 48;
            if (index >= 0 && index < count)
            {
                Write(Band(index), value);
                return;
            }

            throw new ArgumentOutOfRangeException("index");
        }
    }

    public virtual unsafe void SetRange(double minimum, double maximum)
    {
        _minimum = minimum;
        _maximum = maximum;
        Module1.a(_nativeRange, minimum, maximum);
    }

    public virtual void SetBelowColor(Color color)
    {
        _belowColor = color;
    }

    public Color GetBelowColor()
    {
        return _belowColor;
    }

    public virtual void SetAboveColor(Color color)
    {
        _aboveColor = color;
    }

    public Color GetAboveColor()
    {
        return _aboveColor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Draw(Graphics graphics, Rectangle bounds)
    {
        return a(graphics, bounds, 1f);
    }

    public virtual void Add(ColorBand value)
    {
        // Appending is an insert at index Count, which Insert accepts as one past the last band.
        Insert(Count, value);
    }

    public virtual unsafe void Clear()
    {
        Module1.a((cux*)((byte*)_nativeList + 8));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Contains(ColorBand value)
    {
        return IndexOf(value) >= 0;
    }

    public virtual unsafe int IndexOf(ColorBand value)
    {
        // A linear scan using SameBand that returns the first match, so Contains and Remove act on
        // the first matching band only.
        for (int index = 0; index < Count; index++)
        {
            if (SameBand(Band(index), value))
            {
                return index;
            }
        }

        return -1;
    }

    public unsafe virtual void Insert(int index, ColorBand value)
    {
        // index may equal the count, which appends. The value is first written into a stack
        // record, and that record's address is passed with the native band storage to
        // Module1.Insert.
        if (index < 0 || index > (*(int*)((byte*)_nativeList + 8 + 4) - *(int*)((byte*)_nativeList + 8)) / 48)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        cun.a band;
        Write(&band, value);
        Module1.Insert(&_nativeList->Bands, index, &band);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Remove(ColorBand value)
    {
        int index = IndexOf(value);
        if (index < 0)
        {
            return false;
        }

        RemoveAt(index);
        return true;
    }

    public unsafe virtual void RemoveAt(int index)
    {
        // Unlike Insert, index must be strictly below the count.
        if (index < 0 || index >= (*(int*)((byte*)_nativeList + 8 + 4) - *(int*)((byte*)_nativeList + 8)) / 48)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        Module1.Erase(&_nativeList->Bands, index);
    }

    public virtual IEnumerator<ColorBand> GetEnumerator()
    {
        return new em(this);
    }

    public virtual IEnumerator GetNonGenericEnumerator()
    {
        return new em(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetNonGenericEnumerator();
    }

    /// <summary>
    /// The disposing and finalizing paths both call a(), so the same cleanup runs either way.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            a();
            return;
        }

        a();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
