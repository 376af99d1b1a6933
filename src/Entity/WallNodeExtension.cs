/*
 * Copies wall nodes one by one into a new list typed as graph nodes, so they can be passed where
 * IUndirectedGraphNode lists are expected; the input list stays unchanged.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using static WiringAlgo_2_0.Entity.WallPowerExpressionMaker;

namespace WiringAlgo_2_0.Entity
{
    public static class WallNodeExtension
    {
        public static List<IUndirectedGraphNode> ConvertToIUGN(this List<WallNode> nodes)
        {
            List<IUndirectedGraphNode> IUGN_nodes = new List<IUndirectedGraphNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                IUGN_nodes.Add(nodes[i]);
            }

            return IUGN_nodes;
        }
    }
}
