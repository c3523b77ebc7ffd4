using System;
using System.Collections;
using System.Collections.Generic;

namespace Solbetec.Geometry
{
    /// <summary>
    /// A source of sampled vertices: enumerating starts it over with Restart and yields the
    /// current position after each successful MoveNext.
    /// </summary>
    public abstract class GridSamplerBase : IEnumerable<Vertex3D>, IDisposable
    {
        public abstract Vertex3D GetCurrentPosition();

        public abstract void Restart();

        public abstract bool MoveNext();

        public IEnumerator<Vertex3D> GetEnumerator()
        {
            Restart();
            while (MoveNext())
                yield return GetCurrentPosition();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual void Dispose()
        {
        }
    }
}
