/*
 * Finds the cheapest route between two nodes of a Graph with A*: each step expands the open node
 * with the lowest cost plus heuristic estimate and relaxes its passable outgoing segments into the
 * cost and via tables. On success the route is rebuilt from the via table and kept for
 * PathBySegments.
 */
using System;
using System.Collections.Generic;

namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// Shortest path search over a Graph through passable segments, with the straight-line
    /// distance to the target as the heuristic.
    /// </summary>
    [Serializable]
    public class AStar
    {
        private readonly Graph _graph;
        private List<Segment> _path = new List<Segment>();

        public AStar(Graph graph)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            _graph = graph;
            ChoosenHeuristic = EuclidianHeuristic;
        }

        public Heuristic ChoosenHeuristic { get; set; }

        public static double EuclidianHeuristic(Node NodeToEvaluate, Node TargetNode)
        {
            return Solbetec.Math.Vector.Length(TargetNode.Position - NodeToEvaluate.Position);
        }

        /// <summary>The segments of the last path found, from start to end.</summary>
        public IEnumerable<Segment> PathBySegments
        {
            get { return _path; }
        }

        /// <summary>Searches the cheapest path; returns false when the end can't be reached.</summary>
        public bool SearchPath(Node StartNode, Node EndNode)
        {
            // A new list is made on each search, so a failed search leaves PathBySegments empty
            // and a list returned earlier stays unchanged.
            _path = new List<Segment>();
            if (StartNode == null || EndNode == null || !_graph.Nodes.Contains(StartNode) || !_graph.Nodes.Contains(EndNode))
                return false;

            var cost = new Dictionary<Node, double> { { StartNode, 0 } };
            var via = new Dictionary<Node, Segment>();
            var closed = new HashSet<Node>();
            var open = new List<Node> { StartNode };
            while (open.Count > 0)
            {
                // This is a linear scan; on equal estimates the earliest open node stays chosen.
                Node current = open[0];
                double best = cost[current] + ChoosenHeuristic(current, EndNode);
                foreach (Node n in open)
                {
                    double f = cost[n] + ChoosenHeuristic(n, EndNode);
                    if (f < best)
                    {
                        best = f;
                        current = n;
                    }
                }
                if (current == EndNode)
                {
                    // Walks the via segments back from EndNode, inserting each at the front; when
                    // start and end are the same node the path is empty and true is returned.
                    for (Node n = EndNode; n != StartNode; n = via[n].StartNode)
                        _path.Insert(0, via[n]);
                    return true;
                }
                open.Remove(current);
                closed.Add(current);
                foreach (Segment s in current.OutgoingSegments)
                {
                    if (!s.Passable || closed.Contains(s.EndNode))
                        continue;
                    double c = cost[current] + s.Cost;
                    double old;
                    // As an example of relaxation, with cost[current] 3 and a segment of Weight 2
                    // and length 5, c is 13, which replaces a stored cost of 15 and its via
                    // segment.
                    if (!cost.TryGetValue(s.EndNode, out old) || c < old)
                    {
                        cost[s.EndNode] = c;
                        via[s.EndNode] = s;
                        if (!open.Contains(s.EndNode))
                            open.Add(s.EndNode);
                    }
                }
            }
            return false;
        }
    }
}
