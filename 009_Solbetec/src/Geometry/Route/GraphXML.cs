/*
 * Converts a route Graph to and from a flat form for XmlSerializer, in which nodes carry integer
 * IDs and segments name their end nodes by ID rather than by reference. FromGraph numbers the
 * nodes in Route.Nodes order and records each segment's end IDs and weight. ToGraph rebuilds the
 * nodes, maps the IDs back to them and then adds the segments.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Geometry.Route;
using System.Xml.Serialization;

namespace Solbetec.Geometry.Route
{
    [Serializable]
    public class XMLNode
    {
        public bool Passable;
        public int ID;
        public string Name;
        public Vertex3D Position = new Vertex3D();
    }

    [Serializable]
    public class GraphXML
    {
        [XmlElement("Node")]
        public List<XMLNode> Nodes = new List<XMLNode>();
        [XmlElement("Segment")]
        public List<XMLSegment> Segments = new List<XMLSegment>();

        public void ToGraph(Graph Route)
        {
            // IDs must be unique, because Dictionary.Add throws on a repeated ID.
            Dictionary<int, Node> NodeDictionary = new Dictionary<int, Node>();

            foreach (XMLNode Node in Nodes)
            {
                Node NewNode = new Node(Node.Position);
                NewNode.Passable = Node.Passable;
                NodeDictionary.Add(Node.ID, NewNode);
                Route.AddNode(NewNode);
            }
            foreach (XMLSegment Segment in Segments)
            {
                Node StartNode, EndNode;

                // Self-loops and entries naming an unknown ID are dropped. Each kept entry becomes
                // two directed segments of equal weight, one in each direction.
                if (Segment.Node1 != Segment.Node2)
                {
                    if (NodeDictionary.TryGetValue(Segment.Node1, out StartNode) && NodeDictionary.TryGetValue(Segment.Node2, out EndNode))
                        Route.Add2Segments(StartNode, EndNode, (float)Segment.Weight);
                }
            }
        }

        public void FromGraph(Graph Route)
        {
            Dictionary<Node, int> NodeDictionary = new Dictionary<Node, int>();

            // IDs restart at 0 on each call and are appended to the existing lists, so three nodes
            // get IDs 0, 1 and 2.
            int ID = 0;
            foreach (Node Node in Route.Nodes)
            {
                XMLNode NewNode = new XMLNode();
                NewNode.Position = Node.Position;
                NewNode.Passable = Node.Passable;
                NewNode.ID = ID++;
                Nodes.Add(NewNode);
                NodeDictionary.Add(Node, NewNode.ID);
            }
            foreach (Segment Segment in Route.Segments)
            {
                XMLSegment NewSegment = new XMLSegment();
                // The end ID is looked up only when the start node was found.
                if (NodeDictionary.TryGetValue(Segment.StartNode, out NewSegment.Node1))
                {
                    NodeDictionary.TryGetValue(Segment.EndNode, out NewSegment.Node2);
                }
                NewSegment.Weight = Segment.Weight;
                Segments.Add(NewSegment);
            }
        }
    }
}
