/*
 * Mutable record of one vertex: its 3D position, previous 3D position, 2D grid position and index.
 * RingEnumerator holds a VertexRecord as its Current item.
 */
using System;
using Solbetec.Geometry;

public class VertexRecord : IDisposable
{
    private Vertex3D m_Position;
    private Vertex3D m_PreviousPosition;
    private Vertex m_GridPosition;
    private int m_iColumn;
    private int m_iRow;
    private int m_iLevel;
    private int m_iFlags;
    private int m_iLayer;
    private int m_iIndex;

    public VertexRecord()
    {
        // Starts all three positions at their type defaults; the integer fields keep their
        // implicit zero.
        m_Position = default(Vertex3D);
        m_PreviousPosition = default(Vertex3D);
        m_GridPosition = default(Vertex);
    }

    public Vertex3D Position
    {
        get
        {
            return m_Position;
        }
        set
        {
            m_Position = value;
        }
    }

    public Vertex GridPosition
    {
        get
        {
            return m_GridPosition;
        }
        set
        {
            m_GridPosition = value;
        }
    }

    /// <summary>
    /// Index is a plain stored value, changed only through this setter.
    /// </summary>
    public int Index
    {
        get
        {
            return m_iIndex;
        }
        set
        {
            m_iIndex = value;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
