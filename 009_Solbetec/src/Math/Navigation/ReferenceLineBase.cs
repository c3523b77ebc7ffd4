using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Math.Navigation
{

    /// <summary>
    /// Basis class of a logical reference line.
    /// </summary>
    public abstract class ReferenceLineBase
    {
        /// <summary>
        /// Adds a new point to the reference line.
        /// </summary>
        /// <param name="vx"></param>
        public abstract void AddPoint(Vertex3D vx);

        /// <summary>
        /// Adds a point together with its mp value.
        /// </summary>
        public abstract void AddPoint(Vertex3D vx, double mp);

        /// <summary>
        /// Gets the length of the reference line.
        /// </summary>
        /// <returns></returns>
        public abstract double GetLength();

        /// <summary>
        /// Gets the mp of the reference line closest to the given xy position.
        /// </summary>
        /// <param name="vx">The position for which the mp along the reference line must be determined.</param>
        /// <returns>The mp closest to the given position.</returns>
        /// <remarks>The x and y value of the z parameter are used for searching the mp. Z value can be 0.0.</remarks>
        public abstract double GetMp(Vertex3D vx);

        /// <summary>
        /// Gets the starting mp of this <see cref="ReferenceLineBase"/>
        /// </summary>
        /// <returns>The starting mp of this <see cref="ReferenceLineBase"/>.</returns>
        public abstract double GetStartMp();

        /// <summary>
        /// Gets the end mp of this <see cref="ReferenceLineBase"/>
        /// </summary>
        /// <returns>The end mp of this <see cref="ReferenceLineBase"/>.</returns>
        public abstract double GetEndMp();

        /// <summary>
        /// Gets the offtrack of the given vertex to the ReferenceLine.
        /// </summary>
        /// <remarks>
        /// If the given vertex is a right side position of the ReferenceLine, the sign of the
        /// result will be negative.
        /// If the given vertex is a position of the ReferenceLine itself, the result will be zero.
        /// If the given vertex is a left side position of the ReferenceLine, the sign of the
        /// result will be positive.
        /// </remarks>
        /// <param name="vx">The position to check.</param>
        /// <returns>The offset of the vertex to the closest point on the reference line.</returns>
        public abstract double GetOfftrack(Vertex3D vx);

        /// <summary>
        /// Gets the number of line sections in this reference line.
        /// </summary>
        /// <returns>The number of line sections that are part of this reference line.</returns>
        public abstract int GetLineSectionCount();

        public abstract double GetHeadingAtMp(double mp);

        public abstract Vertex3D GetPositionAtMp(double mp, double distancAcross);

        /// <summary>
        /// Gets the positions of the reference line as a Polyline.
        /// </summary>
        /// <returns>A <see cref="Vertex3DList"/> holding the positions of this reference line.</returns>
        public abstract Vertex3DList GetPolyLine();

        /// <summary>
        /// Gets the reference line section at the given index.
        /// </summary>
        /// <param name="index">The index of the reference line section to return.</param>
        /// <returns>A <see cref="ReferenceLineSection"/> instance representing the given reference 
        /// line section with <paramref name="index"/>.</returns>
        public abstract ReferenceLineSection GetLineSection(int index);

        /// <summary>
        /// Clears all parts of this reference line.
        /// </summary>
        public abstract void Clear();

        public abstract RectangleDouble GetExtents();

    }

    /// <summary>
    /// Positions and mp values are held apart. MpValues maps a position's index in Positions to its
    /// mp.
    /// </summary>
    public class ReferenceLine : ReferenceLineBase
    {
        private Vertex3DList _positions = new Vertex3DList();
        /// <summary>
        /// The keys are indices, so they only match while Positions keeps its order. Replacing
        /// Positions through its setter leaves MpValues as it is.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, double> _mpValues = new System.Collections.Generic.Dictionary<int, double>();

        public Vertex3DList Positions
        {
            get { return _positions; }
            set { _positions = value; }
        }

        public System.Collections.Generic.Dictionary<int, double> MpValues
        {
            get { return _mpValues; }
            set { _mpValues = value; }
        }

        public void FromLine(LineDouble line)
        {
            FromLine(line, true);
        }

        /// <summary>
        /// Positions are replaced. With generateDefaultMP false, MpValues is left untouched, so the
        /// caller supplies mps for the new indices.
        /// </summary>
        public void FromLine(LineDouble line, bool generateDefaultMP)
        {
            _positions.Clear();

            foreach (var vx in line.Vertices)
            {
                _positions.Add(new Vertex3D(vx));
            }
            if (generateDefaultMP)
                GenerateDefaultMPs();        
        }

        /// <summary>
        /// Sets every mp to the running distance from the first position, which gets 0. Example:
        /// (0,0,0), (3,4,0) and (3,10,0) give 0, 5 and 11.
        /// </summary>
        public void GenerateDefaultMPs()
        {
            _mpValues.Clear();
            double mp = 0.0;
            for (int i=0; i<this._positions.Count; i++)
            {
                if (i == 0)
                {
                    _mpValues.Add(i, mp);
                }
                else
                {
                    mp += Vector.Distance(_positions[i - 1],_positions[i]);
                    _mpValues.Add(i, mp);
                }
            }
        }

        /// <summary>
        /// No mp entry is added, so this index has none until GenerateDefaultMPs runs.
        /// </summary>
        public override void AddPoint(Vertex3D vx)
        {
            _positions.Add(vx);
        }

        public override void AddPoint(Vertex3D vx, double mp)
        {
            _positions.Add(vx);
            // The mp is keyed by the new index. Dictionary.Add throws ArgumentException if that
            // index already has an mp.
            _mpValues.Add(_positions.Count - 1, mp);
        }

        public override Vertex3DList GetPolyLine()
        {
            // This is the live list, not a copy, so changes made through it change this line.
            return _positions;
        }

        public override RectangleDouble GetExtents()
        {
            var boundary = new BoundaryFinderDouble();

            foreach (var pos in _positions)
            {
                boundary.Check(pos);
            }

            return boundary;
        }

        /// <summary>
        /// Sum of the section lengths, measured like GenerateDefaultMPs, so with default mps it
        /// equals GetEndMp.
        /// </summary>
        public override double GetLength()
        {
            double length = 0.0;
            for (int i = 1; i < _positions.Count; i++)
            {
                length += Vector.Distance(_positions[i - 1], _positions[i]);
            }
            return length;
        }

        /// <summary>
        /// Projects the XY position onto the nearest section and interpolates that section's mps.
        /// Positions beyond an end get the mp of that end.
        /// </summary>
        public override double GetMp(Vertex3D vx)
        {
            double fraction;
            int index = NearestSection(vx, out fraction);
            return _mpValues[index] + fraction * (_mpValues[index + 1] - _mpValues[index]);
        }

        public override double GetStartMp()
        {
            return _mpValues[0];
        }

        public override double GetEndMp()
        {
            return _mpValues[_positions.Count - 1];
        }

        /// <summary>
        /// XY distance to the nearest point of the line, positive on the left and negative on the
        /// right of the direction of travel, as Line.OffTrack gives it.
        /// </summary>
        public override double GetOfftrack(Vertex3D vx)
        {
            double fraction;
            int index = NearestSection(vx, out fraction);
            Vertex start = _positions[index];
            Vertex end = _positions[index + 1];
            double distance = Vector.Distance(start + (end - start) * fraction, vx);
            return Line.OffTrack(start, end, vx) < 0.0 ? -distance : distance;
        }

        /// <summary>
        /// Bearing in degrees, clockwise from north (+Y), of the section that holds mp.
        /// </summary>
        public override double GetHeadingAtMp(double mp)
        {
            return GetLineSection(SectionAtMp(mp)).StartAzimuth;
        }

        /// <summary>
        /// The point at mp, interpolated along its section (Z included), moved distancAcross to the
        /// left of the direction of travel (negative to the right), so GetOfftrack of the result
        /// gives distancAcross back. An mp outside the line extends its first or last section.
        /// </summary>
        public override Vertex3D GetPositionAtMp(double mp, double distancAcross)
        {
            int index = SectionAtMp(mp);
            Vertex3D start = _positions[index];
            Vertex3D end = _positions[index + 1];
            double fraction = (mp - _mpValues[index]) / (_mpValues[index + 1] - _mpValues[index]);
            Vertex3D position = start + (end - start) * fraction;
            Vertex left = Vector.Perpendicular(Vector.Normalize((Vertex)end - start)) * distancAcross;
            return new Vertex3D(position.X + left.X, position.Y + left.Y, position.Z);
        }

        public override int GetLineSectionCount()
        {
            return System.Math.Max(0, _positions.Count - 1);
        }

        /// <summary>
        /// Section index runs from the position at index to the next one. Sections are straight,
        /// so both azimuths are the same and there is no radius point (Empty).
        /// </summary>
        public override ReferenceLineSection GetLineSection(int index)
        {
            var section = new ReferenceLineSection
            {
                StartOfSection = _positions[index],
                EndOfSection = _positions[index + 1],
                StartMp = _mpValues[index],
                EndMp = _mpValues[index + 1],
                RadiusPoint = Vertex3D.Empty
            };
            section.StartAzimuth = section.EndAzimuth = Conversions.RadiansToBearing(Vector.Direction(_positions[index], _positions[index + 1]));
            return section;
        }

        public override void Clear()
        {
            _positions.Clear();
            _mpValues.Clear();
        }

        /// <summary>
        /// The section whose segment lies nearest to vx in XY; fraction is where along it (0 to 1)
        /// the nearest point lies. The first of equally near sections wins.
        /// </summary>
        private int NearestSection(Vertex vx, out double fraction)
        {
            int nearest = 0;
            double nearestDistance = double.MaxValue;
            fraction = 0.0;
            for (int i = 0; i < GetLineSectionCount(); i++)
            {
                Vertex start = _positions[i];
                Vertex direction = (Vertex)_positions[i + 1] - start;
                double t = System.Math.Max(0.0, System.Math.Min(1.0, Vector.DotProduct(vx - start, direction) / Vector.SquaredLength(direction)));
                double distance = Vector.Distance(start + direction * t, vx);
                if (distance < nearestDistance)
                {
                    nearest = i;
                    nearestDistance = distance;
                    fraction = t;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The first section whose end mp is not below mp; mps are taken to rise along the line.
        /// </summary>
        private int SectionAtMp(double mp)
        {
            int last = GetLineSectionCount() - 1;
            for (int i = 0; i < last; i++)
            {
                if (mp <= _mpValues[i + 1])
                    return i;
            }
            return last;
        }
    }

    /// <summary>
    /// Holds one section's end points, mps, azimuths and radius point.
    /// </summary>
    public class ReferenceLineSection
    {
        private double _startMp;
        private double _endMp;
        private double _startAzimuth;
        private double _endAzimuth;

        public Vertex3D StartOfSection
        {
            get { return _startOfSection; }
            set { _startOfSection = value; }
        }
        
        public Vertex3D EndOfSection
        {
            get { return _endOfSection; }
            set { _endOfSection = value; }
        }
        
        public double StartMp
        {
            get { return _startMp; }
            set { _startMp = value; }
        }
        
        public double EndMp
        {
            get { return _endMp; }
            set { _endMp = value; }
        }
        
        public Vertex3D RadiusPoint
        {
            get { return _radiusPoint; }
            set { _radiusPoint = value; }
        }

        /// <summary>
        /// These points start as new instances, so the getters return null only after a caller sets
        /// null.
        /// </summary>
        private Vertex3D _startOfSection = new Geometry.Vertex3D();
        private Vertex3D _endOfSection = new Geometry.Vertex3D();
        private Vertex3D _radiusPoint = new Geometry.Vertex3D();
        
        public double StartAzimuth
        {
            get { return _startAzimuth; }
            set { _startAzimuth = value; }
        }
        
        public double EndAzimuth
        {
            get { return _endAzimuth; }
            set { _endAzimuth = value; }
        }
    }
}
