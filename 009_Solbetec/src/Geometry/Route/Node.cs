using System;
using System.Collections;

namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// A point of a Graph. Segments link themselves into the lists of their two nodes.
    /// </summary>
    [Serializable]
    public class Node
    {
        private readonly ArrayList _incoming = new ArrayList();
        private readonly ArrayList _outgoing = new ArrayList();

        public Node(float x, float y, float z) : this(new Vertex3D(x, y, z)) { }

        public Node(Vertex3D position)
        {
            Position = position;
            Passable = true;
        }

        public Vertex3D Position { get; private set; }

        public bool Passable { get; set; }

        /// <summary>Segments that end at this node.</summary>
        public IList IncomingSegments { get { return _incoming; } }

        /// <summary>Segments that start at this node.</summary>
        public IList OutgoingSegments { get { return _outgoing; } }
    }

    /// <summary>
    /// A directed link from StartNode to EndNode. Its cost for routing is Weight times Length.
    /// </summary>
    [Serializable]
    public class Segment
    {
        private bool _passable = true;

        public Segment(Node start, Node end)
        {
            if (start == null || end == null)
                throw new ArgumentNullException(start == null ? "start" : "end");
            StartNode = start;
            EndNode = end;
            Weight = 1;
            start.OutgoingSegments.Add(this);
            end.IncomingSegments.Add(this);
        }

        public Node StartNode { get; private set; }

        public Node EndNode { get; private set; }

        public float Weight { get; set; }

        /// <summary>Passable only when the segment and both its nodes are.</summary>
        public bool Passable
        {
            get { return _passable && StartNode.Passable && EndNode.Passable; }
            set { _passable = value; }
        }

        public double Length
        {
            get { return Solbetec.Math.Vector.Length(EndNode.Position - StartNode.Position); }
        }

        public double Cost
        {
            get { return Weight * Length; }
        }
    }
}
