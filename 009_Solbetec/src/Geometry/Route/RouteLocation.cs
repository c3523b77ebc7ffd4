using System;
using System.Collections.Generic;

namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// Registers objects in the Route network.
    /// This is meant to have one object per route network.
    /// </summary>
    /// <typeparam name="Reference">Reference type to pass along with an object.</typeparam>
    public class RouteLocation<Reference>
    {
        /// <summary>
        /// Route network to operate upon.
        /// </summary>
        Graph _routeNetwork;
        /// <summary>
        /// Map of info objects for each segment of a route network.
        /// </summary>
        Dictionary<Segment, SegmentInfo> SegmentObjects = new Dictionary<Segment, SegmentInfo>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="RouteNetwork">Route network to operate upon.</param>
        public RouteLocation(Graph RouteNetwork)
        {
            _routeNetwork = RouteNetwork;
        }


        /// <summary>
        /// Add an object to the route network.
        /// </summary>
        /// <param name="Pos">Position in world space.</param>
        public void AddObject(Vertex3D Pos, Reference Id)
        {
            // find the closest node to the pos in the route network
            double FirstDistance;
            // Passing false considers every node. The straight-line gap to this node becomes the
            // base offset for all path distances.
            Node StartNode = _routeNetwork.ClosestNode(Pos, out FirstDistance, false);

            if (StartNode == null)
                return;// no route network to use.

            // compute paths to all nodes from StartNode
            Dictionary<Node, double> NodeDistances = new Dictionary<Node,double>();
            // Seeding the start node keeps it out of the search loop.
            NodeDistances.Add(StartNode, FirstDistance);
            AStar Routing = new AStar(_routeNetwork);
            foreach (Node TargetNode in _routeNetwork.Nodes)
            {
                // Nodes already reached along an earlier path keep that first distance and are not
                // searched again.
                if (!NodeDistances.ContainsKey(TargetNode) &&
                    Routing.SearchPath(StartNode, TargetNode))
                {
                    // add path to list.
                    double Distance = 0;
                    Distance = FirstDistance;
                    foreach (Segment AlongSegment in Routing.PathBySegments)
                    {
                        // Summed lengths, not weights. Example: a FirstDistance of 2 followed by
                        // segments of length 3 and 4 gives 5 at the middle node and 9 at the
                        // target.
                        Distance += AlongSegment.Length;
                        if (!NodeDistances.ContainsKey(AlongSegment.EndNode))
                        {
                            NodeDistances.Add(AlongSegment.EndNode, Distance);
                        }
                    }
                }
            }

            // add the object to whatever segments fit between 2 nodes.
            foreach (Segment TestSegment in _routeNetwork.Segments)
            {
                double FrontDist, BackDist;
                // Only segments with both ends reachable get the object, so one object is usually
                // registered on many segments.
                if (NodeDistances.TryGetValue(TestSegment.StartNode, out FrontDist) &&
                    NodeDistances.TryGetValue(TestSegment.EndNode, out BackDist))
                {
                    if (!SegmentObjects.ContainsKey(TestSegment))
                        SegmentObjects.Add(TestSegment, new SegmentInfo());
                    SegmentInfo SInfo;
                    if (SegmentObjects.TryGetValue(TestSegment, out SInfo))
                    {
                        // The object is filed under the nearer end's distance. Equal distances go
                        // to the back list. If another object on that side of the segment already
                        // has exactly that distance, the next larger representable distance is used.
                        if (FrontDist < BackDist)
                            SInfo.FrontNodeObjects.Add(FreeKey(SInfo.FrontNodeObjects, FrontDist), Id);
                        else
                            SInfo.BackNodeObjects.Add(FreeKey(SInfo.BackNodeObjects, BackDist), Id);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the smallest distance key not below the passed one that is unused in the map.
        /// </summary>
        private static double FreeKey(SortedDictionary<double, Reference> Map, double Key)
        {
            while (Map.ContainsKey(Key))
                Key = BitConverter.Int64BitsToDouble(BitConverter.DoubleToInt64Bits(Key) + 1);
            return Key;
        }
        /// <summary>
        /// Update where an object is in the route network.
        /// </summary>
        /// <param name="Pos">Position in world space.</param>
        public void UpdateObject(Vertex3D Pos, Reference Id)
        {
            // Removing first stops an unchanged position from colliding with its own old distance
            // key.
            RemoveObject(Id);
            AddObject(Pos, Id);
        }
        /// <summary>
        /// Remove the passed object from the Route network registration registry.
        /// </summary>
        public void RemoveObject(Reference Id)
        {
            // Only segments still in the graph are scanned, so entries for removed segments are
            // never cleared.
            foreach (Segment TestSegment in _routeNetwork.Segments)
            {
                SegmentInfo SInfo;
                if (SegmentObjects.TryGetValue(TestSegment, out SInfo))
                {
                    foreach (KeyValuePair<double, Reference> Data in SInfo.FrontNodeObjects)
                    {
                        Reference Ref = Data.Value;
                        // The break is required because removing an entry invalidates the
                        // enumerator. It also means only the first match on each side is removed.
                        if (Ref.Equals(Id))
                        {
                            SInfo.FrontNodeObjects.Remove(Data.Key);
                            break;
                        }
                    }
                    foreach (KeyValuePair<double, Reference> Data in SInfo.BackNodeObjects)
                    {
                        if (Data.Value.Equals(Id))
                        {
                            SInfo.BackNodeObjects.Remove(Data.Key);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the closest segment to a point, either an object or another point.
        /// This will return all objects registered on the segment, if any, as two
        /// lists.
        /// </summary>
        /// <param name="Pos">Position in world space, not necessarily near the segment proper.</param>
        public SegmentInfo GetObjects(Vertex3D Pos)
        {
            SegmentInfo Value = null;
            double Distance;
            // Passing false considers every segment, passable or not.
            Segment BestSegment = _routeNetwork.ClosestSegment(Pos, out Distance, false);
            if (BestSegment != null)
            {
                if (SegmentObjects.TryGetValue(BestSegment, out Value))
                {
                    // This writes to the stored instance, so every caller holding it sees the
                    // change.
                    Value.ClosestSegment = BestSegment;
                    return Value;
                }
            }
            // Null means either no segment exists or nothing is registered on the closest one.
            return null;
        }

        /// <summary>
        /// Describes what objects are next to a segment. If two objects are next to each other,
        /// they have different keys.
        /// </summary>
        public class SegmentInfo
        {
            /// <summary>
            /// The reference segment under which the objects are registered.
            /// </summary>
            public Segment ClosestSegment;
            /// <summary>
            /// Objects registered along this route network segment, map of the distance from the segment start node
            /// to the object Id.
            /// </summary>
            public SortedDictionary<double, Reference> FrontNodeObjects = new SortedDictionary<double, Reference>();
            /// <summary>
            /// Objects registered along this route network segment, map of the distance from the segment end node
            /// to the object Id.
            /// </summary>
            public SortedDictionary<double, Reference> BackNodeObjects = new SortedDictionary<double, Reference>();
        }
    }
}
