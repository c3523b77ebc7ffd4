/*
 * Describes one tide station: its identity, position, time zone, date and text fields, plus the
 * data for two prediction methods. The constructor sets the method kind and creates an
 * AdmiraltyCoefficients, an empty HarmonicDictionary and a twelve-element seasonal array, so none
 * of these start null. The parameterless constructor defaults to the harmonic kind. Dispose calls
 * Dispose8 with true, which runs ReleaseManaged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class TideStation : IDisposable
{
    private string _name;
    private int _id;
    private TideStation.MethodKind _type;
    private double _latitude;
    private double _longitude;
    private double _timeZone;
    /// <summary>
    /// Declared as ValueType, so it can hold any boxed struct; it starts null.
    /// </summary>
    private ValueType _date;
    private string _comment;
    private string _country;
    private HarmonicDictionary _harmonics;
    private AdmiraltyCoefficients _admiralty;
    /// <summary>
    /// Holds one value per month: Months.Jan to Months.Dec are 0 to 11, the array's valid indices,
    /// and Months.Total equals its length of 12.
    /// </summary>
    private double[] _seasonalCorrections;

    public TideStation(TideStation.MethodKind kind)
    {
        this._type = kind;
        this._admiralty = new AdmiraltyCoefficients();
        this._harmonics = new HarmonicDictionary();
        this._seasonalCorrections = new double[12];
    }

    public TideStation() : this(TideStation.MethodKind.Harmonic)
    {
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    public string Name
    {
        get { return this._name; }
        set { this._name = value; }
    }

    public int Id
    {
        get { return this._id; }
        set { this._id = value; }
    }

    public TideStation.MethodKind Type
    {
        get { return this._type; }
        set { this._type = value; }
    }

    public double Latitude
    {
        get { return this._latitude; }
        set { this._latitude = value; }
    }

    public double Longitude
    {
        get { return this._longitude; }
        set { this._longitude = value; }
    }

    public double TimeZone
    {
        get { return this._timeZone; }
        set { this._timeZone = value; }
    }

    public AdmiraltyCoefficients AdmiraltyParameters
    {
        get { return this._admiralty; }
        set { this._admiralty = value; }
    }

    /// <summary>
    /// The setter accepts an array of any length, or null, so the 12-element shape lasts only until
    /// the array is replaced.
    /// </summary>
    public double[] SeasonalCorrections
    {
        get { return this._seasonalCorrections; }
        set { this._seasonalCorrections = value; }
    }

    public string Comment
    {
        get { return this._comment; }
        set { this._comment = value; }
    }

    public ValueType Date
    {
        get { return this._date; }
        set { this._date = value; }
    }

    public string Country
    {
        get { return this._country; }
        set { this._country = value; }
    }

    /// <summary>
    /// Has no setter, so the dictionary created in the constructor stays in place, though callers
    /// can still add or remove its entries.
    /// </summary>
    public HarmonicDictionary FullHarmonicParameters
    {
        get { return this._harmonics; }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose8([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseManaged();
        }
        else
        {
            this.ReleaseUnmanaged();
        }
    }

    public void Dispose()
    {
        this.Dispose8(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A month value can index SeasonalCorrections directly; for example, (int)Months.Mar is 2, the
    /// third slot.
    /// </summary>
    public enum Months : int
    {
        Jan = 0,
        Feb = 1,
        Mar = 2,
        Apr = 3,
        May = 4,
        Jun = 5,
        Jul = 6,
        Aug = 7,
        Sep = 8,
        Oct = 9,
        Nov = 10,
        Dec = 11,
        Total = 12,
    }

    /// <summary>
    /// Harmonic is 0 and is the kind the parameterless constructor picks.
    /// </summary>
    public enum MethodKind : int
    {
        Harmonic = 0,
        Admiralty = 1,
    }
}
