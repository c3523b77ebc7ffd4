using System;

namespace Solbetec.Geometry
{
    /// <summary>
    /// An axis-aligned rectangle given by its west, north, east and south edges. A new Envelope()
    /// is empty: its edges are NaN and a union with it gives the other envelope.
    /// </summary>
    public class Envelope
    {
        public Envelope()
            : this(double.NaN, double.NaN, double.NaN, double.NaN)
        {
        }

        public Envelope(double west, double north, double east, double south)
        {
            West = west;
            North = north;
            East = east;
            South = south;
        }

        public double West { get; set; }

        public double North { get; set; }

        public double East { get; set; }

        public double South { get; set; }

        public bool IsEmpty
        {
            get { return double.IsNaN(West) || double.IsNaN(North) || double.IsNaN(East) || double.IsNaN(South); }
        }

        public double Width
        {
            get { return East - West; }
        }

        public double Height
        {
            get { return North - South; }
        }

        public Vertex Center
        {
            get { return new Vertex((West + East) / 2.0, (North + South) / 2.0); }
        }

        public double GetMinX()
        {
            return West;
        }

        public double GetMaxX()
        {
            return East;
        }

        public double GetMinY()
        {
            return South;
        }

        public double GetMaxY()
        {
            return North;
        }

        public Vertex GetUpperLeft()
        {
            return new Vertex(West, North);
        }

        public Vertex GetUpperRight()
        {
            return new Vertex(East, North);
        }

        public Vertex GetLowerRight()
        {
            return new Vertex(East, South);
        }

        public Vertex GetLowerLeft()
        {
            return new Vertex(West, South);
        }

        /// <summary>The four corners, clockwise from the upper left.</summary>
        public VertexList GetVertices()
        {
            return new VertexList { GetUpperLeft(), GetUpperRight(), GetLowerRight(), GetLowerLeft() };
        }

        public bool Contains(Vertex point)
        {
            return point.X >= West && point.X <= East && point.Y >= South && point.Y <= North;
        }

        /// <summary>The smallest envelope that holds both; an empty one adds nothing.</summary>
        public static Envelope Union(Envelope a, Envelope b)
        {
            if (a == null || a.IsEmpty)
                return b == null ? new Envelope() : new Envelope(b.West, b.North, b.East, b.South);
            if (b == null || b.IsEmpty)
                return new Envelope(a.West, a.North, a.East, a.South);
            return new Envelope(System.Math.Min(a.West, b.West), System.Math.Max(a.North, b.North),
                System.Math.Max(a.East, b.East), System.Math.Min(a.South, b.South));
        }
    }

    /// <summary>Builds the envelope of the vertices added to it.</summary>
    public class OutlineBuilder : Envelope
    {
        public void Add(Vertex vertex)
        {
            if (IsEmpty)
            {
                West = East = vertex.X;
                North = South = vertex.Y;
                return;
            }
            West = System.Math.Min(West, vertex.X);
            East = System.Math.Max(East, vertex.X);
            South = System.Math.Min(South, vertex.Y);
            North = System.Math.Max(North, vertex.Y);
        }

        /// <summary>Moves each edge outward: west and east by dx, north and south by dy.</summary>
        public void Inflate(double dx, double dy)
        {
            West -= dx;
            East += dx;
            North += dy;
            South -= dy;
        }
    }
}
