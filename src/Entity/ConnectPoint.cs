/*
 * Holds one wiring connection point: its world position, owning entity, rect and area, loop id,
 * and the partner point in Connected. Edge lookup runs in tiers. GetOnEdge calls
 * GetCloseEdgeInRect or GetClosedEdgeFromTemp with a 0.2 tolerance, and each tries its narrowest
 * candidate edges first, then the rect's own edges, then GetEdge's search over the whole area.
 * MoveConnectPointTo and InitInnerEdges keep the edge and rect point lists in step with the point,
 * so OnEdge has to be read before the position or rect changes. RecordInfo and ResetToInfo save
 * and restore position and rect, and the priority and category queries go through the owning
 * entity and the loop id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;

using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.EntityLayerGetter;
using WiringAlgo_2_0.Utility.Extension;
using taltaria.Utility;

namespace WiringAlgo_2_0.Entity
{
    public class ConnectPoint
    {
        /// <summary>
        /// 表示这个是插座还是灯具
        /// </summary>
        public ConnectPointGroupType GroupType;
        
        
        /// <summary>
        /// 在世界坐标系的位置
        /// </summary>
        public Vector3 PointPosition;

        /// <summary>
        /// 连接的路径
        /// </summary>
        public AlgoPath PathToPoint;

        /// <summary>
        /// 所属的矩形区域, 临时点默认为NULL
        /// </summary>
        public AreaRect InRect;

        /// <summary>
        /// 从属的实体
        /// </summary>
        public EntityBase EntityBelongsTo;

        /// <summary>
        /// 表示自己是什么类型
        /// </summary>
        public ConnectPointType WhatType;

        /// <summary>
        /// 近路线连接点转换而来的临时点的链式数据
        /// </summary>
        public List<AreaRect> RectChain;

        /// <summary>
        /// 连接点
        /// </summary>
        public ConnectPoint Connected;

        /// <summary>
        /// 连接点连接到的实体,通常为连接点之间的连线
        /// </summary>
        public EntityBase TargetEntity;

        /// <summary>
        /// 所属的区域
        /// </summary>
        public Area InArea;

        /// <summary>
        /// 记录的原始位置
        /// </summary>
        public Vector3 OriPosition;

        /// <summary>
        /// 记录的原始矩形
        /// </summary>
        public AreaRect OriRect;

        /// <summary>
        /// 记录的原始边
        /// </summary>
        public AreaRectEdge OriEdge;

        /// <summary>
        /// Not cached: each read runs GetOnEdge on the inner-edge path, so the result follows the
        /// current PointPosition, InRect and innerEdges. It is null when InRect and InArea are both
        /// null.
        /// </summary>
        public AreaRectEdge OnEdge
        {
            get { return GetOnEdge(); }
        }

        /// <summary>
        /// 在所处矩形内的内部边
        /// </summary>
        public List<AreaRectEdge> innerEdges;
        /// <summary>
        /// 由于实体操作,临时存取的边
        /// </summary>
        private List<AreaRectEdge> _tempEdges;

        /// <summary>
        /// 回路编号
        /// </summary>
        public int EleLoopId;


        /// <summary>
        /// Returns the first edge whose GetHoverDis distance to the point is below offset. With no
        /// innerEdges it checks the nearest InRect edge. With innerEdges it checks the nearest
        /// filtered inner edge, then the nearest InRect edge. Every miss, including a null InRect,
        /// falls through to GetEdge.
        /// </summary>
        public AreaRectEdge GetCloseEdgeInRect(float offset)
        {
            if (InRect != null)
            {
                if (innerEdges == null)
                {
                    var inRectEdge = InRect.Edges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
                    if (Geometric.GetHoverDis(inRectEdge.PointA, inRectEdge.PointB, this.PointPosition) < offset)
                    {
                        return inRectEdge;
                    }
                }
                else
                {
                    var lineEdges = innerEdges.FindBy(
                        a =>
                        {
                            var result = a.GetHoverPointOnSegment(PointPosition);
                            // A default(Vector3) result from GetHoverPointOnSegment counts as no
                            // foot point on the segment, and OnSideRects keeps only inner edges
                            // that border the current rect.
                            return !result.Equals(default(Vector3)) && a.OnSideRects.Contains(InRect);
                        });
                    if (lineEdges.IsEmptyOrNull())
                    {
                        // If the filter leaves nothing, every inner edge becomes a candidate
                        // again, so this tier still gets a nearest edge to test.
                        lineEdges = innerEdges.DeepClone();
                    }
                    var lineEdge = lineEdges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));

                    if (Geometric.GetHoverDis(lineEdge.PointA, lineEdge.PointB, PointPosition) < offset)
                    {
                        return lineEdge;
                    }

                    // Example with offset 0.2: the nearest inner edge lies at 0.35 and fails, and
                    // the nearest rect edge at 0.1 is returned. If that were 0.25 as well, GetEdge
                    // would decide.
                    lineEdge = InRect.Edges.FindClosestPoint(this,
                        (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
                    if (Geometric.GetHoverDis(lineEdge.PointA, lineEdge.PointB, PointPosition) < offset)
                    {
                        return lineEdge;
                    }
                }
            }
            return GetEdge(offset);
        }

        /// <summary>
        /// Same tiers as GetCloseEdgeInRect, but the first tier is _tempEdges. InRect is read
        /// without a null check, so it must be set before this is called.
        /// </summary>
        public AreaRectEdge GetClosedEdgeFromTemp(float offset)
        {
            AreaRectEdge closestEdge;
            // When there are no temp edges, a miss here goes on to the area-wide search.
            if (_tempEdges.IsEmptyOrNull())
            {
                closestEdge = InRect.Edges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
                if (Geometric.GetHoverDis(closestEdge.PointA, closestEdge.PointB, PointPosition) < offset)
                {
                    return closestEdge;
                }
                return GetEdge(offset);
            }

            // Unlike the inner-edge filter, there is no rect-membership check and no return to the
            // full list when nothing passes.
            var tempEdges = _tempEdges.FindBy(a =>
            {
                var result = a.GetHoverPointOnSegment(PointPosition);
                return !result.Equals(default(Vector3));
            });
            
            closestEdge = tempEdges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
            if (Geometric.GetHoverDis(closestEdge.PointA, closestEdge.PointB, PointPosition) < offset)
            {
                return closestEdge;
            }

            closestEdge = InRect.Edges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
            if (Geometric.GetHoverDis(closestEdge.PointA, closestEdge.PointB, PointPosition) < offset)
            {
                return closestEdge;
            }

            return GetEdge(offset);
        }

        /// <summary>
        /// 获取的点的任意边,如果offset足够小,开销较低.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public AreaRectEdge GetEdge(float offset)
        {
            if (InArea == null)
            {
                return null;
            }
            // Flattens the edges of every rect in the area and keeps those whose OnEdgePoints
            // already contain this point and onto whose segment the point projects. It then
            // returns the nearest of them. Contains uses ConnectPoint.Equals, so another instance
            // with a close position, the same loop id and the same Connected, owner and target
            // also matches.
            return InArea.ThisAreaRects.GetValueFrom(a => a.Edges, true, false).
                ChangeIntoSingleList().FindBy(a=>a.OnEdgePoints.Contains(this)).
                FindBy(a =>
                {
                    var result = a.GetHoverPointOnSegment(PointPosition);
                    return !result.Equals(default(Vector3));
                }).FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
        }

        /// <summary>
        /// 获取点所依附的线段,如果临时点渲染矩形部分可能发生偏差
        /// </summary>
        /// <returns></returns>
        public AreaRectEdge GetOnEdge(bool useInnerEdge = true)
        {
            // The inner path relies on innerEdges built by InitInnerEdges, and the other path
            // relies on the temporary edges.
            if (useInnerEdge)
            {
                return GetCloseEdgeInRect(0.2f);
            }
            else
            {
                return GetClosedEdgeFromTemp(0.2f);
            }
        }


        /// <summary>
        /// InRect, RectChain, Connected and TargetEntity stay null here, so OnEdge goes straight to
        /// the area-wide GetEdge until InRect is set.
        /// </summary>
        public ConnectPoint(Vector3 pointPosition, AlgoPath pathToPoint, EntityBase entityBelongsTo, ConnectPointType whatType, Area inArea, int loopId)
        {
            PointPosition = pointPosition;
            PathToPoint = pathToPoint;
            EntityBelongsTo = entityBelongsTo;
            WhatType = whatType;
            InArea = inArea;
            EleLoopId = loopId;
        }


        /// <summary>
        /// InArea also stays null, so OnEdge returns null until a rect or an area is assigned.
        /// </summary>
        public ConnectPoint(EntityBase entityBelongsTo, ConnectPointType whatType)
        {
            EntityBelongsTo = entityBelongsTo;
            WhatType = whatType;
        }

        public WallSegment OnWall
        {
            get
            {
                // Only EndEntity and Door owners carry a wall; any other owner, or no owner, gives
                // null.
                if (EntityBelongsTo != null)
                {
                    if (EntityBelongsTo is EndEntity)
                    {
                        return ((EndEntity) EntityBelongsTo).OnWall;
                    }
                    if (EntityBelongsTo is Door)
                    {
                        return ((Door) EntityBelongsTo).OnWall;
                    }
                }

                return null;
            }
        }

        public override string ToString()
        {
            // Owner text, then position, then the loop id in brackets, e.g. "Box(1.0, 0.0,
            // 2.0)[3]". Requires a non-null EntityBelongsTo.
            return EntityBelongsTo.ToString() + PointPosition.ToString() + "[" + EleLoopId + "]";
        }

        /// <summary>
        /// Equality is by loop id, position within IsClose, and identity of Connected, owner and
        /// target. InRect, InArea and WhatType are ignored. List Contains and Remove calls here use
        /// this, so they can hit a different but equal instance. Callers must pass a ConnectPoint
        /// or null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var other = (ConnectPoint)obj;

            if (other == null)
            {
                return false;
            }

            return other.EleLoopId == EleLoopId &&
                   other.PointPosition.IsClose(PointPosition) &&
                   ReferenceEquals(Connected, other.Connected) &&
                   ReferenceEquals(EntityBelongsTo, other.EntityBelongsTo) 
                   && ReferenceEquals(TargetEntity, other.TargetEntity);
        }

        public void Show()
        {
            // Draws this point's path in green through the shared DebugOutput instance;
            // PathToPoint must be set.
            DebugOutput.ShowLine(ToString() + " Path", Color.green, PathToPoint.Points.ToArray());
        }

        public bool CheckConnect(ConnectPoint p)
        {
            // Two points may pair only when they lie in the same area and carry the same loop id;
            // position plays no part.
            return p.InArea.Equals(InArea) && p.EleLoopId.Equals(EleLoopId);
        }

        public void AddConnect(ConnectPoint toAdd)
        {
            // Sets only this side, so linking both ways takes a call on each point.
            Connected = toAdd;
        }

        /// <summary>
        /// 当前对象是否有比目标对象连接点更高的优先级
        /// </summary>
        /// <param name="toCompare"></param>
        /// <returns></returns>
        public bool IsHigher(ConnectPoint toCompare)
        {
            // The loop id picks the priority table: force loops use ForceBox and all others use
            // WeakBox, both taken from the shared DataContainer together with EntityConnectMap.
            // Only this point's loop id is consulted, not toCompare's.
            var isForce = LoopIdDispatcher.IsForceId(EleLoopId);

            return EntityBelongsTo.IsHigherThan(toCompare.EntityBelongsTo, DataContainer.Instance.EntityConnectMap,
                isForce ? DataContainer.Instance.ForceBox : DataContainer.Instance.WeakBox);
        }

        public bool IsSupplyOrToSupplyPoint()
        {
            // The owner is checked first, and TargetEntity is examined only when the owner is not
            // a supply.
            return EntityBelongsTo.IsSupply() || TargetEntity.IsSupply();
        }

        public bool IsSupply(Area area)
        {
            // The owner must be a supply and must also appear among the values of
            // area.CloseConnecter.
            return EntityBelongsTo.IsSupply() && area.CloseConnecter.ContainsValue(EntityBelongsTo);
        }


        public bool IsSupplyOrToSupplyPoint(Area area)
        {
            // The two halves are tested separately. For example, a supply owner plus a
            // TargetEntity listed in CloseConnecter passes even when the owner itself is not
            // listed.
            return (EntityBelongsTo.IsSupply() || TargetEntity.IsSupply()) && (area.CloseConnecter.ContainsValue(EntityBelongsTo) || area.CloseConnecter.ContainsValue(TargetEntity));
        }

        public ConnectPoint Clone()
        {
            // Copies only the constructor arguments. Group type, rect, chain, partner, target,
            // innerEdges, the Ori values and the cached category start unset on the copy.
            return new ConnectPoint(PointPosition, PathToPoint, EntityBelongsTo, WhatType, InArea, EleLoopId);
        }

        /// <summary>
        /// Unregisters the point from its current edge and rect before changing position. It then
        /// re-registers on the edge found at the new position. OnEdge is recomputed on each access,
        /// so the old edge is taken once, while the point is still registered on it.
        /// </summary>
        public void MoveConnectPointTo(Vector3 point, AreaRect rect)
        {
            var oldEdge = OnEdge;
            // The null-conditional operators guard only the lists; oldEdge itself and InRect must
            // be non-null before the move.
            oldEdge.OnEdgePoints?.Remove(this);
            oldEdge.EdgeHoverPoint?.Remove(this);
            InRect.InRectConPoints.Remove(this);
            // Refreshed after both removals, so the update sees the edge without this point.
            oldEdge.UpdateHoverPoint();
            
            PointPosition = point;
            InRect = rect;
            // OnEdge is resolved again here against the new position and rect. AddNoDup keeps the
            // point from being listed twice on the edge or in the rect.
            OnEdge.OnEdgePoints.AddNoDup(this);
            OnEdge.UpdateHoverPoint();
            InRect.InRectConPoints.AddNoDup(this);
        }

        public void RecordInfo()
        {
            // ResetToInfo writes back only position and rect. OriEdge stays as recorded, and the
            // edge and rect point lists are left as they are.
            OriEdge = this.OnEdge;
            OriPosition = this.PointPosition;
            OriRect = this.InRect;
        }

        public void ResetToInfo()
        {
            this.PointPosition = OriPosition;
            this.InRect = OriRect;
        }

        public bool IsFullySet()
        {
            // Walks consecutive pairs in RectChain: the boundary edge between rect i and i+1 must
            // list this point or its partner in PointOnEdge. For a chain A,B,C it checks edge A|B,
            // then B|C, and fails at the first edge listing neither. A chain of zero or one rect
            // has no pairs and counts as set.
            for (int i = 0; i < RectChain.Count - 1; i++)
            {
                var recEdge = RectChain[i].GetConnectRecEdge(RectChain[i + 1]);
                if (!recEdge.PointOnEdge.ContainsKey(this) && !recEdge.PointOnEdge.ContainsKey(Connected))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取距离父类较高的连接点
        /// </summary>
        /// <returns></returns>
        public ConnectPoint GetHigher()
        {
            // When neither point ranks higher, IsHigher is false and the partner is returned.
            // GetLower returns this point in that case. Both methods need Connected to be set.
            if (!IsHigher(this.Connected))
            {
                return this.Connected;
            }

            return this;
        }

        /// <summary>
        /// 获取其中属级较低的实体.一般用于查找电源等
        /// </summary>
        public ConnectPoint GetLower()
        {
            if (IsHigher(this.Connected))
            {
                return this.Connected;
            }
            return this;
        }


        /// <summary>
        /// 检查自己是否处于同一矩形内
        /// </summary>
        /// <returns></returns>
        public bool IsInSameRect(ConnectPoint toCheck)
        {
            // Compares the two rects with AreaRect.Equals; toCheck.InRect must be non-null.
            return toCheck.InRect.Equals(InRect);
        }

        /// <summary>
        /// 记录的分类
        /// </summary>
        private TheType _type = TheType.UnKnown;

        /// <summary>
        /// 获取这个点的类型
        /// </summary>
        /// <returns></returns>
        public TheType GetTheType()
        {
            // An UnKnown result is stored but then fails this test, so it is worked out again on
            // the next call. A known category stays fixed even if the owner or loop id changes
            // later.
            if (_type !=  TheType.UnKnown)
            {
                return _type;
            }

            var theType = this.EntityBelongsTo.TheType;

            // The owner's category wins. The loop id is used only when the owner gives UnKnown: a
            // force id gives ForceElePipe, a weak id gives WeakElePipe, and neither leaves it
            // UnKnown.
            if (theType == TheType.UnKnown)
            {
                if (LoopIdDispatcher.IsForceId(EleLoopId))
                {
                    theType = TheType.ForceElePipe;
                }
                else if (LoopIdDispatcher.IsWeakId(EleLoopId))
                {
                    theType = TheType.WeakElePipe;
                }
            }
            _type = theType;
            return theType;
            
        }

        public void InitInnerEdges()
        {
            // Rebuilds innerEdges without duplicates: every boundary edge crossed along RectChain,
            // plus this point's nearest InRect edge and the partner's nearest edge in its own
            // rect. RectChain, InRect, Connected and Connected.InRect must all be set.
            innerEdges = new List<AreaRectEdge>();

            for (int i = 0; i < RectChain.Count - 1; i++)
            {
                var recEdge = RectChain[i].GetConnectRecEdge(RectChain[i + 1]);
                innerEdges.AddNoDup(recEdge);
                // Each crossed boundary edge records this point as passing through it.
                recEdge.AddPointGoneThrough(this);
            }
            var inEdge = InRect.Edges.FindClosestPoint(this, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
            innerEdges.AddNoDup(inEdge);
            inEdge = Connected.InRect.Edges.FindClosestPoint(Connected, (edge, p) => Geometric.GetHoverDis(edge.PointA, edge.PointB, p.PointPosition));
            innerEdges.AddNoDup(inEdge);

            // inEdge now holds the partner's end edge, so that edge also records this point.
            inEdge.AddPointGoneThrough(this);
        }

        /// <summary>
        /// 检查是否只有插座与灯具点
        /// </summary>
        /// <returns></returns>
        public bool IsNotSocketLightAndSwitchPoint()
        {
            // True when either end belongs to a light or switch that is not a socket switch. A
            // null Connected means only the owner is checked.
            return
                (EntityBelongsTo.IsLightOrSwitch() && !EntityBelongsTo.IsSocketSwitch()) ||
                (this.Connected != null &&
                 this.Connected.EntityBelongsTo.IsLightOrSwitch() && !Connected.EntityBelongsTo.IsSocketSwitch());
        }

        /// <summary>
        /// 检查这个点是否为地面暗盒点
        /// </summary>
        /// <returns></returns>
        public bool IsGroundSocketPoint()
        {
            // True when either end sits on a BaseBox that reports itself as a ground hidden box.
            return
                (EntityBelongsTo is BaseBox && ((BaseBox)EntityBelongsTo).IsGroundHiddenBox()) 
                || (this.Connected!=null &&
                     Connected.EntityBelongsTo is BaseBox &&
                     ((BaseBox)Connected.EntityBelongsTo).IsGroundHiddenBox());
        }


        public bool IsCustomLoopPoint()
        {
            // A CustomLoopIndex other than 0 on either end's BaseBox marks a custom loop; 0 means
            // none.
            return
                (EntityBelongsTo is BaseBox && ((BaseBox)EntityBelongsTo).CustomLoopIndex != 0)
                || (this.Connected != null &&
                    Connected.EntityBelongsTo is BaseBox &&
                    ((BaseBox)Connected.EntityBelongsTo).CustomLoopIndex != 0);
        }
    }
}
