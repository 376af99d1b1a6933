/*
 * Builds routes through a graph of nodes whose links run along straight lines, and answers
 * questions about its structure. Routes are assembled from straight runs and single-corner (L)
 * joins. When two nodes cannot be joined directly, cut points that L-connect to each end are used
 * as hops, and the routing recurses between them. Cut points are found lazily by removing each
 * node in turn and counting connected components. Finished routes are reordered from their start
 * node by UVPHGraphNodeListSorter. The directional overload shares a used-node list across its
 * recursion and records each result in a nested cache.
 */
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility.Extension;
using static WiringAlgo_2_0.Utility.Delegates;
using static WiringAlgo_2_0.Utility.Extension.ICollectionExtsion;

namespace WiringAlgo_2_0.Utility.UndirectedVHPGraph
{
    public class UndirectedVHPGraph
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, so edits made by the caller after
        /// construction change the graph this instance routes over.
        /// </summary>
        public readonly List<IUndirectedVHPGraphNode> Nodes;
        /// <summary>
        /// Filled on first read of CutPoints together with _cutPointLConnectMap; the two are always
        /// rebuilt as a pair.
        /// </summary>
        private List<IUndirectedVHPGraphNode> _cutPoints;
        /// <summary>
        /// Keyed by each cut point; the value lists the cut points that L-connect to it, tested
        /// only against the cut point set.
        /// </summary>
        private Dictionary<IUndirectedVHPGraphNode, List<IUndirectedVHPGraphNode>> _cutPointLConnectMap;
        public List<IUndirectedVHPGraphNode> CutPoints
        {
            get
            {
                // The test is for emptiness rather than for a missing list, so a graph with no cut
                // points runs the full removal search again on every read, including each
                // CutPoints.Count check in a loop.
                if (_cutPoints.IsEmptyOrNull())
                {
                    _cutPoints = GetCutPoint();
                    _cutPointLConnectMap = GetCutPointLConnectMap(_cutPoints);
                }

                return _cutPoints;
            }
        }
        /// <summary>
        /// Indexed by higher node, then lower node, then the direction key built in the directional
        /// GetPathFromTo; holds the first route returned for each combination, and later routes for
        /// the same key are not stored over it.
        /// </summary>
        private Dictionary<IUndirectedVHPGraphNode,
            Dictionary<IUndirectedVHPGraphNode, Dictionary<Vector3, List<IUndirectedVHPGraphNode>>>> argMap =
            new Dictionary<IUndirectedVHPGraphNode, Dictionary<IUndirectedVHPGraphNode, Dictionary<Vector3, List<IUndirectedVHPGraphNode>>>>();

        public UndirectedVHPGraph(List<IUndirectedVHPGraphNode> nodes)
        {
            // The list is not copied here; GetCutPoint makes its own copy before removing nodes so
            // that this list stays intact.
            Nodes = nodes;
        }

        /// <summary>
        /// 得到从某点到另一点的路径
        /// </summary>
        public List<IUndirectedVHPGraphNode> GetPathFromTo(IUndirectedVHPGraphNode fromNode, IUndirectedVHPGraphNode toNode)
        {
            List<IUndirectedVHPGraphNode> ret = new List<IUndirectedVHPGraphNode>();
            // A single-corner route exists, so no cut point hop is needed.
            if (fromNode.IsLConnectTo(toNode, Nodes))
            {
                ret = ConnectTwoLNode(fromNode, toNode);
            }
            else
            {
                // Gathers every cut point that L-connects to each end; these are the possible
                // one-hop intermediates.
                List<IUndirectedVHPGraphNode> toCP = new List<IUndirectedVHPGraphNode>();
                List<IUndirectedVHPGraphNode> fromCP = new List<IUndirectedVHPGraphNode>();
                for (int i = 0; i < CutPoints.Count; i++)
                {
                    if (CutPoints[i].IsLConnectTo(toNode, Nodes))
                    {
                        toCP.Add(CutPoints[i]);
                    }

                    if (CutPoints[i].IsLConnectTo(fromNode, Nodes))
                    {
                        fromCP.Add(CutPoints[i]);
                    }
                }

                // The ends can be cut points themselves and would then L-connect to themselves;
                // removing them keeps an end from being chosen as its own intermediate.
                toCP.Remove(toNode);
                toCP.Remove(fromNode);
                fromCP.Remove(toNode);
                fromCP.Remove(fromNode);

                // A cut point L-connected to both ends gives a two-corner route through that
                // single hop.
                if (toCP.IsListIntersectionExist(fromCP))
                {
                    List<IUndirectedVHPGraphNode> common = new List<IUndirectedVHPGraphNode>();
                    for (int i = 0; i < toCP.Count; i++)
                    {
                        for (int j = 0; j < fromCP.Count; j++)
                        {
                            if (toCP[i].Equals(fromCP[j]))
                            {
                                common.Add(toCP[i]);
                                break;
                            }
                        }
                    }

                    // From the shared cut points, takes the one with the smallest summed XZ
                    // distance to both ends, so the detour is kept short.
                    IUndirectedVHPGraphNode cp = FindCloseCutPoint(common, new List<IUndirectedVHPGraphNode>{toNode, fromNode});
                    ret.AppendNoDup(ConnectTwoLNode(toNode, cp));
                    ret.AppendNoDup(ConnectTwoLNode(fromNode, cp));
                }
                else
                {
                    // No shared hop exists: each end's nearest cut point toward the other end is
                    // chosen, and the gap between those two cut points is routed recursively.
                    IUndirectedVHPGraphNode toCpforCorrNode = toCP.FindClosestPoint(fromNode,
                        (a, b) => { return a.GetCenter().XZDistance(b.GetCenter()); });

                    IUndirectedVHPGraphNode fromCpForCorrNode = fromCP.FindClosestPoint(toNode,
                        (a, b) => { return a.GetCenter().XZDistance(b.GetCenter()); });

                    // The recursive call may itself recurse through further cut points until two
                    // nodes are L-connected or share a cut point.
                    ret.Append(GetPathFromTo(toCpforCorrNode, fromCpForCorrNode), false);
                    ret.AppendNoDup(ConnectTwoLNode(toNode, toCpforCorrNode));
                    ret.AppendNoDup(ConnectTwoLNode(fromNode, fromCpForCorrNode));
                }
            }

            ret.AddNoDup(fromNode);
            ret.AddNoDup(toNode);
            // The pieces are joined without regard to order, so the sorter rebuilds the sequence
            // starting at fromNode.
            return UVPHGraphNodeListSorter.UpdateSequenceOfNodes(ret, fromNode);
        }

        /// <summary>
        /// 得到一条路径，这条路径从一定的点出发向特定方向寻找直到到达一个节点
        /// </summary>
        public List<IUndirectedVHPGraphNode> GetPathFromTo(IUndirectedVHPGraphNode higher, Vector3 higherDir,
            IUndirectedVHPGraphNode lower, bool forceL = false,
            List<IUndirectedVHPGraphNode> usedNodes = null)
        {
            // Both ends must belong to Nodes; otherwise a FatalError is thrown before any routing
            // or caching.
            if (!Nodes.Contains(higher) || !Nodes.Contains(lower))
            {
                throw new FatalError(
                    "[UVHPG][PathFromTo] Cant find path from or to not in graph nodes" + higher + " " + lower);
            }

            // The converted direction is used only as the innermost argMap key; the routing below
            // uses the unconverted higherDir.
            Vector3 key = higherDir.ToAnxiVector3();
            // Only the outermost call creates this list. Recursive calls receive it with the
            // chosen cut points and earlier route parts added, so a hop is not picked twice.
            if (usedNodes == null)
            {
                usedNodes = new List<IUndirectedVHPGraphNode>();
                usedNodes.AddNoDup(higher);
                usedNodes.AddNoDup(lower);
            }
            List<IUndirectedVHPGraphNode> ret = new List<IUndirectedVHPGraphNode>();
            // With forceL false, the route tries to leave higher along higherDir; with forceL
            // true, any single-corner join is accepted.
            if (higher.IsLConnectTo(lower, Nodes))
            {
                if (!forceL)
                {
                    ret = ConnectTwoLNode(higher, higherDir, lower);
                }
                else
                {
                    ret = ConnectTwoLNode(higher, lower);
                }
            }
            else if (IsZConnect(higher, lower, Nodes))
            {
                // Z case: some node on one of lower's straight runs L-connects to higher, so the
                // route is a corner from higher to that node, then a join down to lower.
                List<IUndirectedVHPGraphNode> canUse = Nodes;
                // Of the run nodes that L-connect to higher, the one with the smallest XZ distance
                // to lower is taken as the meeting node.
                IUndirectedVHPGraphNode toEnd = lower.GetGraphNodesOnDirBySequence(canUse).ChangeIntoSingleList().FindBy(a => a.IsLConnectTo(higher, canUse))
                    .FindClosestPoint(lower, GetTwoNodeDistance);
                // This uses the undirected overload, so the second leg ignores higherDir and
                // usedNodes.
                List<IUndirectedVHPGraphNode> nextPath = GetPathFromTo(toEnd, lower);
                List<IUndirectedVHPGraphNode> first;
                if (!forceL)
                {
                    first = ConnectTwoLNode(higher, higherDir, toEnd);
                }
                else
                {
                    first = ConnectTwoLNode(higher, toEnd);
                }

                ret.AppendNoDup(first);
                ret.AppendNoDup(nextPath);
            }
            else
            {
                // Cut points that L-connect to each end, with the end itself removed, as in the
                // undirected overload.
                List<IUndirectedVHPGraphNode> higherNoeds = CutPoints.FindBy(a => a.IsLConnectTo(higher, Nodes));
                higherNoeds.Remove(higher);
                List<IUndirectedVHPGraphNode> lowerNoeds = CutPoints.FindBy(a => a.IsLConnectTo(lower, Nodes));
                lowerNoeds.Remove(lower);
                if (!usedNodes.IsEmptyOrNull())
                {
                    // Drops hops already used higher up the recursion, so the search cannot return
                    // to a cut point it has already passed through.
                    higherNoeds.RemoveList(usedNodes);
                    lowerNoeds.RemoveList(usedNodes);
                }
                // A cut point shared by both ends splits the route into two recursive legs through
                // that hop.
                if (higherNoeds.IsListIntersectionExist(lowerNoeds))
                {
                    List<IUndirectedVHPGraphNode> intersection = higherNoeds.GetListIntersection(lowerNoeds);
                    IUndirectedVHPGraphNode cp =
                        FindCloseCutPoint(intersection, new List<IUndirectedVHPGraphNode>{higher, lower});
                    // Marked as used before recursing so neither leg can pick it again as a
                    // further hop.
                    usedNodes.AddNoDup(cp);
                    List<IUndirectedVHPGraphNode> part1 = GetPathFromTo(higher, higherDir, cp, false, usedNodes);
                    Vector3 pre;
                    // The second leg must start in the direction the first leg ends. With part1
                    // centers ending at (2,0,1) then (2,0,5), pre is (0,0,4); a leg with fewer
                    // than two nodes gives no direction, so higherDir is kept.
                    if (part1.Count < 2)
                    {
                        pre = higherDir;
                    }
                    else
                    {
                        pre = part1.LastOne().GetCenter() - part1[part1.Count - 2].GetCenter();
                    }
                    // The first leg's nodes are also marked as used, so the second leg routes
                    // around them.
                    usedNodes.AppendNoDup(part1);
                    List<IUndirectedVHPGraphNode> part2 = GetPathFromTo(cp, pre, lower, false, usedNodes);
                    ret.AppendNoDup(part1);
                    ret.AppendNoDup(part2);
                }
                else if (higherNoeds.Count != 0 && lowerNoeds.Count != 0)
                {
                    // No shared hop: higher's cut point nearest to lower is taken, and the
                    // remaining distance is routed recursively from it.
                    IUndirectedVHPGraphNode cp =
                        higherNoeds.FindClosestPoint(lower, GetTwoNodeDistance);
                    usedNodes.AddNoDup(cp);
                    List<IUndirectedVHPGraphNode> part1 = GetPathFromTo(higher, higherDir, cp, false, usedNodes);

                    Vector3 pre;
                    if (part1.Count < 2)
                    {
                        pre = higherDir;
                    }
                    else
                    {
                        pre = part1.LastOne().GetCenter() - part1[part1.Count - 2].GetCenter();
                    }
                    usedNodes.AppendNoDup(part1);
                    List<IUndirectedVHPGraphNode> part2 = GetPathFromTo(cp, pre, lower, false, usedNodes);
                    ret.AppendNoDup(part1);
                    ret.AppendNoDup(part2);
                }
                else
                {
                    // Last resort when either end has no usable cut point: a shortest path over
                    // plain adjacency. This path is returned as is, without the end insertion, the
                    // reordering or the argMap entry below.
                    return DFSHelper.GetShortPathFromTo(Nodes.GetConnectMap((IUndirectedVHPGraphNode a, IUndirectedVHPGraphNode b) =>
                    {
                        return a.GetConnectedNodes(Nodes).Contains(b);
                    }), higher, lower, _GetListDis, GetTwoNodeDistance, true);
                }
            }

            // Legs built from joins may miss an end, so both are added before the sequence is
            // rebuilt from higher.
            ret.AddNoDup(higher);
            ret.AddNoDup(lower);
            ret = UVPHGraphNodeListSorter.UpdateSequenceOfNodes(ret, higher);
            // Only the first route for a given higher, lower and direction key is stored; a later
            // route for the same key leaves the entry unchanged.
            if (!argMap.ContainsKey(higher))
            {
                argMap.Add(higher, new Dictionary<IUndirectedVHPGraphNode, Dictionary<Vector3, List<IUndirectedVHPGraphNode>>>());
            }

            if (!argMap[higher].ContainsKey(lower))
            {
                argMap[higher].Add(lower, new Dictionary<Vector3, List<IUndirectedVHPGraphNode>>());
            }

            if (!argMap[higher][lower].ContainsKey(key))
            {
                argMap[higher][lower].Add(key, ret);
            }
            return ret;
        }

        /// <summary>
        /// True when at least one node on lower's straight runs L-connects to higher, meaning a
        /// two-corner route through that node exists.
        /// </summary>
        private bool IsZConnect(IUndirectedVHPGraphNode higher, IUndirectedVHPGraphNode lower, List<IUndirectedVHPGraphNode> canUse)
        {
            return lower.GetGraphNodesOnDirBySequence(canUse).ChangeIntoSingleList().FindBy(a => a.IsLConnectTo(higher, canUse)).Count > 0;
        }

        private IUndirectedVHPGraphNode FindCloseCutPoint(List<IUndirectedVHPGraphNode> source,
            List<IUndirectedVHPGraphNode> target)
        {
            // Returns null for an empty source or target; callers reach this only with a non-empty
            // intersection and two ends.
            if (source.IsEmptyOrNull() || target.IsEmptyOrNull())
            {
                return null;
            }

            IUndirectedVHPGraphNode smallest = source[0];
            float smallestSum = 0;
            for (int j = 0; j < target.Count; j++)
            {
                // Seeds the minimum with the first candidate. The loop below scores it again, but
                // the strict comparison leaves it in place.
                smallestSum += target[j].GetCenter().XZDistance(smallest.GetCenter());
            }

            for (int i = 0; i < source.Count; i++)
            {
                float sum = 0;
                for (int k = 0; k < target.Count; k++)
                {
                    sum += target[k].GetCenter().XZDistance(source[i].GetCenter());
                }

                // Strict less-than keeps the earliest candidate on ties. For candidates A at
                // (0,0,0) and B at (3,0,0) with targets at (4,0,0) and (6,0,0), A sums 10 and B
                // sums 4, so B is returned.
                if (sum < smallestSum)
                {
                    smallestSum = sum;
                    smallest = source[i];
                }
            }

            return smallest;
        }

        /// <summary>
        /// 连接两个L可连接的点
        /// </summary>
        private List<IUndirectedVHPGraphNode> ConnectTwoLNode(IUndirectedVHPGraphNode fromNode,
            IUndirectedVHPGraphNode toNode)
        {
            List<IUndirectedVHPGraphNode> retNodes = null;
            // Gives null, not an empty list, when no single-corner route exists; the directional
            // overload reaches this only after its own L check.
            if (!fromNode.IsLConnectTo(toNode, Nodes))
            {
                return retNodes;
            }

            // Each end's straight runs; a run of one end that shares a node with a run of the
            // other end forms a corner.
            List<List<IUndirectedVHPGraphNode>> fromPaths = fromNode.GetGraphNodesOnDirBySequence(Nodes);
            List<List<IUndirectedVHPGraphNode>> toPaths = toNode.GetGraphNodesOnDirBySequence(Nodes);
            for (int i = 0; i < fromPaths.Count; i++)
            {
                for (int j = 0; j < toPaths.Count; j++)
                {
                    // The first pair of runs that intersect is used; later pairs are not looked
                    // at.
                    if (fromPaths[i].IsListIntersectionExist(toPaths[j]))
                    {
                        retNodes = new List<IUndirectedVHPGraphNode>();
                        List<IUndirectedVHPGraphNode> thisFrom = fromPaths[i];
                        List<IUndirectedVHPGraphNode> thisTo = toPaths[j];

                        // Walks from's run up to and including the first node also on to's run,
                        // then to's run up to that same corner. For runs [a,b,c,d] and [x,c,y],
                        // the result is a,b,c,x, then the two ends.
                        for (int z = 0; z < thisFrom.Count; z++)
                        {
                            retNodes.AddNoDup(thisFrom[z]);
                            if (thisTo.Contains(thisFrom[z]))
                            {
                                break;
                            }
                        }

                        for (int z = 0; z < thisTo.Count; z++)
                        {
                            retNodes.AddNoDup(thisTo[z]);
                            if (thisFrom.Contains(thisTo[z]))
                            {
                                break;
                            }
                        }

                        // The ends are added at the back, so the list is unordered; callers
                        // rebuild the sequence with the sorter.
                        retNodes.AddNoDup(fromNode);
                        retNodes.AddNoDup(toNode);
                        return retNodes;
                    }
                }
            }

            // Reached only when L-connectivity held but no run pair intersects; retNodes is still
            // null here, so a FatalError is thrown.
            if (retNodes.IsEmptyOrNull())
            {
                throw new FatalError("[UVHPG][LPath] Cant L-connect this nodes: " + fromNode.ToString() + " - " +
                                     toNode.ToString());
            }

            return retNodes;
        }

        /// <summary>
        /// Tries progressively weaker routes, each returning as soon as it yields nodes: a straight
        /// run from higher along higherDir, a straight run from lower that reaches higher, a corner
        /// between the higherDir run and a lower run, a corner from a node on the higherDir run,
        /// and finally any single-corner join.
        /// </summary>
        private List<IUndirectedVHPGraphNode> ConnectTwoLNode(IUndirectedVHPGraphNode higherNode, Vector3 higherDir,
            IUndirectedVHPGraphNode lowerNode)
        {
            List<IUndirectedVHPGraphNode> canUse = Nodes;
            List<IUndirectedVHPGraphNode> retNodes = new List<IUndirectedVHPGraphNode>();
            // The nodes lying from higher in the given direction, used both for the straight case
            // and as the first arm of corner routes.
            List<IUndirectedVHPGraphNode> onHigherDir = higherNode.GetGraphNodesOnDir(higherDir, canUse);
            // Lower lies straight ahead, so the route is the prefix of the run up to and including
            // lower.
            if (onHigherDir.Contains(lowerNode))
            {
                for (int i = 0; i < onHigherDir.Count; i++)
                {
                    retNodes.Add(onHigherDir[i]);
                    if (retNodes.Contains(lowerNode))
                    {
                        break;
                    }
                }
            }

            if (!retNodes.IsEmptyOrNull())
            {
                return retNodes;
            }

            List<List<IUndirectedVHPGraphNode>> lowerNodeDirList = lowerNode.GetGraphNodesOnDirBySequence(canUse);

            // Each of lower's runs that contains higher contributes its prefix up to higher,
            // reaching higher without a corner.
            for (int i = 0; i < lowerNodeDirList.Count; i++)
            {
                if (lowerNodeDirList[i].Contains(higherNode))
                {
                    for (int j = 0; j < lowerNodeDirList[i].Count; j++)
                    {
                        retNodes.Add(lowerNodeDirList[i][j]);
                        if (retNodes.Contains(higherNode))
                        {
                            break;
                        }
                    }
                }
            }

            if (!retNodes.IsEmptyOrNull())
            {
                return retNodes;
            }

            //lower traverse
            for (int i = 0; i < lowerNodeDirList.Count; i++)
            {
                // The first lower run that meets the higherDir run forms the corner; the higher
                // arm is walked first, then the lower arm, each stopping at the shared node.
                if (lowerNodeDirList[i].IsListIntersectionExist(onHigherDir))
                {
                    retNodes = new List<IUndirectedVHPGraphNode>();
                    List<IUndirectedVHPGraphNode> thisFrom = lowerNodeDirList[i];
                    List<IUndirectedVHPGraphNode> thisTo = onHigherDir;

                    for (int z = 0; z < thisTo.Count; z++)
                    {
                        retNodes.AddNoDup(thisTo[z]);
                        if (thisFrom.Contains(thisTo[z]))
                        {
                            break;
                        }
                    }

                    for (int z = 0; z < thisFrom.Count; z++)
                    {
                        retNodes.AddNoDup(thisFrom[z]);
                        if (thisTo.Contains(thisFrom[z]))
                        {
                            break;
                        }
                    }

                    retNodes.AddNoDup(higherNode);
                    retNodes.AddNoDup(lowerNode);
                    break;
                }
            }

            if (retNodes.IsEmptyOrNull())
            {
                // Candidates are tried from the nearest to lower outwards. Those that fail are
                // removed from a copy, so onHigherDir keeps the whole straight run for the nodes
                // added before cp.
                List<IUndirectedVHPGraphNode> candidates = onHigherDir.DeepClone();
                while (!candidates.IsEmptyOrNull())
                {
                    IUndirectedVHPGraphNode cp = candidates.FindClosestPoint(lowerNode,
                        (a, b) => { return a.GetCenter().XZDistance(b.GetCenter()); });
                    if (cp.IsLConnectTo(lowerNode, canUse))
                    {
                        retNodes = ConnectTwoLNode(cp, lowerNode);
                        for (int i = 0; i < onHigherDir.Count; i++)
                        {
                            if (onHigherDir[i] == cp)
                            {
                                break;
                            }
                            else
                            {
                                retNodes.AddNoDup(onHigherDir[i]);
                            }
                        }

                        break;
                    }
                    else
                    {
                        candidates.Remove(cp);
                    }
                }
            }

            // No route leaves along higherDir, so the direction is dropped and a plain
            // single-corner join is used.
            if (retNodes.IsEmptyOrNull())
            {
                retNodes = ConnectTwoLNode(higherNode, lowerNode);
            }

            return retNodes;
        }

        /// <summary>
        /// 是否存在回路
        /// </summary>
        public bool HaveLoop()
        {
            // Works on a copy so that pruning does not touch Nodes.
            List<IUndirectedVHPGraphNode> copy = new List<IUndirectedVHPGraphNode>(Nodes.ToArray());
            Dictionary<IUndirectedVHPGraphNode, int> ConnectNumber = GetTrueConnectMap(copy);
            IUndirectedVHPGraphNode needRemove;
            // Removes one node with at most one neighbour in the remaining set, then recounts,
            // until no such node is left. The order of removal does not change which nodes
            // survive.
            do
            {
                needRemove = null;
                foreach (var kv in ConnectNumber)
                {
                    if (kv.Value <= 1)
                    {
                        needRemove = kv.Key;
                        break;
                    }
                }

                if (needRemove == null)
                {
                    break;
                }

                copy.Remove(needRemove);
                ConnectNumber = GetTrueConnectMap(copy);
            } while (needRemove != null);

            // Survivors each have at least two neighbours among themselves. A triangle keeps all 3
            // nodes and returns true; a chain A-B-C is pruned to nothing and returns false.
            return copy.Count > 2;
        }

        /// <summary>
        /// Counts, for each node, the neighbours inside the given subset, so nodes already pruned
        /// away are not counted.
        /// </summary>
        private Dictionary<IUndirectedVHPGraphNode, int> GetTrueConnectMap(List<IUndirectedVHPGraphNode> nodes)
        {
            Dictionary<IUndirectedVHPGraphNode, int> ret = new Dictionary<IUndirectedVHPGraphNode, int>();
            for (int i = 0; i < nodes.Count; i++)
            {
                List<IUndirectedVHPGraphNode> connected = nodes[i].GetConnectedNodes(nodes)
                    .GetListIntersection(nodes);
                // A node listed among its own connections would otherwise raise its count.
                connected.Remove(nodes[i]);
                // Dictionary.Add throws when a node appears twice in the list.
                ret.Add(nodes[i], connected.Count);
            }

            return ret;
        }

        /// <summary>
        /// 返回无向图的所有联通分量
        /// </summary>
        public List<List<IUndirectedVHPGraphNode>> GetUnicomComponents()
        {
            List<List<IUndirectedVHPGraphNode>> ret = new List<List<IUndirectedVHPGraphNode>>();
            if (Nodes.IsEmptyOrNull())
            {
                return ret;
            }

            // The first pass puts each node into the first component that holds a node connected
            // to it, or starts a new one. Components that meet only through a later node stay
            // split here.
            ret.Add(new List<IUndirectedVHPGraphNode>{Nodes[0]});
            for (int i = 1; i < Nodes.Count; i++)
            {
                bool added = false;
                //in all component
                for (int j = 0; j < ret.Count; j++)
                {
                    List<IUndirectedVHPGraphNode> thisComponent = ret[j];
                    for (int k = 0; k < thisComponent.Count; k++)
                    {
                        if (thisComponent[k].GetConnectedNodes(Nodes).Contains(Nodes[i]))
                        {
                            thisComponent.Add(Nodes[i]);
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
                    ret.Add(new List<IUndirectedVHPGraphNode>{Nodes[i]});
                }
            }

            //Eliminate duplication
            int maxTime = ret.Count;
            // Merges any two lists that have a connection between them. For the order A, C, B with
            // links A-B and B-C, the first pass gives {A,B} and {C}, and this pass joins them. The
            // outer loop repeats the scan at most as many times as there were lists at the start.
            while (maxTime-- > 0)
            {
                for (int i = 0; i < ret.Count; i++)
                {
                    for (int j = 0; j < ret.Count; j++)
                    {
                        if (i != j)
                        {
                            if (NeedMerge(ret[i], ret[j], Nodes))
                            {
                                ret[i].AppendNoDup(ret[j]);
                                ret.RemoveAt(j);
                                // Removing an entry before i shifts ret[i] down by one, so i
                                // follows it.
                                if (i > j)
                                {
                                    i--;
                                }

                                // The list that moved into slot j is checked on the next step
                                // instead of being skipped.
                                j--;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// True as soon as any node of a lists any node of b among its connections within allNodes.
        /// </summary>
        private static bool NeedMerge(List<IUndirectedVHPGraphNode> a, List<IUndirectedVHPGraphNode> b, List<IUndirectedVHPGraphNode> allNodes)
        {
            for (int i = 0; i < a.Count; i++)
            {
                for (int j = 0; j < b.Count; j++)
                {
                    if (a[i].GetConnectedNodes(allNodes).Contains(b[j]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 得到全局图的割点
        /// </summary>
        private List<IUndirectedVHPGraphNode> GetCutPoint()
        {
            // A node is a cut point when removing it raises the number of connected components,
            // so the count for the whole graph is taken first as the baseline.
            int global = GetUnicomComponents().Count;
            List<IUndirectedVHPGraphNode> ret = new List<IUndirectedVHPGraphNode>();
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Each test builds a fresh graph on a copy of the list, so removing the node
                // leaves Nodes unchanged. For the chain A-B-C, removing B leaves {A} and {C}, two
                // components against one, so only B is reported.
                UndirectedVHPGraph newOne = new UndirectedVHPGraph(new List<IUndirectedVHPGraphNode>(Nodes.ToArray()));
                newOne.Nodes.Remove(Nodes[i]);
                if (newOne.GetUnicomComponents().Count > global)
                {
                    ret.Add(Nodes[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// 得到所有割点与其他节点的L连接字典
        /// </summary>
        private Dictionary<IUndirectedVHPGraphNode, List<IUndirectedVHPGraphNode>> GetCutPointLConnectMap(
            List<IUndirectedVHPGraphNode> allNodes)
        {
            // Called with the cut point list itself, so both the keys and the values are cut
            // points.
            Dictionary<IUndirectedVHPGraphNode, List<IUndirectedVHPGraphNode>> ret =
                new Dictionary<IUndirectedVHPGraphNode, List<IUndirectedVHPGraphNode>>();
            foreach (var thisNode in allNodes)
            {
                ret.Add(thisNode, allNodes.FindBy(a => a.IsLConnectTo(thisNode, allNodes)));
            }

            return ret;
        }

        /// <summary>
        /// Requires an L or straight link between a and b, and returns an empty list without one.
        /// </summary>
        public List<IUndirectedVHPGraphNode> GetAllConnectFromAToBByLorI(IUndirectedVHPGraphNode a,
            IUndirectedVHPGraphNode b)
        {
            if (!a.IsLConnectTo(b, Nodes) && !IsTwoNodeIConnect(a, b))
            {
                return new List<IUndirectedVHPGraphNode>();
            }

            List<IUndirectedVHPGraphNode> retNodes = new List<IUndirectedVHPGraphNode>();
            List<List<IUndirectedVHPGraphNode>> aPaths = a.GetGraphNodesOnDirBySequence(Nodes);
            List<List<IUndirectedVHPGraphNode>> bPaths = b.GetGraphNodesOnDirBySequence(Nodes);
            for (int i = 0; i < aPaths.Count; i++)
            {
                for (int j = 0; j < bPaths.Count; j++)
                {
                    // Unlike ConnectTwoLNode, the scan does not stop at the first match: each
                    // intersecting pair replaces retNodes, so the route comes from the last pair
                    // in loop order. With no intersecting pair the result stays empty.
                    if (aPaths[i].IsListIntersectionExist(bPaths[j]))
                    {
                        retNodes = new List<IUndirectedVHPGraphNode>();
                        List<IUndirectedVHPGraphNode> thisFrom = aPaths[i];
                        List<IUndirectedVHPGraphNode> thisTo = bPaths[j];

                        for (int z = 0; z < thisFrom.Count; z++)
                        {
                            retNodes.AddNoDup(thisFrom[z]);
                            if (thisTo.Contains(thisFrom[z]))
                            {
                                break;
                            }
                        }

                        for (int z = 0; z < thisTo.Count; z++)
                        {
                            retNodes.AddNoDup(thisTo[z]);
                            if (thisFrom.Contains(thisTo[z]))
                            {
                                break;
                            }
                        }

                        retNodes.AddNoDup(a);
                        retNodes.AddNoDup(b);
                    }
                }
            }

            return retNodes;
        }

        /// <summary>
        /// 相互I方向连接
        /// </summary>
        public bool IsTwoNodeIConnect(IUndirectedVHPGraphNode a, IUndirectedVHPGraphNode b)
        {
            // True when either node lies on one of the other's straight runs; both sides are
            // checked.
            List<List<IUndirectedVHPGraphNode>> aPaths = a.GetGraphNodesOnDirBySequence(Nodes);
            List<List<IUndirectedVHPGraphNode>> bPaths = b.GetGraphNodesOnDirBySequence(Nodes);
            for (int i = 0; i < aPaths.Count; i++)
            {
                if (aPaths[i].Contains(b))
                {
                    return true;
                }
            }

            for (int i = 0; i < bPaths.Count; i++)
            {
                if (bPaths[i].Contains(a))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 是否为一个叶子节点
        /// </summary>
        public bool IsLeaf(IUndirectedVHPGraphNode node)
        {
            // A leaf has exactly one connected node counted within Nodes.
            return node.GetConnectedNodes(Nodes).GetListIntersection(Nodes).Count == 1;
        }

        /// <summary>
        /// 得到图内的叶子节点
        /// </summary>
        public List<IUndirectedVHPGraphNode> GetLeaf()
        {
            return Nodes.FindBy((a) => IsLeaf(a));
        }

        /// <summary>
        /// Distance between node centers measured with XZDistance; used to rank candidates and as
        /// the edge weight in the shortest path fallback.
        /// </summary>
        private float GetTwoNodeDistance(IUndirectedVHPGraphNode a, IUndirectedVHPGraphNode b)
        {
            return a.GetCenter().XZDistance(b.GetCenter());
        }

        /// <summary>
        /// Total length of a node sequence as the sum of distances between consecutive centers; a
        /// list of zero or one node gives 0, and segment lengths of 5 and 6 give 11.
        /// </summary>
        private float _GetListDis(List<IUndirectedVHPGraphNode> toGet)
        {
            float ret = 0;
            for (int i = 0; i < toGet.Count - 1; i++)
            {
                ret += toGet[i].GetCenter().XZDistance(toGet[i + 1].GetCenter());
            }

            return ret;
        }
    }
}
