/*
 * Enumerates vertex records from a grid file, optionally limited to a contour. It keeps only the
 * file path of the GridSource it is given, plus a ContourSet set through Extent or Contour.
 * GetEnumerator passes both to a new RingEnumerator, or just the path when no contour is set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Solbetec.Geometry;

public partial class VertexRingEnumerable : IEnumerable, IDisposable
{
    private string m_strFilePath;
    private ContourSet m_Contour;

    public VertexRingEnumerable(GridSource source)
    {
        m_Contour = null;
        m_strFilePath = source.GetFilePath();
    }

    public Envelope Extent
    {
        set
        {
            // Each set builds a new four-vertex ring from the envelope corners, in the order upper
            // left, upper right, lower right, lower left, and replaces any contour set before.
            m_Contour = new ContourSet();
            Vertex upperLeft = value.GetUpperLeft();
            m_Contour.GetVertices().Add(upperLeft);
            Vertex upperRight = value.GetUpperRight();
            m_Contour.GetVertices().Add(upperRight);
            Vertex lowerRight = value.GetLowerRight();
            m_Contour.GetVertices().Add(lowerRight);
            Vertex lowerLeft = value.GetLowerLeft();
            m_Contour.GetVertices().Add(lowerLeft);
        }
    }

    public ContourSet Contour
    {
        set
        {
            // Extent and Contour write the same field, so whichever was set last is used.
            m_Contour = value;
        }
    }

    public virtual IEnumerator GetEnumerator()
    {
        ContourSet contour = m_Contour;
        if (contour != null)
        {
            return new RingEnumerator(m_strFilePath, contour);
        }
        return new RingEnumerator(m_strFilePath);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private unsafe partial class RingEnumerator : IEnumerator, IDisposable
    {
        private NativeVertexCursor* m_pCursor;
        private VertexRecord m_Current;
        private GridSource m_Source;
        private int m_iIndex;
        private string m_strFilePath;

        public virtual object Current
        {
            get
            {
                // Current is null while no native cursor exists.
                if (m_pCursor != null)
                {
                    return m_Current;
                }
                return null;
            }
        }

        public virtual void Reset()
        {
            Debug.WriteLine("Solbetec::SharedFiles::Qtm::QtmEnumerator::InternalEnumerator::Reset");
            // Reset only moves the index back to -1 and writes a debug trace; the native cursor is
            // left as it is.
            m_iIndex = -1;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing the enumerator releases its native cursor.
            ReleaseCursor();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
