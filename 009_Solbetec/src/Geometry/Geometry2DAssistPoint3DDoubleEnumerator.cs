/*
 * Turns a source that implements CurrentPoint, MoveNext and Reset into a non-generic IEnumerable
 * of Point3DDouble for use in foreach. The private enumerator keeps no position of its own and
 * forwards every call to its parent, so all enumerators from one instance share a single cursor.
 * Each GetEnumerator call resets that cursor, and nested or parallel loops over the same object
 * interfere. Point3DVertexEnumerator supplies the abstract members from a Vertex3DEnumerator.
 */
using System;
using System.Collections;

namespace Solbetec.Geometry
{
    public abstract class Point3DDoubleEnumerator : IEnumerable, IDisposable
    {
        class InternalEnumerator : IEnumerator
        {
            private Point3DDoubleEnumerator _parentClass;
            public InternalEnumerator(Point3DDoubleEnumerator parentClass)
            {
                _parentClass = parentClass;
            }

            /// <summary>
            /// Has no state of its own to release; disposing the owning enumerator resets the
            /// cursor instead.
            /// </summary>
            public void Dispose()
            {
            }

            public object Current
            {
                get
                {
                    return _parentClass.CurrentPoint();
                }
            }

            public bool MoveNext()
            {
                return _parentClass.MoveNext();
            }

            public void Reset()
            {
                _parentClass.Reset();
            }
        }

        public abstract Solbetec.Geometry.Geometry3D.Point3DDouble CurrentPoint();

        public abstract bool MoveNext();

        public abstract void Reset();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Resetting here lets each foreach start from the first point, and it also restarts
            // any loop already running on this instance.
            Reset();
            return new InternalEnumerator(this);
        }

        public void Dispose()
        {
            Reset();
        }
    }

    public class Point3DVertexEnumerator : Point3DDoubleEnumerator
    {
        public Point3DVertexEnumerator(Vertex3DEnumerator vertexEnumerator)
            : base()
        {
            _vertexEnumerator = vertexEnumerator;
        }

        protected Vertex3DEnumerator _vertexEnumerator;
        public override Solbetec.Geometry.Geometry3D.Point3DDouble CurrentPoint()
        {
            // Wraps the current vertex in a new Point3DDouble on each call, so every read of
            // Current returns a fresh object.
            return new Solbetec.Geometry.Geometry3D.Point3DDouble() { Position = _vertexEnumerator.CurrentVertex() };
        }

        public override bool MoveNext()
        {
            return _vertexEnumerator.MoveNext();
        }

        public override void Reset()
        {
            _vertexEnumerator.Reset();
        }
    }
}
