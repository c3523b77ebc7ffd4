using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Solbetec.Geometry.Route;

namespace Examples
{
    /// <summary>009_Solbetec: mono examples/bin/Examples.exe 009 JOB [inputs].</summary>
    public static class Example009
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "route":
                    Route(args[1], int.Parse(args[2]), int.Parse(args[3]));
                    break;
                default:
                    Console.WriteLine("jobs: route GRAPH.xml FROM TO");
                    break;
            }
        }

        /// <summary>Shortest route between two nodes of a GraphXML file, by node ID.</summary>
        private static void Route(string file, int from, int to)
        {
            GraphXML xml;
            using (var stream = File.OpenRead(file))
                xml = (GraphXML)new XmlSerializer(typeof(GraphXML)).Deserialize(stream);
            var graph = new Graph();
            xml.ToGraph(graph);
            var routing = new AStar(graph);
            if (!routing.SearchPath((Node)graph.Nodes[from], (Node)graph.Nodes[to]))
            {
                Console.WriteLine("no route from node {0} to node {1}", from, to);
                return;
            }
            var path = routing.PathBySegments.ToList();
            Console.WriteLine("route: {0}", string.Join(" -> ", new[] { path[0].StartNode }.Concat(path.Select(s => s.EndNode)).Select(n => graph.Nodes.IndexOf(n))));
            Console.WriteLine("length: {0:0.###}", path.Sum(s => s.Length));
        }
    }
}
