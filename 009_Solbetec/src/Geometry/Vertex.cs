/*
 * Defines 2D and 3D value types for points and vectors with component-wise arithmetic, plus a list
 * type of each. Equality and hashing use the raw double components, so NaN components count as
 * equal. A Vertex3D converts implicitly to a Vertex by dropping Z; the Vertex3D(Vertex)
 * constructor adds a zero Z.
 */
using System;
using System.Collections.Generic;

namespace Solbetec.Geometry
{
    /// <summary>
    /// A 2D point or vector. Empty has NaN components; equality uses double.Equals, so Empty
    /// equals Empty and never a real point.
    /// </summary>
    [Serializable]
    public struct Vertex : IEquatable<Vertex>
    {
        /// <summary>
        /// Marks an unset point: Empty == Empty is true, while a point with a real X or Y never
        /// equals it.
        /// </summary>
        public static readonly Vertex Empty = new Vertex(double.NaN, double.NaN);

        private double _x;
        private double _y;

        public Vertex(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public Vertex(Vertex v) : this(v._x, v._y) { }

        /// <summary>
        /// Because this is a struct, setting X or Y changes only this variable; copies held in
        /// lists or other variables keep the old value.
        /// </summary>
        public double X { get { return _x; } set { _x = value; } }
        public double Y { get { return _y; } set { _y = value; } }

        public static Vertex operator +(Vertex a, Vertex b) { return new Vertex(a._x + b._x, a._y + b._y); }
        public static Vertex operator -(Vertex a, Vertex b) { return new Vertex(a._x - b._x, a._y - b._y); }
        public static Vertex operator *(Vertex a, double f) { return new Vertex(a._x * f, a._y * f); }
        /// <summary>
        /// This is component-wise, not a dot product: (2, 3) * (4, 5) is (8, 15); division below
        /// also works per component.
        /// </summary>
        public static Vertex operator *(Vertex a, Vertex b) { return new Vertex(a._x * b._x, a._y * b._y); }
        public static Vertex operator /(Vertex a, double f) { return new Vertex(a._x / f, a._y / f); }
        public static Vertex operator /(Vertex a, Vertex b) { return new Vertex(a._x / b._x, a._y / b._y); }
        public static bool operator ==(Vertex a, Vertex b) { return a.Equals(b); }
        public static bool operator !=(Vertex a, Vertex b) { return !a.Equals(b); }

        public bool Equals(Vertex other) { return _x.Equals(other._x) && _y.Equals(other._y); }
        public override bool Equals(object obj) { return obj is Vertex && Equals((Vertex)obj); }
        /// <summary>
        /// Multiplication binds before XOR, so this is (hash of X * 397) ^ hash of Y; overflow
        /// wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode() { return _x.GetHashCode() * 397 ^ _y.GetHashCode(); }
        public override string ToString() { return string.Format("({0}, {1})", _x, _y); }
    }

    /// <summary>A 3D point or vector. Empty has NaN components, as for Vertex.</summary>
    [Serializable]
    public struct Vertex3D : IEquatable<Vertex3D>
    {
        public static readonly Vertex3D Empty = new Vertex3D(double.NaN, double.NaN, double.NaN);

        private double _x;
        private double _y;
        private double _z;

        public Vertex3D(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public Vertex3D(Vertex3D v) : this(v._x, v._y, v._z) { }

        public Vertex3D(Vertex v) : this(v.X, v.Y, 0) { }

        public double X { get { return _x; } set { _x = value; } }
        public double Y { get { return _y; } set { _y = value; } }
        public double Z { get { return _z; } set { _z = value; } }

        /// <summary>
        /// Because of this conversion, comparing a Vertex3D with a Vertex uses the Vertex operator
        /// and ignores Z: (1, 2, 5) == (1, 2) is true.
        /// </summary>
        public static implicit operator Vertex(Vertex3D v) { return new Vertex(v._x, v._y); }

        public static Vertex3D operator +(Vertex3D a, Vertex3D b) { return new Vertex3D(a._x + b._x, a._y + b._y, a._z + b._z); }
        public static Vertex3D operator -(Vertex3D a, Vertex3D b) { return new Vertex3D(a._x - b._x, a._y - b._y, a._z - b._z); }
        public static Vertex3D operator *(Vertex3D a, double f) { return new Vertex3D(a._x * f, a._y * f, a._z * f); }
        public static Vertex3D operator /(Vertex3D a, double f) { return new Vertex3D(a._x / f, a._y / f, a._z / f); }
        public static bool operator ==(Vertex3D a, Vertex3D b) { return a.Equals(b); }
        public static bool operator !=(Vertex3D a, Vertex3D b) { return !a.Equals(b); }

        public bool Equals(Vertex3D other) { return _x.Equals(other._x) && _y.Equals(other._y) && _z.Equals(other._z); }
        public override bool Equals(object obj) { return obj is Vertex3D && Equals((Vertex3D)obj); }
        public override int GetHashCode() { return (_x.GetHashCode() * 397 ^ _y.GetHashCode()) * 397 ^ _z.GetHashCode(); }
        /// <summary>
        /// string.Format without a provider uses the current culture, so the decimal separator
        /// follows it.
        /// </summary>
        public override string ToString() { return string.Format("({0}, {1}, {2})", _x, _y, _z); }
    }

    /// <summary>
    /// A List of Vertex; AreaPolygon derives from it to hold polygon corners.
    /// </summary>
    [Serializable]
    public class VertexList : List<Vertex>
    {
    }

    [Serializable]
    public class Vertex3DList : List<Vertex3D>
    {
    }
}
