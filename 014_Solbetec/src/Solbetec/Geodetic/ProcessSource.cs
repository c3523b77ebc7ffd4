using System;
using Solbetec.Geometry;

namespace Solbetec.Geodetic
{
    using Math = System.Math;

    /// <summary>
    /// A chain of grid points to measure along, kept as the native chain that c() hands to
    /// ModuleBridge: one 352-byte segment between each two points added, with its grid length and
    /// the values given at its ends (0 when none). The chain runs forward from its first value,
    /// ascending unless the values given descend.
    /// </summary>
    public unsafe class ProcessSource
    {
        private const int Ascending = 4;

        private readonly ChainData* chain = (ChainData*)Crt.malloc((uint)sizeof(ChainData));
        private Vertex3D last;
        private double lastValue;
        private int points;

        public ChainData* c()
        {
            return this.chain;
        }

        public void AddVertex(Vertex3D vertex)
        {
            this.AddVertexWithValue(vertex, this.points == 0 ? 0.0 : this.lastValue);
        }

        public void AddVertexWithValue(Vertex3D vertex, double value)
        {
            if (this.points++ > 0)
            {
                ChainSegment segment = new ChainSegment
                {
                    StartX = this.last.X, StartY = this.last.Y, StartZ = this.last.Z,
                    EndX = vertex.X, EndY = vertex.Y, EndZ = vertex.Z,
                    StartValue = this.lastValue, EndValue = value,
                    Length = Math.Sqrt((vertex.X - this.last.X) * (vertex.X - this.last.X) + (vertex.Y - this.last.Y) * (vertex.Y - this.last.Y)),
                };
                StdVector.Insert(&this.chain->Segments, StdVector.Count(&this.chain->Segments, sizeof(ChainSegment)), &segment, sizeof(ChainSegment));
                this.chain->Active = 1;
                ChainSegment* first = (ChainSegment*)StdVector.At(&this.chain->Segments, 0, sizeof(ChainSegment));
                this.chain->Flags = value < first->StartValue ? this.chain->Flags & ~Ascending : this.chain->Flags | Ascending;
            }
            this.last = vertex;
            this.lastValue = value;
        }
    }
}
