namespace Solbetec.Geometry.Route
{
    /// <summary>
    /// Heuristic delegate returns the distance between two nodes.
    /// </summary>
    /// <param name="NodeToEvaluate">the node currently being calculated</param>
    /// <param name="TargetNode">the node being routed towards</param>
    /// <returns>the heuristic distance from one node to another</returns>
    public delegate double Heuristic(Node NodeToEvaluate, Node TargetNode);
} //namespace
