using System.Collections.Generic;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Utility.UndirectedVHPGraph
{
    public static class UVPHGraphNodeListSorter
    {
        /// <summary>
        /// 将路径节点按相连顺序从 head 排起：each next node is a neighbour, among the nodes not yet
        /// placed, of the latest placed node that still has one. Nodes joined to none of them go last.
        /// </summary>
        public static List<IUndirectedVHPGraphNode> UpdateSequenceOfNodes(List<IUndirectedVHPGraphNode> nodes, IUndirectedVHPGraphNode head)
        {
            List<IUndirectedVHPGraphNode> sorted = new List<IUndirectedVHPGraphNode> { head };
            List<IUndirectedVHPGraphNode> remain = nodes.DeepClone();
            remain.Remove(head);
            for (int i = 0; i >= 0 && remain.Count > 0; )
            {
                List<IUndirectedVHPGraphNode> next = sorted[i].GetConnectedNodes(remain);
                if (next.IsEmptyOrNull())
                {
                    i--;
                    continue;
                }
                sorted.Add(next[0]);
                remain.Remove(next[0]);
                i = sorted.Count - 1;
            }
            sorted.AppendNoDup(remain);
            return sorted;
        }
    }
}
