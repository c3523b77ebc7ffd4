/*
 * Checks A* routing on a 10 by 10 square with a diagonal from a to c. The diagonal, about 14.14
 * long, wins first. Once it is removed, the route runs via b or d with length 20. With b and d
 * impassable, no route exists.
 */
using System.Linq;
using Solbetec.Geometry;
using Solbetec.Geometry.Route;
using Xunit;

namespace Tests.Solbetec
{
    public class RouteTests
    {
        [Fact]
        public void ShortestRouteGoesAroundTheBlockedCorner()
        {
            var graph = new Graph();
            var a = graph.AddNode(0, 0, 0);
            var b = graph.AddNode(10, 0, 0);
            var c = graph.AddNode(10, 10, 0);
            var d = graph.AddNode(0, 10, 0);
            graph.Add2Segments(a, b, 1);
            graph.Add2Segments(b, c, 1);
            graph.Add2Segments(a, d, 1);
            graph.Add2Segments(d, c, 1);
            graph.Add2Segments(a, c, 1);

            var routing = new AStar(graph);
            Assert.True(routing.SearchPath(a, c));
            Assert.Equal(new[] { c }, routing.PathBySegments.Select(s => s.EndNode));

            graph.RemoveSegment(routing.PathBySegments.Single());
            Assert.True(routing.SearchPath(a, c));
            Assert.Equal(20, routing.PathBySegments.Sum(s => s.Length), 6);

            b.Passable = false;
            d.Passable = false;
            Assert.False(routing.SearchPath(a, c));
        }
    }
}
