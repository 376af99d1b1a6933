/*
 * Contract for a graph node with a center point. All of its queries take a canUse list that limits
 * which nodes count: neighbours, nodes along a direction, those nodes grouped in sequence, and an
 * L-connection test.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WiringAlgo_2_0.Utility.UndirectedVHPGraph
{

    public interface IUndirectedVHPGraphNode
    {
        List<List<IUndirectedVHPGraphNode>> GetGraphNodesOnDirBySequence(List<IUndirectedVHPGraphNode> canUse);


        List<IUndirectedVHPGraphNode> GetGraphNodesOnDir(Vector3 onDir, List<IUndirectedVHPGraphNode> canUse);

        List<IUndirectedVHPGraphNode> GetConnectedNodes(List<IUndirectedVHPGraphNode> canUse);

        Vector3 GetCenter();

        bool IsLConnectTo(IUndirectedVHPGraphNode checkNode, List<IUndirectedVHPGraphNode> canUse);
    }
}
