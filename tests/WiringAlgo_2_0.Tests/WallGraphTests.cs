/*
 * Builds wall graphs from the prepared example house. The checks cover shortest wall chains from
 * WallPathGenerater, shared nodes and link counts in UndirectedGraph, loop and component finding,
 * AfterBurn pruning, and sorting walls into a sequence. Graph turns the chosen walls into
 * WallNodes, converts them and wraps them in an UndirectedGraph, and NodeAt then picks a node by
 * its first point. The house has six corners: W1 runs (0,0) to (4,0), W2 to (7,0), W3 up x=7, W4
 * and W5 back along z=4 past (4,4), W6 down the west side to the origin, and W7 is the partition
 * from (4,0) to (4,4).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.AlgoMain.GeneralAlgo;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J10: the wall graph of the example house and the shortest chains of walls through it.
    /// </summary>
    public class WallGraphTests
    {
        /// <summary>
        /// A chain's total cost is the summed logic length of its walls.
        /// </summary>
        static readonly Delegates.GetLength<WallSegment> TotalLength = walls => walls.GetLogicLength();
        /// <summary>
        /// A step between two walls costs half their summed logic lengths.
        /// </summary>
        static readonly Delegates.GetDistanceBetween<WallSegment, WallSegment> HalfLengths = (a, b) => (a.LogicLength + b.LogicLength) / 2;

        static List<WallSegment> Walls(DataContainer house, params string[] ids)
        {
            return ids.Select(house.GetWallById).ToList();
        }

        static UndirectedGraph Graph(DataContainer house, params string[] ids)
        {
            return new UndirectedGraph(WallGraphGenerater.GenerateWallNodes(Walls(house, ids)).ConvertToIUGN());
        }

        static IUndirectedGraphNode NodeAt(UndirectedGraph graph, float x, float z)
        {
            // Exact match on the node's first point; Single throws if none or several nodes sit
            // there.
            return graph.Nodes.Single(n => ((WallNode)n).PresentPoints[0].Equals(new Vector3(x, 0f, z)));
        }

        [Fact]
        public void ShortestChainOfWallsComesBack()
        {
            var house = TestSetup.PreparedHouse();
            var walls = house.AllSegments;

            var eastToWest = WallPathGenerater.GenerateWallPathBetween(house.GetWallById("W3"), house.GetWallById("W6"), walls, TotalLength, HalfLengths);
            // Around the south (W2 3, W1 4) and the north (W4 3, W5 4) are the same length, so
            // either chain is accepted.
            Assert.Contains(string.Join(",", eastToWest.GetIds()), new[] { "W3,W2,W1,W6", "W3,W4,W5,W6" });
            var acrossThePartition = WallPathGenerater.GenerateWallPathBetween(house.GetWallById("W1"), house.GetWallById("W4"), walls, TotalLength, HalfLengths);
            // Crossing by the partition is shorter than going round by W2 and W3.
            Assert.Equal(new[] { "W1", "W7", "W4" }, acrossThePartition.GetIds());
            // W5 is the wall of the system closest to W3's ends.
            var toSystem = WallPathGenerater.ConnectWallToSystem(house.GetWallById("W3"), Walls(house, "W6", "W5"), walls, TotalLength, HalfLengths);
            // The chain starts with the given wall and ends on the system wall it reaches.
            Assert.Equal(new[] { "W3", "W4", "W5" }, toSystem.GetIds());
        }

        [Fact]
        public void WallsMeetingAtAPointShareOneNodeAndKnowIt()
        {
            var house = TestSetup.PreparedHouse();
            var graph = Graph(house, "W1", "W2", "W3", "W4", "W5", "W6", "W7");

            // Seven walls but six nodes, because walls that meet at a point share one node.
            Assert.Equal(6, graph.Nodes.Count);
            var southJoint = NodeAt(graph, 4f, 0f);
            Assert.Equal(new[] { "W1", "W2", "W7" }, southJoint.ConnectedEdge.Cast<WallSegment>().ToList().GetIds());
            Assert.Same(southJoint, house.GetWallById("W1").NodeAtEnd);
            Assert.Same(southJoint, house.GetWallById("W7").NodeAtStart);
            Assert.Same(NodeAt(graph, 4f, 4f), house.GetWallById("W7").NodeAtEnd);
            // All three walls at the south joint are counted as links.
            Assert.Equal(3, UndirectedGraph.GetTrueConnectCountMap(graph.Nodes, southJoint));
        }

        [Fact]
        public void LinksCountOnlyNodesInTheGraph()
        {
            var house = TestSetup.PreparedHouse();
            var graph = Graph(house, "W1", "W2", "W3", "W4", "W5", "W6", "W7");
            // Removing the node at (0,4) leaves the south-west corner with one link inside the
            // graph.
            graph.Nodes.Remove(NodeAt(graph, 0f, 4f));
            var southWestCorner = NodeAt(graph, 0f, 0f);

            Assert.Equal(1, graph.GetTrueConnectCountMap(southWestCorner));
            // Connected still holds the removed node until CleanNodes drops it.
            Assert.Equal(2, southWestCorner.Connected.Count);
            graph.CleanNodes();
            Assert.Single(southWestCorner.Connected);
        }

        [Fact]
        public void LoopIsFoundOnlyWhereWallsCloseARing()
        {
            var house = TestSetup.PreparedHouse();

            Assert.True(Graph(house, "W1", "W2", "W3", "W4", "W5", "W6", "W7").HaveLoop());
            // Without W4, W5 and W6 the walls form a tree, so no ring is found.
            Assert.False(Graph(house, "W1", "W2", "W7", "W3").HaveLoop());
        }

        [Fact]
        public void SeparatePartsBecomeComponentsAndSplitGroupsMerge()
        {
            var house = TestSetup.PreparedHouse();

            var parts = Graph(house, "W1", "W6", "W3", "W4").GetUnionComponents();
            // W1 with W6 and W3 with W4 each join three corners and never touch each other, giving
            // two parts of three nodes.
            Assert.Equal(2, parts.Count);
            Assert.All(parts, part => Assert.Equal(3, part.Count));
            // Listed out of order, the first pass starts a group at the far end of the chain.
            var chain = Graph(house, "W1", "W2", "W3");
            // (7,4) is the far end of the chain, so the first pass begins separate groups that
            // must merge into one.
            chain.Nodes = new List<IUndirectedGraphNode> { NodeAt(chain, 0f, 0f), NodeAt(chain, 7f, 4f), NodeAt(chain, 7f, 0f), NodeAt(chain, 4f, 0f) };
            Assert.Single(chain.GetUnionComponents());
        }

        [Fact]
        public void AfterBurnCutsTheCheapestDeadEndAndKeepsAChain()
        {
            var house = TestSetup.PreparedHouse();
            house.GetWallById("W1").CurrentPower = 5f;
            house.GetWallById("W7").CurrentPower = 1f;
            house.GetWallById("W2").CurrentPower = 2f;
            house.GetWallById("W3").CurrentPower = 2f;

            var tree = Graph(house, "W1", "W2", "W7", "W3");
            var partitionEnd = NodeAt(tree, 4f, 4f);
            // The dead ends are (0,0) by W1 at power 5, (7,4) by W3 at 2 and (4,4) by W7 at 1;
            // only the cheapest, the partition's end, is cut, which keeps four nodes.
            var kept = tree.AfterBurn();
            Assert.Equal(4, kept.Count);
            Assert.DoesNotContain(partitionEnd, kept);
            // A plain chain of three walls already has no branch, so all four nodes stay.
            Assert.Equal(4, Graph(house, "W1", "W2", "W3").AfterBurn().Count);
        }

        [Fact]
        public void WallsThatFormNoChainAreRefusedInsteadOfSortedForever()
        {
            var house = TestSetup.PreparedHouse();

            Assert.Equal(new[] { "W1", "W2", "W3" }, Walls(house, "W1", "W2", "W3").SortToSequence().GetIds());
            // W4 at z=4 touches neither W1 nor W2, so no sequence exists; the task's timeout turns
            // an endless sort into a failure.
            var sorting = System.Threading.Tasks.Task.Run(() => Walls(house, "W1", "W2", "W4").SortToSequence());
            Assert.True(((System.IAsyncResult)sorting).AsyncWaitHandle.WaitOne(10000), "the sort did not end");
            // The task wraps the thrown FatalError in an AggregateException, so the inner
            // exception is checked.
            Assert.IsType<FatalError>(sorting.Exception.InnerException);
        }

        [Fact]
        public void EdgesCountTheirPartsAndFindARingWithATail()
        {
            Vector3 a = new Vector3(0f, 0f, 0f), b = new Vector3(2f, 0f, 0f), c = new Vector3(2f, 0f, 2f), d = new Vector3(0f, 0f, 2f);
            var ring = new List<Edge> { new Edge(a, b), new Edge(b, c), new Edge(c, d), new Edge(d, a) };

            Assert.Equal(1, DFSHelper.CountUnicomComponent(new List<Edge> { new Edge(a, b), new Edge(b, c) }));
            Assert.Equal(2, DFSHelper.CountUnicomComponent(new List<Edge> { new Edge(a, b), new Edge(c, d) }));
            // The square with an extra edge hanging off b still has its ring.
            Assert.True(DFSHelper.HasLoop(ring.Concat(new[] { new Edge(b, new Vector3(3f, 0f, 0f)) }).ToList()));
            // Three sides of the square leave it open, so no loop is found.
            Assert.False(DFSHelper.HasLoop(ring.Take(3).ToList()));
        }

        [Fact]
        public void LayersStartAtTheHead()
        {
            var graph = new Dictionary<string, List<string>> { { "a", new List<string> { "b" } }, { "b", new List<string> { "a", "c" } }, { "c", new List<string> { "b" } } };

            var layers = graph.GetConnectLayer("a");

            // Each layer holds the keys one more step from the head.
            Assert.Equal(new[] { new[] { "a" }, new[] { "b" }, new[] { "c" } }, layers.Select(l => l.ToArray()));
        }

        [Fact]
        public void PathFollowsTheGivenDistancesAndFailsBetweenApartWalls()
        {
            var house = TestSetup.PreparedHouse();

            // Any step that touches W7 costs 100, so the path goes round by W2 and W3 instead.
            var aroundThePartition = WallPathGenerater.GenerateWallPathBetween(house.GetWallById("W1"), house.GetWallById("W4"), house.AllSegments, TotalLength,
                (a, b) => a.Id == "W7" || b.Id == "W7" ? 100f : 1f);
            Assert.Equal(new[] { "W1", "W2", "W3", "W4" }, aroundThePartition.GetIds());
            // With only W1, W6, W3 and W4 the two ends lie in separate parts, and no path can be
            // made.
            Assert.Throws<FatalError>(() => WallPathGenerater.GenerateWallPathBetween(house.GetWallById("W1"), house.GetWallById("W4"), Walls(house, "W1", "W6", "W3", "W4"), TotalLength, HalfLengths));
        }
    }
}
