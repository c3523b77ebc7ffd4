using System;
using Solbetec.Geometry;

/// <summary>
/// A surface that collects samples and answers values at positions.
/// </summary>
public abstract class GridSurfaceBase : IDisposable
{
    public abstract void AddSample(Vertex3D v, double value);

    public abstract void AddPoint(Vertex3D v);

    public abstract double GetTotal();

    public abstract double GetValueAt(Vertex3D v);

    public abstract double GetMinimum();

    public abstract double GetMaximum();

    public abstract double GetSurfaceValue(Vertex3D v);

    public abstract int GetCount();

    public abstract void Flush();

    public abstract void Dispose();
}
