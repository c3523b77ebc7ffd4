using System;
using System.Collections;
using System.Collections.Generic;

namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// A directed graph defined by Node classes and Segment classes. Segment objects are directed, 
    /// any two bidirectionally connected nodes must have two segments, one in either directions.
    /// </summary>
    [Serializable]
    public class Graph
    {
        /// <summary>
        /// An IList of Node(s).
        /// </summary>
        private ArrayList LN;
        /// <summary>
        /// An IList of Segment(s).
        /// </summary>
        private ArrayList LS;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Graph()
        {
            // Both lists start empty, so the closest-point searches return null until something is
            // added.
            LN = new ArrayList();
            LS = new ArrayList();
        }

        /// <summary>
        /// Gets the Node list
        /// </summary>
        public IList Nodes
        {
            get
            {
                // This is the live list, so items added through it skip the null, duplicate and
                // endpoint checks in AddNode and AddSegment.
                return LN;
            }
        }

        /// <summary>
        /// Gets the Segment list.
        /// </summary>
        public IList Segments
        {
            get
            {
                return LS;
            }
        }

        /// <summary>
        /// Remove all Nodes and Segments from the graph.
        /// </summary>
        public void Clear()
        {
            LN.Clear();
            LS.Clear();
        }

        /// <summary>
        /// Add a Node.
        /// </summary>
        /// <param name="NewNode">Object to add.</param>
        public bool AddNode(Node NewNode)
        {
            // Null and duplicate nodes return false rather than throwing, so callers must check
            // the result.
            if (NewNode == null)
                return false;

            if (LN.Contains(NewNode))
                return false;

            LN.Add(NewNode);

            return true;
        }
        /// <summary>
        /// Add a Node.
        /// </summary>
        /// <param name="x">X coordinate of node.</param>
        /// <param name="y">Y coordinate of node.</param>
        /// <param name="z">Z coordinate of node.</param>
        public Node AddNode(float x, float y, float z)
        {
            // Returns null instead of the new node when AddNode refuses it.
            Node newNode = new Node(x, y, z);

            if (AddNode(newNode))
                return newNode;
            else
                return null;
        }

        /// <summary>
        /// Add a Segment
        /// </summary>
        /// <param name="NewSegment">Object to add.</param>
        public bool AddSegment(Segment NewSegment)
        {
            if (NewSegment == null)
                return false;

            if (LS.Contains(NewSegment))
                return false;

            // Unlike null or duplicate input, a segment with an endpoint outside the graph throws,
            // because it would leave a dangling link.
            if (!(LN.Contains(NewSegment.StartNode) &&
                LN.Contains(NewSegment.EndNode)))
                throw new ArgumentException("Cannot add an segment if one of its extremity nodes does not belong to the graph.");

            LS.Add(NewSegment);

            return true;
        }
        /// <summary>
        /// Add a Segment.
        /// </summary>
        /// <param name="StartNode">Starting node.</param>
        /// <param name="EndNode">End Node.</param>
        /// <param name="Weight">Weight of this segment.</param>
        public Segment AddSegment(Node StartNode, Node EndNode, float Weight)
        {
            // The segment is built and weighted before any check, so an endpoint outside the graph
            // throws from the inner AddSegment.
            Segment NewSegment = new Segment(StartNode, EndNode);
            NewSegment.Weight = Weight;
            if (AddSegment(NewSegment))
                return NewSegment;
            else
                return null;
        }
        /// <summary>
        /// Add bi-directional segment.
        /// </summary>
        public void Add2Segments(Node Node1, Node Node2, float Weight)
        {
            // Both return values are ignored. If the forward link already exists, the reverse is
            // still added. If an endpoint is missing, the first call throws and neither direction
            // is added.
            AddSegment(Node1, Node2, Weight);
            AddSegment(Node2, Node1, Weight);
        }

        /// <summary>
        /// Remove a Node.
        /// </summary>
        /// <param name="NodeToRemove">Object to remove.</param>
        public bool RemoveNode(Node NodeToRemove)
        {
            if (NodeToRemove == null)
                return false;

            try
            {
                // Only the neighbouring node's list and LS are changed, never the list being
                // indexed, so the index stays valid.
                for (int i = 0; i < NodeToRemove.IncomingSegments.Count; i++)
                {
                    Segment segment = (Segment)NodeToRemove.IncomingSegments[i];
                    segment.StartNode.OutgoingSegments.Remove(segment);
                    LS.Remove(segment);
                }

                for (int i = 0; i < NodeToRemove.OutgoingSegments.Count; i++)
                {
                    Segment segment = (Segment)NodeToRemove.OutgoingSegments[i];
                    segment.EndNode.IncomingSegments.Remove(segment);
                    LS.Remove(segment);
                }

                // Returns true even when the node was not in the graph, because ArrayList.Remove
                // ignores missing items.
                LN.Remove(NodeToRemove);

                return true;
            }
            catch
            {
                // Segments unlinked before the failure stay unlinked, so a false result can leave
                // a partly removed node.
                return false;
            }
        }

        /// <summary>
        /// Remove a Segment.
        /// </summary>
        /// <param name="SegmentToRemove">Object to remove.</param>
        public bool RemoveSegment(Segment SegmentToRemove)
        {
            if (SegmentToRemove == null)
                return false;

            try
            {
                // A segment that is not in LS is still unlinked from its nodes and reported as
                // removed.
                LS.Remove(SegmentToRemove);

                SegmentToRemove.StartNode.OutgoingSegments.Remove(SegmentToRemove);
                SegmentToRemove.EndNode.IncomingSegments.Remove(SegmentToRemove);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get the closest node in the route network from the passed point.
        /// </summary>
        /// <param name="IgnorePassableProperty">When true, only passable nodes are considered.</param>
        public Node ClosestNode(Vertex3D Pos, out double Distance, bool IgnorePassableProperty)
        {
            Node BestNode = null;
            // -1 marks "nothing found yet". It is also what Distance returns, along with a null
            // node, when the graph has no candidate.
            double BestDistance = -1;

            foreach (Node Node in LN)
            {
                if (!IgnorePassableProperty || Node.Passable)
                {
                    double Dist = Solbetec.Math.Vector.Length(Pos - Node.Position);
                    // The strict comparison keeps the earliest node in list order when two are
                    // equally close.
                    if ((BestDistance == -1) || (BestDistance > Dist))
                    {
                        BestDistance = Dist;
                        BestNode = Node;
                    }
                }
            }


            Distance = BestDistance;
            return BestNode;
        }

        /// <summary>
        /// Find the closest segment from the passed position.
        /// </summary>
        /// <param name="Pos">position to use as reference.</param>
        /// <param name="Distance">on return, the distance to the closest segment.</param>
        /// <param name="IgnorePassableProperty">When true, only passable segments are considered.</param>
        public Segment ClosestSegment(Vertex3D Pos, out double Distance, bool IgnorePassableProperty)
        {
            Segment BestSegment = null;
            // Same -1 sentinel as ClosestNode. With no segments, the result is null and Distance
            // is -1.
            double BestDistance = -1;

            foreach (Segment Segment in LS)
            {
                if (!IgnorePassableProperty || Segment.Passable)
                {
                    double Dist = Solbetec.Math.Vector.Length(Pos - Solbetec.Math.Line.ProjectOnLine(Pos, Segment.StartNode.Position, Segment.EndNode.Position));
                    if ((BestDistance == -1) || (BestDistance > Dist))
                    {
                        BestDistance = Dist;
                        BestSegment = Segment;
                    }
                }
            }

            Distance = BestDistance;

            return BestSegment;
        }
    }
}
