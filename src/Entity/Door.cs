/*
 * Models a door set in a wall segment. It lays out ordered pass-through points for force and weak
 * electric pipes, reports whether a rectangle swept from an end entity on the same wall crosses
 * the door's box, and saves its size to JSON. Point layout starts from the connecter that each
 * pipe type came from in the area on the other side of the wall. It picks the door end that pipe
 * passes, from EleThroughOnSideMap when set or else the nearer end, and lines points from that end
 * toward the middle. InitEleThroughOnSideOnEntity fills that map from the previous connecter's own
 * map, so calling it first changes which end InitPointsOnEntity uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Domain.Data;

using LitJson;

using UnityEngine;

using UnityGeometryHelper;

namespace WiringAlgo_2_0.Entity
{
    public class Door : PlacedStructureEntity, IBlocker, IJsonAble, IConnecter
    {
        #region Field

        /// <summary>
        /// Center of the door's blocking box as handed to BlockRange; the door ends are measured
        /// from Position instead.
        /// </summary>
        public Vector3 Center;
        /// <summary>
        /// Full width along the wall; the side points and the block box both use half of it.
        /// </summary>
        public float DoorWidth;
        /// <summary>
        /// Full height; GetBlockRange uses half of it as the vertical extent.
        /// </summary>
        public float DoorHeight;

        #endregion

        #region Constructor

        public Door() : base() { }

        public Door(string id, Vector3 position, string onWall, Vector3 center, float doorWidth,float doorHeight)
            : base(onWall, id, position)
        {
            Center = center;
            DoorWidth = doorWidth;
            DoorHeight = doorHeight;
        }

        #endregion

        #region Handler

        /// <summary>
        /// Per pipe type, which door end the pipe passes: AtStartOrA means SidePointToStart. Null
        /// until InitEleThroughOnSideOnEntity stores a first entry; readers fall back to the nearer
        /// end when it is null or lacks the type.
        /// </summary>
        public Dictionary<TheType, OnSideType> EleThroughOnSideMap { get; set; }

        #endregion

        #region 点位相关

        /// <summary>
        /// Ordered pass-through points per pipe type, filled by InitPointsOnEntity.
        /// </summary>
        public Dictionary<TheType, List<Vector3>> PointsOnEntity { get; set;} = new Dictionary<TheType, List<Vector3>>();

        public Dictionary<TheType, List<ConnectPoint>> PointsOnPlane { get; set; }

        /// <summary>
        /// Set by InitPointsOnEntity_Single to true when the type passes the start end; the joint
        /// layout does not write it.
        /// </summary>
        public Dictionary<TheType, bool> TypeUseLeft { get; set; } = new Dictionary<TheType, bool>();


        /// <summary>
        /// Expects the wall to have an area besides each given one, since both lookups index the
        /// first area left after removal. When one count is zero only the other type is laid out;
        /// when both are zero, both single layouts run with zero counts.
        /// </summary>
        public void InitPointsOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            // AreaOnSide builds a new list per call, so removing from it leaves the wall
            // untouched.
            List<Area> tmpList1 = this.AreaOnSide;
            tmpList1.Remove(forceArea);
            // Previous connecter for each type, fetched before the branch although only the joint
            // layout uses them.
            EntityBase forceLastEntity = tmpList1[0].CloseConnecter.SaveGet(TheType.ForceElePipe);
            List<Area> tmpList2 = this.AreaOnSide;
            tmpList2.Remove(weakArea);
            EntityBase weakLastEntity = tmpList2[0].CloseConnecter.SaveGet(TheType.WeakElePipe);

            //单独计算
            if(forceCount == 0 || weakCount == 0)
            {
                if(forceCount == 0)
                {
                    InitPointsOnEntity_Single(weakArea, TheType.WeakElePipe, weakCount);
                }
                if (weakCount == 0)
                {
                    InitPointsOnEntity_Single(forceArea, TheType.ForceElePipe, forceCount);
                }
                     
            }
            else//联合计算
            {
                InitPointsOnEnttiy_Double(forceArea, forceCount, weakArea, weakCount, forceLastEntity, weakLastEntity);
            }

            #region 调试输出

            // Draws each type's points for debugging, force in red and every other type in blue.
            foreach (var pair in PointsOnEntity)
            {
                DebugOutput.ShowPoints("OnDoor",pair.Key == TheType.ForceElePipe ? Color.red : Color.blue, pair.Value.ToArray());
            }

            #endregion
        }

        /// <summary>
        /// Lays out both types so that they can share one door end without overlapping.
        /// </summary>
        private void InitPointsOnEnttiy_Double(Area forceArea, int forceCount, Area weakArea, int weakCount, EntityBase befForceEntity,EntityBase befWeakEntity)
        {
            Vector3 sp_1 = befForceEntity.SimplePosition;
            Vector3 sp_2 = befWeakEntity.SimplePosition;

            // End choice per type: the stored side from EleThroughOnSideMap when it has the type,
            // otherwise whichever door end is nearer in XZ to the previous entity.
            bool isForceGoThroughAtStart;
            bool isWeakGoThroughAtStart;
            if(this.EleThroughOnSideMap == null)
            {
                isForceGoThroughAtStart = (sp_1.XZDistance(this.SidePointToStart) < sp_1.XZDistance(this.SidePointToEnd));
                isWeakGoThroughAtStart = (sp_2.XZDistance(this.SidePointToStart) < sp_2.XZDistance(this.SidePointToEnd));
            }
            else
            {
                if (this.EleThroughOnSideMap.ContainsKey(TheType.ForceElePipe)){
                    isForceGoThroughAtStart = this.EleThroughOnSideMap[TheType.ForceElePipe] == OnSideType.AtStartOrA;
                }
                else
                { 
                    isForceGoThroughAtStart = (sp_1.XZDistance(this.SidePointToStart) < sp_1.XZDistance(this.SidePointToEnd));
                }

                if (this.EleThroughOnSideMap.ContainsKey(TheType.WeakElePipe))
                {
                    isWeakGoThroughAtStart = this.EleThroughOnSideMap[TheType.WeakElePipe] == OnSideType.AtStartOrA;
                }
                else
                {
                    isWeakGoThroughAtStart = (sp_2.XZDistance(this.SidePointToStart) < sp_2.XZDistance(this.SidePointToEnd));
                }
            }
            

            // Which side of the wall line each previous entity lies on, whether it is within half
            // the wall thickness of that line, and whether it lies toward its target area with 90
            // passed as the tolerance; these decide below whether a run is reversed.
            bool isOnWallRight1 = Geometric.IsOnRight(this.OnWall.WallStartPoint,this.OnWall.WallEndPoint, sp_1);
            bool isOnWallRight2 = Geometric.IsOnRight(this.OnWall.WallStartPoint,this.OnWall.WallEndPoint, sp_2);

            bool isOnLineOnWall1 = Geometric.AlmostOnLine(this.OnWall.WallStartPoint, this.OnWall.WallEndPoint, this.OnWall.Thickness * 0.5f, sp_1);
            bool isOnLineOnWall2 = Geometric.AlmostOnLine(this.OnWall.WallStartPoint, this.OnWall.WallEndPoint, this.OnWall.Thickness * 0.5f, sp_2);

            Vector3 forceAreaDir = (this.GetForwardDirTowardArea(forceArea)).normalized;
            Vector3 weakAreaDir = (this.GetForwardDirTowardArea(weakArea)).normalized;

            bool sameDir1 = Geometric.IsDirSame((sp_1 - this.Position).normalized, forceAreaDir,90);
            bool sameDir2 = Geometric.IsDirSame((sp_2 - this.Position).normalized, weakAreaDir,90);
            //只有二者在同一侧时才算
            if (isForceGoThroughAtStart == isWeakGoThroughAtStart)
            {
                // Distance from each previous entity to its nearer door end decides which type
                // takes the slot at the door edge.
                float minDistToDoorEnd1 = Mathf.Min(sp_1.XZDistance(this.SidePointToStart),sp_1.XZDistance(this.SidePointToEnd));
                float minDistToDoorEnd2 = Mathf.Min(sp_2.XZDistance(this.SidePointToStart), sp_2.XZDistance(this.SidePointToEnd));

                Vector3 center = isForceGoThroughAtStart ? this.SidePointToStart : this.SidePointToEnd;
                // dir runs along the wall from the chosen edge toward the door middle:
                // start-to-end from the start edge, end-to-start from the end edge, and the next
                // step pulls center inward by the safe offset.
                Vector3 dir = -(isForceGoThroughAtStart ? this.OnWall.WallStartPoint - this.OnWall.WallEndPoint : this.OnWall.WallEndPoint - this.OnWall.WallStartPoint).normalized;

                center += dir * EngineeringConstant.DoorPipeGoThroughSideSafeOffset;

                // Step between neighbouring points: pipe offset plus pipe radius.
                float offset = EngineeringConstant.EleElvPipeOffset + EngineeringConstant.EleElvPipeR;

                Vector3 startPoint1; 
                Vector3 startPoint2;

                // The type whose previous entity is nearer a door end starts at the edge and the
                // other starts beyond it. Example: force nearer with forceCount 3 puts the weak
                // run's start 3 * offset + EleElvPipeR + EleElvSaveDistance further along dir than
                // the force run's start.
                if (minDistToDoorEnd1 < minDistToDoorEnd2)
                {
                    startPoint1 = center;
                    float distOffset = forceCount * offset + EngineeringConstant.EleElvPipeR + EngineeringConstant.EleElvSaveDistance;
                    startPoint2 = center + dir * distOffset;
                }
                else
                {
                    startPoint2 = center;
                    float distOffset = weakCount * offset + EngineeringConstant.EleElvPipeR + EngineeringConstant.EleElvSaveDistance;
                    startPoint1 = center + dir * distOffset;
                }
                List<Vector3> points1 = PointSequenceUtility.GeneratePointsToward(startPoint1, dir, offset, forceCount);
                // Reverses when an odd number of the flags atStart, onRight and sameDir are true,
                // unless the previous entity is within half the wall thickness of the wall line.
                // Example: start end, left of the wall, not toward the area gives one true flag,
                // so the run is reversed.
                if((((isForceGoThroughAtStart != isOnWallRight1)) != sameDir1) && !isOnLineOnWall1)
                {
                    points1.Reverse();
                }
               

                this.PointsOnEntity.TrickyAdd(TheType.ForceElePipe, points1, true);
 
                List<Vector3> points2 = PointSequenceUtility.GeneratePointsToward(startPoint2, dir, offset, weakCount);
                if (((isWeakGoThroughAtStart != isOnWallRight2) != sameDir2) && !isOnLineOnWall2)
                {
                    points2.Reverse();
                }
                this.PointsOnEntity.TrickyAdd(TheType.WeakElePipe, points2, true);
            }
            else
            {
                // The two types pass different ends and cannot collide, so each is laid out on its
                // own, weak first.
                this.InitPointsOnEntity_Single(weakArea,TheType.WeakElePipe,weakCount);
                this.InitPointsOnEntity_Single(forceArea, TheType.ForceElePipe, forceCount);
            }
        }

        /// <summary>
        /// Lays out count points for one type from its chosen door end, throws FatalError when the
        /// other area has no connecter for the type, and records the chosen end in TypeUseLeft.
        /// </summary>
        private void InitPointsOnEntity_Single(Area area,TheType type,int count)
        {
            List<Area> tmpList = this.AreaOnSide.DeepClone();
            tmpList.Remove(area);
            EntityBase lastEntity = tmpList[0].CloseConnecter.SaveGet(type);
            if(lastEntity == null)
            {
                throw new FatalError("DOORCFBEF");
            }

            Vector3 sp_1 = lastEntity.SimplePosition;
            bool isOnWallRight = Geometric.IsOnRight(this.OnWall.WallStartPoint, this.OnWall.WallEndPoint, sp_1);

            bool isGoThroughAtStart;
            // Same end rule as the joint layout: stored side when present, otherwise the nearer
            // door end.
            if (this.EleThroughOnSideMap == null || !this.EleThroughOnSideMap.ContainsKey(type))
            { 
                 isGoThroughAtStart = (sp_1.XZDistance(this.SidePointToStart) < sp_1.XZDistance(this.SidePointToEnd));
            }
            else
            {
                isGoThroughAtStart = (EleThroughOnSideMap[type] == OnSideType.AtStartOrA);
            }
            this.TypeUseLeft.TrickyAdd(type, isGoThroughAtStart, true);

            Vector3 centerOfPoints = (isGoThroughAtStart ? this.SidePointToStart : this.SidePointToEnd);
            Vector3 dir = -(isGoThroughAtStart ? this.OnWall.WallStartPoint - this.OnWall.WallEndPoint : this.OnWall.WallEndPoint - this.OnWall.WallStartPoint).normalized;

            centerOfPoints += dir * EngineeringConstant.DoorPipeGoThroughSideSafeOffset;

            Vector3 areaDir = (this.GetForwardDirTowardArea(area)).normalized;

            bool sameDir1 = Geometric.IsDirSame((sp_1 - this.Position).normalized, areaDir,90);

            float offset = EngineeringConstant.EleElvPipeOffset + EngineeringConstant.EleElvPipeR;
            List<Vector3> points1 = PointSequenceUtility.GeneratePointsToward(centerOfPoints,dir, offset, count);
            // Same parity rule as the joint layout, but without the exception for an entity near
            // the wall line.
            if( (isGoThroughAtStart != isOnWallRight) != sameDir1)
            {
                points1.Reverse();
            }

            this.PointsOnEntity.TrickyAdd(type, points1,true);
        }

        /// <summary>
        /// Derives, for both types, which door end to pass from the side stored on the previous
        /// connecter; a type whose previous connecter stores nothing keeps its current entry.
        /// </summary>
        public void InitEleThroughOnSideOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            InitEleThroughOnSideOnEntity_Single(forceArea, TheType.ForceElePipe, forceCount);
            InitEleThroughOnSideOnEntity_Single(weakArea, TheType.WeakElePipe, weakCount);
        }

        private void InitEleThroughOnSideOnEntity_Single(Area area, TheType type, int count)
        {
            List<Area> tmpList = this.AreaOnSide.DeepClone();
            tmpList.Remove(area);
            IConnecter lastConnecter = tmpList[0].CloseConnecter.SaveGet(type) as IConnecter;

            // Returns without touching the map when the previous connecter is missing, is not an
            // IConnecter, or has no side for this type.
            if (lastConnecter == null || lastConnecter.EleThroughOnSideMap == null || !lastConnecter.EleThroughOnSideMap.ContainsKey(type))
            {
                return ;
            }

            OnSideType lastOnSide = lastConnecter.EleThroughOnSideMap[type];

            OnSideType newOnSide = OnSideType.Unknown;

            switch (lastOnSide)
            {
                case OnSideType.AtSelfOrMid:
                    newOnSide = InitEleThroughOnSide_AtMid(lastConnecter);
                    break;
                case OnSideType.AtStartOrA:
                    newOnSide = InitEleThroughOnSide_AtStart(lastConnecter);
                    break;
                case OnSideType.AtEndOrB:
                    newOnSide = InitEleThroughOnSide_AtEnd(lastConnecter);
                    break;
                // Any other stored side leaves Unknown, which is still stored; since Unknown is
                // not AtStartOrA, the later layout treats it as the end side.
                default:
                    break;
            }

            // The map is created on first use.
            if(EleThroughOnSideMap == null)
            {
                EleThroughOnSideMap = new Dictionary<TheType, OnSideType>();
            }

            EleThroughOnSideMap.TrickyAdd(type, newOnSide, true);
        }

        /// <summary>
        /// A previous connecter passed at its middle maps to whichever door end is nearer its
        /// position.
        /// </summary>
        private OnSideType InitEleThroughOnSide_AtMid(IConnecter lastConnecter)
        {
            Vector3 center = (lastConnecter as EntityBase).SimplePosition;
            return (center.XZDistance(this.SidePointToStart) < center.XZDistance(this.SidePointToEnd)) ? OnSideType.AtStartOrA : OnSideType.AtEndOrB;
        }

        /// <summary>
        /// Shifts the previous connecter's position toward its wall's start by half its door width,
        /// half its LogicLength for a wall segment, or 1 otherwise, then picks the door end nearer
        /// that point. Example: a previous door 0.8 wide moves 0.4 toward its wall start.
        /// </summary>
        private OnSideType InitEleThroughOnSide_AtStart(IConnecter lastConnecter)
        {
            Vector3 center = (lastConnecter as EntityBase).SimplePosition;
            WallSegment lastWall = (lastConnecter as EntityBase).BaseOnWall;

            float offset = 1f;
            if (lastConnecter is Door) {
                offset = (lastConnecter as Door).DoorWidth * 0.5f;
            }
            if (lastConnecter is WallSegment)
            {
                offset = (lastConnecter as WallSegment).LogicLength * 0.5f;
            }

            center += (lastWall.WallStartPoint - lastWall.WallEndPoint).normalized * offset;
            return (center.XZDistance(this.SidePointToStart) < center.XZDistance(this.SidePointToEnd)) ? OnSideType.AtStartOrA : OnSideType.AtEndOrB;
        }

        /// <summary>
        /// Mirror of the start case, shifting the previous position toward its wall's end instead.
        /// </summary>
        private OnSideType InitEleThroughOnSide_AtEnd(IConnecter lastConnecter)
        {
            Vector3 center = (lastConnecter as EntityBase).SimplePosition;
            WallSegment lastWall = (lastConnecter as EntityBase).BaseOnWall;

            float offset = 1f;
            if (lastConnecter is Door)
            {
                offset = (lastConnecter as Door).DoorWidth * 0.5f;
            }
            if (lastConnecter is WallSegment)
            {
                offset = (lastConnecter as WallSegment).LogicLength * 0.5f;
            }

            center += (lastWall.WallEndPoint - lastWall.WallStartPoint).normalized * offset;

            return (center.XZDistance(this.SidePointToStart) < center.XZDistance(this.SidePointToEnd)) ? OnSideType.AtStartOrA : OnSideType.AtEndOrB;
        }

        //当前门两端的位置
        public Vector3 SidePointToStart { get { Vector3 tmp = (OnWall.WallStartPoint - this.Position.CloneXZ()); tmp = Vector3Extension.IsDirSame(tmp, this.OnWall.WallDir, 10) ? this.OnWall.WallDir : -1 * this.OnWall.WallDir; return this.Position.CloneXZ() + tmp.normalized * this.DoorWidth * 0.5f; } }
        /// <summary>
        /// Uses the same choice of plus or minus WallDir as SidePointToStart, whichever agrees
        /// within 10 with the vector from the door toward WallStartPoint, but steps the other way,
        /// giving the edge half a width away from the wall start; a width of 0.9 puts the two ends
        /// 0.45 either side of Position.
        /// </summary>
        public Vector3 SidePointToEnd { get { Vector3 tmp = (OnWall.WallStartPoint - this.Position.CloneXZ()); tmp = Vector3Extension.IsDirSame(tmp, this.OnWall.WallDir, 10) ? this.OnWall.WallDir : -1 * this.OnWall.WallDir; return this.Position.CloneXZ() - tmp.normalized * this.DoorWidth * 0.5f; } }

        /// <summary>
        /// Fresh list of the wall's left and right areas with nulls dropped, so it holds zero to
        /// two areas and callers may edit it freely.
        /// </summary>
        public List<Area> AreaOnSide { get { List<Area> result = new List<Area>() { OnWall.OnWallLeftArea, OnWall.OnWallRightArea }; for (int i = 0; i < result.Count; i++) { if (result[i] == null) { result.RemoveAt(i); i--; } } return result; } }
        #endregion

        public Dictionary<Vector3, float> BlockCountOnSide { get; set; }
        public Dictionary<Vector3, float> BlockDistanceOnSide { get; set; }

        #region Feature

        /// <summary>
        /// After a same-wall check, the swept rectangle from the entity's center along targetDir,
        /// length long and width wide, and the door's block box are both flattened to 2D, and the
        /// door blocks when any box edge crosses any rectangle edge. A rectangle wholly inside the
        /// box, or the reverse, crosses no edge and gives false.
        /// </summary>
        public bool IsBlocked(EndEntity entityToCheck, Vector3 targetDir, float width, float length, bool useSafeDis)
        {
            //明显的不相干了
            if (entityToCheck.OnWall.Id != this.OnWall.Id)
            {
                return false;
            }
            
            Vector3 rayStart = entityToCheck.GetCenter();
            Vector3 rayEnd = rayStart + targetDir.normalized * length;

            // TurnRight applied to targetDir gives the sideways axis, and the corners are the
            // rectangle's two short ends offset half the width each way.
            Vector3 widthOffsetDir = GeometricConstant.TurnRight * targetDir.normalized;
            Vector3 widthOffsetVec = widthOffsetDir * width * 0.5f;
            Vector3 sideA_1 = rayStart + widthOffsetVec;
            Vector3 sideA_2 = rayStart - widthOffsetVec;
            Vector3 sideB_1 = rayEnd + widthOffsetVec;
            Vector3 sideB_2 = rayEnd - widthOffsetVec;

            WallSegment wallSegment = entityToCheck.OnWall;



            BlockRange range = GetBlockRange();
            Vector3 blockCenter = range.Center;
            float xBlockRange = range.XBlockRange;
            float yBlockRange = range.YBlockRange;
            float zBlockRange = range.ZBlockRange;

            #region 四条射线

            List<List<Vector3>> blockPlane = new List<List<Vector3>>();
            List<List<Vector3>> rays = new List<List<Vector3>>();

            // On an XY-plane wall the box corners vary x and y, otherwise z and y; the rectangle
            // corners go through the same mapping so all edges compare in one 2D plane.
            if (wallSegment.IsWallPlaneXYPlane)
            {
                Vector3 blockLU = blockCenter.Clone();
                blockLU.x += xBlockRange;
                blockLU.y += yBlockRange;

                Vector3 blockRU = blockCenter.Clone();
                blockRU.x -= xBlockRange;
                blockRU.y += yBlockRange;

                Vector3 blockLD = blockCenter.Clone();
                blockLD.x += xBlockRange;
                blockLD.y -= yBlockRange;

                Vector3 blockRD = blockCenter.Clone();
                blockRD.x -= xBlockRange;
                blockRD.y -= yBlockRange;

                blockPlane.Add(new List<Vector3> { blockLU.XYtoXZ(), blockRU.XYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockLU.XYtoXZ(), blockLD.XYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockRU.XYtoXZ(), blockRD.XYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockLD.XYtoXZ(), blockRD.XYtoXZ() });

                rays.Add(new List<Vector3> { sideA_1.XYtoXZ(), sideA_2.XYtoXZ() });
                rays.Add(new List<Vector3> { sideB_1.XYtoXZ(), sideB_2.XYtoXZ() });
                rays.Add(new List<Vector3> { sideB_1.XYtoXZ(), sideA_1.XYtoXZ() });
                rays.Add(new List<Vector3> { sideA_2.XYtoXZ(), sideB_2.XYtoXZ() });

            }
            else
            {
                Vector3 blockLU = blockCenter.Clone();
                // The wall-plane horizontal coordinate is z, which ZYtoXZ maps to x.
                blockLU.z += zBlockRange;
                blockLU.y += yBlockRange;

                Vector3 blockRU = blockCenter.Clone();
                blockRU.z -= zBlockRange;
                blockRU.y += yBlockRange;

                Vector3 blockLD = blockCenter.Clone();
                blockLD.z += zBlockRange;
                blockLD.y = blockLD.y - yBlockRange;

                Vector3 blockRD = blockCenter.Clone();
                blockRD.z -= zBlockRange;
                blockRD.y = blockRD.y - yBlockRange;

                blockPlane.Add(new List<Vector3> { blockLU.ZYtoXZ(), blockRU.ZYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockLU.ZYtoXZ(), blockLD.ZYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockRU.ZYtoXZ(), blockRD.ZYtoXZ() });
                blockPlane.Add(new List<Vector3> { blockLD.ZYtoXZ(), blockRD.ZYtoXZ() });

                rays.Add(new List<Vector3> { sideA_1.ZYtoXZ(), sideA_2.ZYtoXZ() });
                rays.Add(new List<Vector3> { sideB_1.ZYtoXZ(), sideB_2.ZYtoXZ() });
                rays.Add(new List<Vector3> { sideB_1.ZYtoXZ(), sideA_1.ZYtoXZ() });
                rays.Add(new List<Vector3> { sideA_2.ZYtoXZ(), sideB_2.ZYtoXZ() });
            }

            #endregion

            #region 射线相交检测

            // Tests all 16 edge pairs and returns on the first crossing.
            for (int i = 0; i < blockPlane.Count; i++)
            {
                for (int i2 = 0; i2 < rays.Count; i2++)
                {
                    if (Geometric.Meet(blockPlane[i][0], blockPlane[i][1], rays[i2][0], rays[i2][1]))
                    {
                        return true;
                    }
                }
            }

            #endregion

            return false;
        }

        /// <summary>
        /// Half extents of the door: half the height vertically, half the thickness across the wall
        /// and half the width along it. Width goes on z by default and on x when the wall is
        /// parallel to +X within 3; a 0.9 wide door in a 0.24 thick X-aligned wall gives x 0.45 and
        /// z 0.12.
        /// </summary>
        public BlockRange GetBlockRange()
        {
            Vector3 center = Center;
            float halfHeight = DoorHeight * 0.5f;
            float thickness = OnWall.Thickness;
            float xRange = thickness * 0.5f;
            float zRange = DoorWidth * 0.5f;

            if (OnWall.WallDir.IsDirParallel(GeometricConstant.PositiveXDir, 3))
            {
                zRange = thickness * 0.5f;
                xRange = DoorWidth * 0.5f;
            }

            return new BlockRange(center, xRange, halfHeight, zRange, this);
        }

        #endregion

        #region 存取

        internal static readonly string centerKey = "Center";
        internal static readonly string widthKey = "Width";
        internal static readonly string heightKey = "Height";

        /// <summary>
        /// Saved and loaded with the other door fields; defaults to true.
        /// </summary>
        public bool CanPipeGoThrough = true;

        internal static readonly string canPipeThroughKey = "CanPipeGoThrough";

        /// <summary>
        /// Adds Center as a string plus width, height and CanPipeGoThrough to the base JSON under
        /// the keys above.
        /// </summary>
        public override JsonData ToJsonData()
        {
            JsonData jsonData = base.ToJsonData();

            jsonData[centerKey] = Center.Vector3ToString();
            jsonData[widthKey] = DoorWidth;
            jsonData[heightKey] = DoorHeight;
            jsonData[canPipeThroughKey] = CanPipeGoThrough;

            return jsonData;
        }
            
        public override void FromJson(string json)
        {
            this.FromJsonData(JsonMapper.ToObject(json));
        }

        /// <summary>
        /// Unlike the optional ids in the base class, every door key is read without a presence
        /// check; each value goes through ToString and then Convert or StringToVector3.
        /// </summary>
        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            string center = data[centerKey].ToString();
            string widthValue = data[widthKey].ToString();
            string heightValue = data[heightKey].ToString();
            string canPipeThrough = data[canPipeThroughKey].ToString();

            Vector3 _center = center.StringToVector3();
            float _width = Convert.ToSingle(widthValue);
            float _height = Convert.ToSingle(heightValue);
            bool _canPipeThrough = Convert.ToBoolean(canPipeThrough);

            this.Center = _center;
            this.DoorWidth = _width;
            this.DoorHeight = _height;
            this.CanPipeGoThrough = _canPipeThrough;
        }

        #endregion
    }
}
