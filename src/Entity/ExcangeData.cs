/*
 * Collects the connect points found on one edge between two area rects, split into forward, A-side
 * and B-side lists. AllPoint merges the three lists, and the Show methods draw per-list or total
 * counts as debug text near the edge.
 */
using UnityEngine;
using System.Collections.Generic;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class ExcangeData
    {
        public AreaRectEdge OnEdge;
        public AreaRect FromRect;
        public AreaRect ToRect;

        public List<ConnectPoint> FromForward;
        public List<ConnectPoint> FromASide;
        public List<ConnectPoint> FromBSide;

        public ExcangeData(AreaRectEdge onEdge,AreaRect fromRect, AreaRect toRect)
        {
            OnEdge = onEdge;
            FromRect = fromRect;
            ToRect = toRect;

            FromForward = new List<ConnectPoint>();
            FromASide = new List<ConnectPoint>();
            FromBSide = new List<ConnectPoint>();
        }

        #region Public Function

        public void AddASide(ConnectPoint p)
        {
            FromASide.AddNoDup(p);
        }
        public void AddBSide(ConnectPoint p)
        {
            FromBSide.AddNoDup(p);
        }
        public void AddForward(ConnectPoint p)
        {
            FromForward.AddNoDup(p);
        }

        /// <summary>
        /// Builds a new list on each get, so adding to the result leaves the three lists unchanged.
        /// </summary>
        public List<ConnectPoint> AllPoint
        {
            get {
                List<ConnectPoint> points = new List<ConnectPoint>();
                points.AppendNoDup(FromForward);
                points.AppendNoDup(FromASide);
                points.AppendNoDup(FromBSide);
                return points;
            }
        }

        public void ShowDetail(float offset = 0)
        {
            Vector3 pointA = OnEdge.PointA;
            Vector3 pointB = OnEdge.PointB;
            Vector3 pointC = OnEdge.Center;
            // Normalized so the 0.07 push is a fixed distance toward ToRect, whatever the raw
            // direction's length.
            Vector3 outside = OnEdge.GetDirTowardRect(ToRect).normalized;
            // Each side label sits halfway between its endpoint and the center. For PointA
            // (0,0,0), Center (2,0,0) and outside (0,0,1), the label lands at (1,0,0.07).
            pointA = pointA + outside * 0.07f + (pointC - pointA) * 0.5f;
            pointB = pointB + outside * 0.07f + (pointC - pointB) * 0.5f;
            pointC = pointC + outside * 0.07f;
            // The offset lifts the labels along world up, so several records on the same edge can
            // be stacked.
            DebugOutput.ShowString(FromASide.Count.ToString(),pointA + Vector3.up * offset);
            DebugOutput.ShowString(FromBSide.Count.ToString(),pointB + Vector3.up * offset);
            DebugOutput.ShowString(FromForward.Count.ToString(),pointC + Vector3.up * offset);
        }

        public void ShowAll(float offset = 0)
        { 
            Vector3 center = OnEdge.Center;
            DebugOutput.ShowString(AllPoint.Count.ToString(), center + Vector3.up * offset);
        }

        #endregion 
    }
}
