/*
 * Mutable record for one sounding: position, time, group and two PointRecord areas, plus numeric
 * fields where the ints start at -1 and the doubles at 0. Clone returns a copy that shares neither
 * PointRecord with the source.
 */
using global::System;

public class TrackPoint : ICloneable, IDisposable
{
    private Solbetec.Geometry.Vertex3D _position;
    private int _surface;
    private int _quality;
    private int _singleBeamFlags;
    private double _standardDeviation;
    private double _speed;
    private double _temperature;
    private uint _groupId;
    private System.DateTime _dataTime;
    private PointRecord _area;
    private PointRecord _secondaryArea;

    public TrackPoint()
    {
        _position = default(Solbetec.Geometry.Vertex3D);
        _dataTime = default(System.DateTime);
        // Starting at -1 keeps these fields apart from a real value of 0.
        _surface = -1;
        _quality = -1;
        _singleBeamFlags = -1;
        _standardDeviation = 0;
        _speed = 0;
        _temperature = 0;
        _area = new PointRecord();
        _secondaryArea = new PointRecord();
        _groupId = 0;
    }

    public virtual object Clone()
    {
        // MemberwiseClone copies each field as it stands, so both records are then swapped for
        // their own clones. Both records must be non-null, including one set through Area, or
        // Clone throws.
        TrackPoint copy = (TrackPoint)MemberwiseClone();
        copy._area = (PointRecord)_area.Clone();
        copy._secondaryArea = (PointRecord)_secondaryArea.Clone();
        return copy;
    }

    public Solbetec.Geometry.Vertex3D Position
    {
        get { return _position; }
        set { _position = value; }
    }

    public int SingleBeamFlags
    {
        get { return _singleBeamFlags; }
        set { _singleBeamFlags = value; }
    }

    public System.DateTime DataTime
    {
        get { return _dataTime; }
        set { _dataTime = value; }
    }

    public uint GroupID
    {
        get { return _groupId; }
        set { _groupId = value; }
    }

    public PointRecord Area
    {
        get { return _area; }
        // The setter stores the given record itself, so the caller and this point share it until
        // the point is cloned.
        set { _area = value; }
    }

    public double StandardDeviation
    {
        get { return _standardDeviation; }
        set { _standardDeviation = value; }
    }

    #region Dispose
    protected virtual void Dispose11(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose11(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
