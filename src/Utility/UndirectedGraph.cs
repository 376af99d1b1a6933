/*
 * Holds a list of nodes whose links live on each node's Connected list, and answers questions
 * about the subgraph those nodes form: connected components, whether a cycle remains, and per-node
 * link counts. Links to nodes outside the working list are ignored. AfterBurn and HaveLoop work on
 * a copy and recompute counts after every removal. AfterBurn then replaces Nodes with the trimmed
 * copy. Wall cleanup runs first in CleanNodes and GetUnionComponents, which treat the nodes as
 * WallNode instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
namespace WiringAlgo_2_0.Utility
{
    public class UndirectedGraph
    {
        /// <summary>
        /// Apart from the constructor, only AfterBurn reassigns this list.
        /// </summary>
        public List<IUndirectedGraphNode> Nodes;
        public UndirectedGraph(List<IUndirectedGraphNode> nodes)
        {
            Nodes = nodes;
        }
        public void CleanNodes()
        {
            if (Nodes.IsEmptyOrNull())
            {
                return;
            }
            // Only the first node's type is checked, but CleanWallNode casts every node, so the
            // list is expected to hold WallNode instances throughout.
            if (Nodes[0] is WallNode)
            {

                CleanWallNode();
            }
        }
        /// <summary>
        /// Throw out not exist nodes
        /// </summary>
        private void CleanWallNode()
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                ((WallNode)Nodes[i]).CleanConnected(this.Nodes);
            }
        }
        /// <summary>
        /// Splits the nodes into connected components. O(n^3).
        /// </summary>
        /// <returns></returns>
        public List<List<IUndirectedGraphNode>> GetUnionComponents()
        {
            CleanWallNode();
            List<List<IUndirectedGraphNode>> res = new List<List<IUndirectedGraphNode>>();
            if (Nodes.IsEmptyOrNull())
            {
                return res;
            }
            // 分离The Union Part
            res.Add(new List<IUndirectedGraphNode>() { Nodes[0] });
            // First pass: each node joins the first component that already holds a node listing it
            // in Connected, or else starts a new one. The result depends on list order, so one
            // real component can end up split, and the merge pass below joins the pieces.
            for (int i = 1; i < Nodes.Count; i++)
            {
                bool added = false;
                for (int j = 0; j < res.Count; j++)
                {
                    List<IUndirectedGraphNode> comp = res[j];
                    for (int k = 0; k < comp.Count; k++)
                    {
                        if (comp[k].Connected.Contains(Nodes[i]))
                        {
                            comp.Add(Nodes[i]);
                            added = true;
                            break;
                          
                        }
                    }
                    if (added)
                    {
                        break;
                    }
                }
                if (!added)
                {
                    res.Add(new List<IUndirectedGraphNode>() { Nodes[i] });
                }
            }
            // 合并集合
            int count = res.Count;
            // Merge pass, repeated as many times as there were components after the first pass. A
            // pair merges when any node of res[i] lists any node of res[j], and both orders of i
            // and j are tried. Example: order A, B, C with links A–C and C–B gives {A, C} and {B},
            // then C listing B merges them into {A, C, B}.
            while(count-- > 0)
            {
                for (int i = 0; i < res.Count; i++)
                {
                    for (int j = 0; j < res.Count; j++)
                    {
                        if (i == j)
                        {
                            continue;
                        }
                        if (NeedMerge(res[i], res[j]))
                        {
                            res[i].AppendNoDup(res[j]);
                            // After RemoveAt(j) the next component moves into slot j, so j is
                            // decremented to revisit that slot, and i shifts down when the removed
                            // component sat before it.
                            res.RemoveAt(j);
                            if (i >= j)
                            {
                                i--;
                            }
                            j--;
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Check whether tow node list need be merged
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        static bool NeedMerge(List<IUndirectedGraphNode> a, List<IUndirectedGraphNode> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                for (int j = 0; j < b.Count; j++)
                {
                    if (a[i].Connected.Contains(b[j]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// While more than two nodes have exactly one link inside the copy, the leaf chain with the
        /// smallest GetDistance is dropped and the counts are recomputed. The chain's last element,
        /// the junction it reached, is kept. Example: a junction with legs of length 1, 2 and 5 has
        /// three leaves, so the length-1 leaf goes, two leaves remain and the loop stops.
        /// </summary>
        public List<IUndirectedGraphNode> AfterBurn()
        {
            List<IUndirectedGraphNode> copyNodes = new List<IUndirectedGraphNode>(Nodes.ToArray());
            var connectCounterMap = GetTrueConnectCountMap(copyNodes);
            var leafNodes = copyNodes.FindBy(a => connectCounterMap[a] == 1);
            while (leafNodes.Count > 2)
            {
                var deleteChain = leafNodes.GetValueFrom(a => GetLeafChainForNode(connectCounterMap, a)).OrderBy(GetDistance).ToList()[0];
                deleteChain.RemoveAt(deleteChain.Count - 1);
                copyNodes.RemoveList(deleteChain);
                connectCounterMap = GetTrueConnectCountMap(copyNodes);
                leafNodes = copyNodes.FindBy(a => connectCounterMap[a] == 1);
            }

            Nodes = copyNodes;
            return copyNodes;
        }
        /// <summary>
        /// Sums GetConnectDistance over consecutive pairs, so a single-node chain costs 0.
        /// </summary>
        float GetDistance(List<IUndirectedGraphNode> toCalc)
        {
            var dis = 0f;
            for (int i = 0; i < toCalc.Count - 1; i++)
            {
                dis += toCalc[i].GetConnectDistance(toCalc[i + 1]);
            }
            return dis;
        }
        /// <summary>
        /// Steps from leafNode to the first map key linked from the chain's last node that has
        /// fewer than 3 links and is not yet in the chain. When no such key is left, at most one
        /// neighbour with 3 or more links is appended. A path with no junction is walked to its
        /// other end.
        /// </summary>
        public List<IUndirectedGraphNode> GetLeafChainForNode(Dictionary<IUndirectedGraphNode, int> conncetCountMap, IUndirectedGraphNode leafNode)
        {
            List<IUndirectedGraphNode> res = new List<IUndirectedGraphNode>() { leafNode };
            List<IUndirectedGraphNode> nextCandidate = conncetCountMap.Keys.FindBy(a => res.LastOne().Connected.Contains(a) && conncetCountMap[a] < 3 && !res.Contains(a));
            while (nextCandidate.Count != 0)
            {
                res.Add(nextCandidate[0]);
                nextCandidate = conncetCountMap.Keys.FindBy(a => res.LastOne().Connected.Contains(a) && conncetCountMap[a] < 3 && !res.Contains(a));
            }
            nextCandidate = conncetCountMap.Keys.FindBy(a => res.LastOne().Connected.Contains(a) && conncetCountMap[a] >= 3 && !res.Contains(a));
            if (nextCandidate.Count != 0)
            {
                res.Add(nextCandidate[0]);
            }
            return res;
        }
        /// <summary>
        /// Find if there have loop.
        /// FAST
        /// </summary>
        /// <returns></returns>
        public bool HaveLoop()
        {
            // Removes any node with at most one link inside the copy, recomputing counts after
            // each removal, until no such node is left. Nodes on a cycle keep two links each, and
            // a cycle needs three nodes. Example: triangle A, B, C with a tail D on A loses D, and
            // 3 nodes remain, so the result is true.
            List<IUndirectedGraphNode> copyNodes = new List<IUndirectedGraphNode>(Nodes.ToArray());
            Dictionary<IUndirectedGraphNode, int> conncetCountMap = GetTrueConnectMap(copyNodes);
            IUndirectedGraphNode stayAloneNode;
            do
            {
                stayAloneNode = null;
                foreach (var item in conncetCountMap)
                {
                    if (item.Value <= 1)
                    {
                        stayAloneNode = item.Key;
                        break;
                    }
                }
                if (stayAloneNode == null)
                {
                    break;
                }
                copyNodes.Remove(stayAloneNode);
                conncetCountMap = GetTrueConnectMap(copyNodes);
            }
            while (stayAloneNode != null);
            return copyNodes.Count > 2;
        }
        /// <summary>
        /// Get real count of connection node NOT the obj itself.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public static Dictionary<IUndirectedGraphNode, int> GetTrueConnectMap(List<IUndirectedGraphNode> nodes)
        {

            // Each value is the Count of GetListIntersection of the node's Connected list with
            // nodes. A node that occurs twice in nodes makes Dictionary.Add throw.
            Dictionary<IUndirectedGraphNode, int> res = new Dictionary<IUndirectedGraphNode, int>();
            for (int i = 0; i < nodes.Count; i++)
            {
                res.Add(nodes[i], nodes[i].Connected.GetListIntersection(nodes).Count);
            }
            return res;
        }
        /// <summary>
        /// Get real count of connection node NOT the obj itself.
        /// </summary>
        /// <param name="allNodes"></param>
        /// <returns></returns>
        public Dictionary<IUndirectedGraphNode, int> GetTrueConnectCountMap(List<IUndirectedGraphNode> allNodes)
        {
            // Same computation as the static GetTrueConnectMap. AfterBurn uses this one.
            Dictionary<IUndirectedGraphNode, int> res = new Dictionary<IUndirectedGraphNode, int>();
            for (int i = 0; i < allNodes.Count; i++)
            {
                res.Add(allNodes[i], allNodes[i].Connected.GetListIntersection(allNodes).Count);
            }
            return res;
        }
        /// <summary>
        /// Returns 0 when the node is outside Nodes or has no links; otherwise the number of its
        /// links to nodes in Nodes.
        /// </summary>
        public int GetTrueConnectCountMap(IUndirectedGraphNode node)
        {
            if (!Nodes.Contains(node) || node.Connected.IsEmptyOrNull())
            {
                return 0;
            }
            int res = 0;
            // Each Connected entry counts on its own, so a neighbour listed twice adds 2.
            for (int i = 0; i < node.Connected.Count; i++)
            {
                if (Nodes.Contains(node.Connected[i]))
                {
                    res += 1;
                }
            }
            return res;
        }

        public static int GetTrueConnectCountMap(List<IUndirectedGraphNode> nodes, IUndirectedGraphNode node)
        {
            // Gathers both endpoints of every ConnectedEdge, each once, and keeps those that are
            // in nodes. Only Connected entries among them are counted.
            List<IUndirectedGraphNode> conncted = new List<IUndirectedGraphNode>();
            for (int i = 0; i < node.ConnectedEdge.Count; i++)
            {
                conncted.AddNoDup(node.ConnectedEdge[i].NodeAtEnd);
                conncted.AddNoDup(node.ConnectedEdge[i].NodeAtStart);
            }
            conncted = conncted.GetListIntersection(nodes);
            if (!nodes.Contains(node))
            {
                return 0;
            }
            int res = 0;
            for (int i = 0; i < node.Connected.Count; i++)
            {
                if (conncted.Contains(node.Connected[i]))
                {
                    res += 1;
                }
            }
            return res;
        }
    }
}
