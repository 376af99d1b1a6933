/*
 * Contracts for an undirected graph: an edge exposes its two end nodes, and a node keeps settable
 * neighbour and edge lists and a distance to a neighbour.
 */
using System.Collections.Generic;
using UnityEngine;
namespace WiringAlgo_2_0.Utility
{
    public interface IUndirectedGraphEdge
    {
        IUndirectedGraphNode NodeAtStart { get; }
        IUndirectedGraphNode NodeAtEnd { get; }
    }

    public interface IUndirectedGraphNode
    {
        List<IUndirectedGraphNode> Connected { get; set; }
        List<IUndirectedGraphEdge> ConnectedEdge { get; set; }
        float GetConnectDistance(IUndirectedGraphNode connectOne); 
    }
}
