/*
 * A path made of 3D points, saved to and read from LitJson data, and tested against points and
 * segments in space. Each method treats consecutive point pairs as segments and passes the
 * geometric tests to Geometric helpers with small tolerances. When saved, the points become one
 * string and the connected entities become an array of their ids. When read, the ids are restored
 * and, if the shared DataContainer already holds end entities, resolved to objects. BreakAt
 * changes the point list in place, so later queries see the added vertex.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class AlgoPath : IJsonAble
    {

        #region JsonKey
        internal static readonly string PointsKey = "Points";

        internal static readonly string EntityKey = "EntityIds";
        #endregion
        public List<Vector3> Points;
        /// <summary>
        /// Holds the resolved objects, while ConnectedEntityIds holds the raw ids read from JSON;
        /// ToJsonData writes ids taken only from this list.
        /// </summary>
        public List<EntityBase> ConnectedEntity;
        public List<string> ConnectedEntityIds;

        public AlgoPath(List<Vector3> points)
        {
            ConnectedEntityIds = new List<string>();
            this.Points = points;
            ConnectedEntity = new List<EntityBase>();
        }

        /// <summary>
        /// This constructor leaves Points and ConnectedEntity null, so FromJsonData must fill
        /// Points before any query or AddPointAtEnd is called.
        /// </summary>
        public AlgoPath()
        {
            ConnectedEntityIds = new List<string>();
        }

        public void AddPointAtEnd(Vector3 nextPoint)
        {
            Points.Add(nextPoint);
        }

        public virtual JsonData ToJsonData()
        {
            JsonData data = new JsonData();

            // Vector3ListToString turns all points into one string, and FromJsonData reads it back
            // with StringToVector3List.
            data[PointsKey] = Points.Vector3ListToString();

            // EntityKey is written only when resolved entities exist, so ids that were loaded but
            // never resolved are not written out again.
            if (!ConnectedEntity.IsEmptyOrNull())
            {
                JsonData entIDs = new JsonData();
                for (int i = 0; i < ConnectedEntity.Count; i++)
                {
                    entIDs.Add(ConnectedEntity[i].Id);
                }
                data[EntityKey] = entIDs;
            }

            return data;
        }

        public virtual void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }

        public virtual void FromJsonData(JsonData data)
        {
            Points = data[PointsKey].ToString().StringToVector3List();
            // When the key is absent, ConnectedEntityIds keeps its current value (an empty list on
            // a fresh instance).
            if (data.Keys.Contains(EntityKey))
            {
                List<string> entityIds = new List<string>();
                foreach (JsonData item in data[EntityKey])
                {
                    entityIds.Add(item.ToString());
                }
                ConnectedEntityIds = entityIds;
                // Resolution depends on the container's state at read time, so paths read before
                // the end entities are loaded keep their ids but no objects.
                if (!DataContainer.Instance.AllEndEntities.IsEmptyOrNull())
                    ConnectedEntity = DataContainer.Instance.AllEndEntities.FindBy(a => entityIds.Contains(a.Id)).ToEntityBases();
            }
        }

        public void BreakAt(Vector3 toBreak, float offset = 0.03f)
        {
            // Only the first segment within the offset gets the new vertex, placed right after its
            // start point. Its height is the mean of the segment ends: ends at y 0.3 and 0.5 give
            // 0.4. A point near no segment leaves the list unchanged.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], offset, toBreak))
                {
                    Points.Insert(i + 1, toBreak.CloneXZ((Points[i].y + Points[i + 1].y) * .5f));
                    break;
                }
            }
        }

        public List<Vector3> GetCloseEdge(Vector3 point)
        {
            // A two-point path returns its own Points list, not a copy. Otherwise it returns the
            // nearest segment that passes IsHover, or two zero vectors if none does.
            if (Points.Count == 2)
                return Points;
            Vector3 edgeStart = default(Vector3), edgeEnd = default(Vector3);
            float dis = float.MaxValue;
            for (int i = 0; i < Points.Count - 1; i++)
            {
                float d = Geometric.GetHoverDis(Points[i], Points[i + 1], point);
                if (d < dis && Geometric.IsHover(Points[i], Points[i + 1], point))
                {
                    dis = d;
                    edgeStart = Points[i];
                    edgeEnd = Points[i + 1];
                }
            }
            return new List<Vector3>() { edgeStart, edgeEnd };
        }

        public float GetHoverDis(Vector3 point)
        {
            // Stays float.MaxValue when no segment passes IsHover.
            float dis = float.MaxValue;
            for (int i = 0; i < Points.Count - 1; i++)
            {
                float d = Geometric.GetHoverDis(Points[i], Points[i + 1], point);
                if (d < dis && Geometric.IsHover(Points[i], Points[i + 1], point))
                {
                    dis = d;
                }
            }
            return dis;
        }

        public bool IsPointOnPath(Vector3 toCheck, float offset = 0.03f)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], offset, toCheck))
                    return true;
            }
            return false;
        }

        public bool IsPointCloseToPoints(Vector3 toCheck, float offset = 0.01f)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                if (Geometric.IsClose(Points[i], toCheck, offset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Passes when every given point lies near some vertex; order and count are not compared,
        /// and an empty list passes.
        /// </summary>
        public bool IsPointsLike(List<Vector3> toCheck, float offset = 0.01f)
        {
            for (int i = 0; i < toCheck.Count; i++)
            {
                if (!IsPointCloseToPoints(toCheck[i], offset))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Stricter than IsPointOnPath: a segment hit also needs a matching height through IsYSame,
        /// and failing that a vertex within the offset is accepted.
        /// </summary>
        public bool IsPointOn(Vector3 toCheck, float offset = 0.01f)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], offset, toCheck) && toCheck.IsYSame(Points[i], offset))
                    return true;
            }
            return IsPointCloseToPoints(toCheck, offset);
        }

        /// <summary>
        /// A touch counts as a crossing: either segment end lying within 0.03 of the other segment
        /// is enough.
        /// </summary>
        public bool IsCross(Vector3 a, Vector3 b)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.Meet(a, b, Points[i], Points[i + 1]) || Geometric.IsPointAlmostOnSegment(a, b, 0.03f, Points[i])
                     || Geometric.IsPointAlmostOnSegment(a, b, 0.03f, Points[i + 1]) || Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], 0.03f, a) ||
                     Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], 0.03f, b))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same tests as IsCross in the same order for each segment, and the first hit
        /// wins. With no hit it returns the zero vector, which looks the same as a real crossing at
        /// the origin.
        /// </summary>
        public Vector3 GetCrossPoint(Vector3 a, Vector3 b)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.Meet(a, b, Points[i], Points[i + 1]))
                    return Geometric.GetCrossPointOfLine(a, b, Points[i], Points[i + 1]).CloneXZ((Points[i].y + Points[i + 1].y) * .5f);
                if (Geometric.IsPointAlmostOnSegment(a, b, 0.03f, Points[i]))
                    return Points[i];
                if (Geometric.IsPointAlmostOnSegment(a, b, 0.03f, Points[i + 1]))
                    return Points[i + 1];
                if (Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], 0.03f, a))
                    return a;
                if (Geometric.IsPointAlmostOnSegment(Points[i], Points[i + 1], 0.03f, b))
                    return b;
            }
            return default(Vector3);
        }

        public bool IsOnWallOrIsVert()
        {
            int count = 0;
            foreach (var point in Points)
            {
                // Counts points at wall height, 0.05 to 2.5. The result is true when at most one
                // point lies outside that band: a path on the wall, or a drop from it to the floor
                // or ceiling.
                if (point.y >= .05f && point.y <= 2.5f)
                    count++;
            }
            // Example: with four points, three inside the band give 3 >= 3, so true; two inside
            // give false.
            if (count >= Points.Count - 1)
                return true;
            else
                return false;
        }
    }
}
