using System;

namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// Public fields and the Serializable attribute let serializers read and write every member.
    /// </summary>
    [Serializable()]
    public struct XMLSegment
    {
        public int Node1;
        public int Node2;
        public double Weight;
    } //EOF struct XMLSegment
} //EOF namespace
