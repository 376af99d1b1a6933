/*
 * A junction in an undirected graph of walls: its edges are the wall segments that meet there, and
 * Connected holds the neighbouring nodes, which are assigned from outside. The weight between two
 * neighbours is the CurrentPower of the one segment they share. CleanConnected prunes neighbours
 * that are absent from a given node set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class WallNode : IUndirectedGraphNode
    {
        private List<WallSegment> walls;
        private List<IUndirectedGraphEdge> edges;

        public string Name;

        public List<Vector3> PresentPoints; //imagine binding several lines to a dot

        public List<IUndirectedGraphEdge> ConnectedEdge
        {
            get
            {
                return edges;
            }
            set
            {
                edges = value;
            }
        }

        public WallNode(List<WallSegment> connectedEdge)
        {
            walls = connectedEdge;
            edges = walls.ToType<WallSegment, IUndirectedGraphEdge>();
        }

        public List<IUndirectedGraphNode> Connected { get; set; }

        /// <summary>
        /// Returns 0 when the argument is not a WallNode or is not a neighbour; otherwise returns
        /// the shared segment's CurrentPower.
        /// </summary>
        public float GetConnectDistance(IUndirectedGraphNode connectOne)
        {
            if (connectOne is WallNode)
            {
                var w = GetConnectWallSegment(connectOne as WallNode);
                if (w != null)
                    return w.CurrentPower;
            }

            return 0;
        }

        /// <summary>
        /// Connected must be assigned before this is called. Two neighbours must share exactly one
        /// segment; zero shared segments or several raise FatalError.
        /// </summary>
        public WallSegment GetConnectWallSegment(WallNode connectOne)
        {
            if (!Connected.Contains(connectOne))
                return null;

            var w = ConnectedEdge.GetListIntersection(connectOne.ConnectedEdge);
            if (w.IsEmptyOrNull() || w.Count != 1)
                throw new Exceptions.FatalError("[WallNode][DataError]");
            return w[0] as WallSegment;
        }

        public void CleanConnected(List<IUndirectedGraphNode> nodes)
        {
            Connected = Connected.GetListIntersection(nodes);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            WallNode a = (WallNode)obj;
            if (a == null)
                return false;

            // Equality compares the edge lists and PresentPoints by value through IsListValueSame;
            // Name and Connected play no part.
            return ConnectedEdge.IsListValueSame(a.ConnectedEdge) && PresentPoints.IsListValueSame(a.PresentPoints);
        }

        public override string ToString()
        {
            return (Name + " " + PresentPoints.GetCenter());
        }
    }
}
