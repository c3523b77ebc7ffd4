/*
 * Builds a GeometryBuilder of 3D polylines from a binary contour file. BinaryGeometryReader
 * supplies 2D contours with an elevation, and each contour's vertices are raised to that
 * elevation. Every contour that opens as a polyline is added to MapLine.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.Geometry;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class GeometryLoader : IDisposable
{
    #region Member Variables

    protected GeometryBuilder m_pMapLine;

    #endregion

    #region Constructors

    public GeometryLoader()
    {
        m_pMapLine = null;
    }

    #endregion

    #region Member Functions

    [return: MarshalAs(UnmanagedType.U1)]
    public bool ValidateScale(double scale)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool LoadGeometry(String fileName)
    {
        // Each call replaces the previous result rather than adding to it.
        m_pMapLine = new GeometryBuilder();

        foreach (Entity pModel in BinaryGeometryReader.ReadGeometry(fileName))
        {
            // Entities without an Elevation entry are skipped; the ones BinaryGeometryReader
            // returns always have it.
            if (pModel.GetAttributes().ContainsKey(AttributeKey.Elevation))
            {
                double level = (double)pModel.GetAttributes()[AttributeKey.Elevation];
                foreach (ContourSet pline in pModel.Boundaries())
                {
                    GeometryBuilder aPoly = new GeometryBuilder();
                    Vertex3DList pts = new Vertex3DList();
                    foreach (Vertex v in pline.GetVertices())
                    {
                        // The entity's single level becomes the Z of every vertex, so each contour
                        // is flat.
                        Vertex3D newPoint = new Vertex3D(v.X, v.Y, level);
                        pts.Add(newPoint);
                    }

                    // Contours whose point list Open rejects are left out of MapLine.
                    if (aPoly.Open(pts))
                    {
                        GeometryWriter.Copy(aPoly, pline);
                        m_pMapLine.Add(aPoly);
                    }

                    ((IDisposable)aPoly).Dispose();
                }
            }
        }
        // Returns true whenever no exception escapes; read errors reach the caller as exceptions,
        // not as a false result.
        return true;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Member Properties

    /// <summary>
    /// Null until LoadGeometry has been called.
    /// </summary>
    public GeometryBuilder MapLine
    {
        get { return m_pMapLine; }
    }

    #endregion
}
