/*
 * Models one wall as a straight segment between two end points and holds what the routing code
 * needs about it: geometry, thickness, style, the areas to its left and right, the walls at each
 * end, and the entities mounted on it. A wall is first filled with id strings by a constructor or
 * FromJsonData. UpdateReference must then resolve those ids through DataContainer before the
 * list-based members (AreaOnSide, ConnectedWall, GetPointAtWall, the same-side lookups) can return
 * anything useful. InitPointsOnEntity lays out the points where electric pipes pass the wall and
 * stores them in PointsOnEntity and TypeUseLeft. The LastLeft/LastRight offset fields grow as
 * SetLeftType and SetRightType stack pipe types outward from the wall's centerline.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityGeometryHelper;
using UnityEngine;
using WiringAlgo_2_0.AlgoMain.GeneralAlgo;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class WallSegment : StructureEntity, IJsonAble, IUndirectedGraphEdge, IConnecter
    {
        /// <summary>
        /// Stored in JSON as its integer value (Bearing 0, Normal 1, Light 2), so reordering the
        /// members changes what saved data means.
        /// </summary>
        public enum WallStyleEnum
        {
            Bearing, Normal, Light
        }
        #region AreaAcceptPointInit
        /// <summary>
        /// Filled by InitEleThroughOnSideOnEntity with the wall end that each electric pipe type
        /// passes.
        /// </summary>
        public Dictionary<TheType, OnSideType> EleThroughOnSideMap { get; set; } = new Dictionary<TheType, OnSideType>();
        /// <summary>
        /// Pass-through points per pipe type, written by InitPointsOnEntity and its helpers.
        /// </summary>
        public Dictionary<TheType, List<Vector3>> PointsOnEntity { get; set; } = new Dictionary<TheType, List<Vector3>>();
        /// <summary>
        /// Has no initializer, so it stays null until something assigns it.
        /// </summary>
        public Dictionary<TheType, List<ConnectPoint>> PointsOnPlane { get; set; }
        /// <summary>
        /// Set only by InitPointsOnEntity_Single: true when the previous connecter is nearer
        /// WallStartPoint than WallEndPoint. The two-type layout in InitPointsOnEnttiy_Double does
        /// not write it.
        /// </summary>
        public Dictionary<TheType, bool> TypeUseLeft { get; set; } = new Dictionary<TheType, bool>();
        #endregion

        #region VariableAcceptPointInit
        public Dictionary<TheType, bool> SideMap = new Dictionary<TheType, bool>();
        #endregion
        public bool CanPipeGoThrough = true;

        #region Algorithm Helper Functions
        // Algo位置初始化
        public void InitPointsOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            // AreaOnSide builds a new list on each read, so Remove changes only this copy and
            // leaves the area on the other side first. The wall needs an area besides forceArea,
            // or the [0] index throws.
            List<Area> forceRemainder = AreaOnSide;
            forceRemainder.Remove(forceArea);
            // The before-connecters are looked up here even though only the two-type layout uses
            // them.
            EntityBase befForceEntity = forceRemainder[0].CloseConnecter.SaveGet(TheType.ForceElePipe);
            List<Area> weakRemainder = AreaOnSide;
            weakRemainder.Remove(weakArea);
            EntityBase befWeakEntity = weakRemainder[0].CloseConnecter.SaveGet(TheType.WeakElePipe);

            // A zero count means that type needs no pipes, so only the other type is laid out. If
            // both counts are zero, both single calls run with count 0.
            if (forceCount == 0 || weakCount == 0)
            {
                if (forceCount == 0) { InitPointsOnEntity_Single(weakArea, TheType.WeakElePipe, weakCount); }
                if (weakCount == 0) { InitPointsOnEntity_Single(forceArea, TheType.ForceElePipe, forceCount); }
            }
            else
            {
                // Both types are present, so their point runs must be placed so they do not
                // overlap.
                InitPointsOnEnttiy_Double(forceArea, forceCount, weakArea, weakCount, befForceEntity, befWeakEntity);
            }
            // Debug display only: force pipes in red and the other type in blue.
            foreach (var kp in PointsOnEntity) { DebugOutput.ShowPoints("OnDoor", kp.Key == TheType.ForceElePipe ? Color.red : Color.blue, kp.Value.ToArray()); }
        }

        /// <summary>
        /// Lays out force and weak pipe points together when both previous connecters sit nearer
        /// the same wall end; otherwise it lays each type out on its own.
        /// </summary>
        private void InitPointsOnEnttiy_Double(Area forceArea, int forceCount, Area weakArea, int weakCount,
            EntityBase befForceEntity, EntityBase befWeakEntity)
        {
            // Unlike the single path, this throws before looking at either side if either
            // connecter is missing.
            if (befForceEntity == null || befWeakEntity == null) { throw new FatalError("[WallSeg][DoublePointIniter]Cant find connector for Before Area!"); }
            var forceBefPoint = befForceEntity.SimplePosition;
            var weakBefPoint = befWeakEntity.SimplePosition;

            // True when the previous connecter is nearer the start end. A tie counts as the end.
            var forceBefIsStart = forceBefPoint.XZDistance(WallStartPoint) < forceBefPoint.XZDistance(WallEndPoint);
            var weakBefIsStart = weakBefPoint.XZDistance(WallStartPoint) < weakBefPoint.XZDistance(WallEndPoint);

            var forceBefIsRight = Geometric.IsOnRight(WallStartPoint, WallEndPoint, forceBefPoint);
            var weakBefIsRight = Geometric.IsOnRight(WallStartPoint, WallEndPoint, weakBefPoint);

            // The direction from the wall's middle to the previous connecter is compared below
            // with the wall's forward direction toward the target area, using a tolerance of 90.
            var forceInWallDir = (forceBefPoint - WallCenterPoint).normalized;
            var weakInWallDir = (weakBefPoint - WallCenterPoint).normalized;

            var forceOnWallDir = GetForwardDirTowardArea(forceArea).normalized;
            var weakOnWallDir = GetForwardDirTowardArea(weakArea).normalized;

            var forceIsTowardArea = Geometric.IsDirSame(forceInWallDir, forceOnWallDir, 90f);
            var weakIsTowardArea = Geometric.IsDirSame(weakInWallDir, weakOnWallDir, 90f);


            // Both runs start from the same end, so one is pushed further inward past the other's
            // run.
            if (forceBefIsStart == weakBefIsStart)
            {
                var forceInWallMinDis = Mathf.Min(forceBefPoint.XZDistance(WallStartPoint), forceBefPoint.XZDistance(WallEndPoint));
                var weakInWallMinDis = Mathf.Min(weakBefPoint.XZDistance(WallStartPoint), weakBefPoint.XZDistance(WallEndPoint));

                var start = (forceBefIsStart ? WallStartPoint : WallEndPoint);
                // The end-outward direction is negated so that it points back toward the wall's
                // middle. The start is then moved inward by the door side offset.
                var safeDir = -(forceBefIsStart ? (WallStartPoint - WallEndPoint) : (WallEndPoint - WallStartPoint)).normalized;
                start += safeDir * EngineeringConstant.DoorPipeGoThroughSideSafeOffset;

                var pipeOffset = EngineeringConstant.EleElvPipeOffset + EngineeringConstant.EleElvPipeR;

                var forceStart = default(Vector3);
                var weakStart = default(Vector3);

                // The type whose previous connecter is closer to its nearest end takes the slot at
                // the end. For example, with forceCount 3 and step p, the weak run starts 3p +
                // EleElvPipeR + EleElvSaveDistance further in.
                if (forceInWallMinDis < weakInWallMinDis)
                {
                    forceStart = start;
                    var safeDis = forceCount * pipeOffset + EngineeringConstant.EleElvPipeR + EngineeringConstant.EleElvSaveDistance;
                    weakStart = start + safeDir * safeDis;
                }
                else
                {
                    weakStart = start;
                    var safeDis = weakCount * pipeOffset + EngineeringConstant.EleElvPipeR + EngineeringConstant.EleElvSaveDistance;
                    forceStart = start + safeDir * safeDis;
                }

                // The force run is generated from forceStart along safeDir with spacing pipeOffset
                // and forceCount as the count.
                var forcePoints = PointSequenceUtility.GeneratePointsToward(forceStart, safeDir, pipeOffset, forceCount);
                // The condition is a three-way XOR, so the order is reversed when an odd number of
                // these are true: before-point at start, before-point on the right, facing toward
                // the area.
                if ((forceBefIsStart != forceBefIsRight) != forceIsTowardArea) { forcePoints.Reverse(); }
                PointsOnEntity.TrickyAdd(TheType.ForceElePipe, forcePoints);

                var weakPoints = PointSequenceUtility.GeneratePointsToward(weakStart, safeDir, pipeOffset, weakCount);
                if ((weakBefIsStart != weakBefIsRight) != weakIsTowardArea) { weakPoints.Reverse(); }
                PointsOnEntity.TrickyAdd(TheType.WeakElePipe, weakPoints);
            }
            else
            {
                // The ends differ, so the runs cannot collide and each type is laid out from its
                // own end. Each call looks up its before-connecter again and throws with its own
                // message if none is found.
                InitPointsOnEntity_Single(weakArea, TheType.WeakElePipe, weakCount);
                InitPointsOnEntity_Single(forceArea, TheType.ForceElePipe, forceCount);
            }
        }

        // 强电弱电统一接口
        private void InitPointsOnEntity_Single(Area area, TheType type, int count)
        {
            // The area passed in is removed from a fresh copy of the side areas, which leaves the
            // area on the other side. That area's connecter for this type gives the end the pipes
            // start from.
            List<Area> remainder = AreaOnSide;
            remainder.Remove(area);
            Area befArea = remainder[0];
            EntityBase befEntity = befArea.CloseConnecter.SaveGet(type);
            if (befEntity == null) { throw new FatalError("[WallSeg][SiglePointIniter]Cant find connector for Before Area! Type: " + type + " BefArea: " + befArea); }
            var befPoint = befEntity.SimplePosition;
            var isStart = befPoint.XZDistance(WallStartPoint) < befPoint.XZDistance(WallEndPoint);

            // Dictionary.Add throws when the type is already present, so this can run only once
            // per type on a wall. The same holds for the PointsOnEntity.Add below.
            TypeUseLeft.Add(type, isStart);
            var start = (isStart ? WallStartPoint : WallEndPoint);
            // The minus sign turns the outward end-direction back toward the wall's middle, so the
            // points step inward from the chosen end, as in the two-type layout.
            var safeDir = -(isStart ? (WallStartPoint - WallEndPoint) : (WallEndPoint - WallStartPoint)).normalized;
            // This uses the wall side offset, while the two-type path uses the door offset.
            start += safeDir * EngineeringConstant.WallPipeGoThroughSideSafeOffset;
            var pipeOffset = EngineeringConstant.EleElvPipeOffset + EngineeringConstant.EleElvPipeR;
            PointsOnEntity.Add(type, PointSequenceUtility.GeneratePointsToward(start, safeDir, pipeOffset, count));
        }

        /// <summary>
        /// Records, per pipe type, the wall end the pipes pass: the end nearer to the previous
        /// connecter in the area on the other side. Without one nothing is set, as on Door.
        /// </summary>
        public void InitEleThroughOnSideOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            InitEleThroughOnSideOnEntity_Single(forceArea, TheType.ForceElePipe);
            InitEleThroughOnSideOnEntity_Single(weakArea, TheType.WeakElePipe);
        }

        private void InitEleThroughOnSideOnEntity_Single(Area area, TheType type)
        {
            // Works on a fresh copy from AreaOnSide, as in the point initializers. An empty
            // remainder makes the [0] index throw.
            List<Area> remainder = AreaOnSide;
            remainder.Remove(area);
            EntityBase befEntity = remainder[0].CloseConnecter.SaveGet(type);
            if (befEntity == null)
            {
                return;
            }
            var befPoint = befEntity.SimplePosition;
            var isStart = befPoint.XZDistance(WallStartPoint) < befPoint.XZDistance(WallEndPoint);
            // OnSideType is picked by the same nearer-end test as the point layout, with a tie
            // counting as the end.
            EleThroughOnSideMap.TrickyAdd(type, isStart ? OnSideType.AtStartOrA : OnSideType.AtEndOrB);
        }
        #endregion
        #region Data
        /// <summary>
        /// These key strings name the JSON fields read and written by FromJsonData and ToJsonData.
        /// Changing one stops saved data from loading.
        /// </summary>
        internal static readonly string typeKey = "WallType";
        internal static readonly string startKey = "WallStartPoint";
        internal static readonly string endKey = "WallEndPoint";
        internal static readonly string thicknessKey = "Thickness";
        /// <summary>
        /// This key holds the length in meters, written through MaxTranslotInM and not the
        /// millimeter field.
        /// </summary>
        internal static readonly string maxTranslotKey = "MaxTranslotInM";
        internal static readonly string wallBtnPointsKey = "WallBtnPoints";
        internal static readonly string wallAtStartKey = "WallAtStartIds";
        internal static readonly string wallAtEndKey = "WallAtEndIds";
        internal static readonly string areaKey = "InAreaId";
        internal static readonly string leftAreaKey = "LeftAreaId";
        internal static readonly string rightAreaKey = "RightAreaId";

        internal static readonly string onWallStructureIds = "OnWallStructureIds";
        internal static readonly string onWallLeftEndEntitiesIds = "OnWallLeftEndEntitiesIds";
        internal static readonly string onWallRightEndEntitiesIds = "OnWallRightEndEntitiesIds";
        internal static readonly string expMap = "ExpMap";
        internal static readonly string isConnectWall = "IsConnectWall";
        internal static readonly string connectWallIdsStr = "ConnectWallIds";
        internal static readonly string wallStyleKey = "WallStyle";

        /// <summary>
        /// A default expression for the main-wall water weighting, built from named variables by
        /// WallPowerExpressionMaker. GetExpressionFor returns it when ExpMap has no usable
        /// WaterMainWall entry. The numbers are formatted with ToString, which uses the current
        /// culture's decimal separator.
        /// </summary>
        public static readonly string wallDefaultWaterPowerExp =
            WallPowerExpressionMaker.AddExp(
                WallPowerExpressionMaker.AddExp(
                    WallPowerExpressionMaker.AddExp(
                        WallPowerExpressionMaker.AddExp(
                            WallPowerExpressionMaker.MultiplyExp(
                                WallPowerExpressionMaker.RightBracket(
                                    WallPowerExpressionMaker.SubtractExp(
                                        WallPowerExpressionMaker.LeftBracket(WallPowerExpressionMaker.Start(), 1.01.ToString()),
                                        "NormalWallLength")),
                                0.1f.ToString()),
                            "WallHaveCold"),
                        "WallHaveHot"),
                    "IsParallelWallHaveWater"),
                WallPowerExpressionMaker.MultiplyExp(
                    WallPowerExpressionMaker.Brackets(WallPowerExpressionMaker.AddExp("ConnectWallsHaveCold", "ConnectWallsHaveHot")),
                    WallPowerExpressionMaker.Brackets(WallPowerExpressionMaker.SubtractExp("1", "NormalWallLength"))));

        /// <summary>
        /// The default side expression returned by GetExpressionFor for both the left and the right
        /// water side when ExpMap has no usable entry.
        /// </summary>
        public static readonly string wallDefaultSidePowerExp =
            WallPowerExpressionMaker.AddExp(
                WallPowerExpressionMaker.MultiplyExp(
                    WallPowerExpressionMaker.MultiplyExp(
                        WallPowerExpressionMaker.Start("SideHaveArea"),
                        WallPowerExpressionMaker.Brackets(
                            WallPowerExpressionMaker.AddExp(
                                WallPowerExpressionMaker.AddExp(
                                    WallPowerExpressionMaker.AddExp(
                                        WallPowerExpressionMaker.AddExp(
                                            WallPowerExpressionMaker.AddExp(
                                                WallPowerExpressionMaker.AddExp(
                                                    WallPowerExpressionMaker.AddExp(
                                                        WallPowerExpressionMaker.AddExp("SideHaveCold", "SideHaveHot"),
                                                        "SideHotCount"),
                                                    "SideColdCount"),
                                                "SideAreaIsPublic"),
                                            "SideAreaHaveCold"),
                                        "SideAreaHaveHot"),
                                    "SideAreaHotCount"),
                                "SideAreaColdCount"))),
                    WallPowerExpressionMaker.Brackets(WallPowerExpressionMaker.AddExp(WallPowerExpressionMaker.Start("1"), "UseSameSideAsCold"))),
                WallPowerExpressionMaker.Brackets(WallPowerExpressionMaker.MultiplyExp("1", "SideHaveArea")));

        public WallStyleEnum WallStyle;
        /// <summary>
        /// Can be null, for example after the short constructor; GetExpressionFor guards against
        /// that with ?.
        /// </summary>
        public Dictionary<WallPowerConfig.ExpType, string> ExpMap;
        public WallType Type;
        public Vector3 WallStartPoint, WallEndPoint;
        /// <summary>
        /// When this is zero, RectHeadEdge draws a 0.24 wide rectangle, and the offset methods
        /// start at zero from the centerline.
        /// </summary>
        public float Thickness;
        public List<Vector3> WallBtnPoints;

        /// <summary>
        /// The value is kept in millimeters; MaxTranslotInM reads and writes it in meters.
        /// </summary>
        public float MaxTranslotInMM;

        /// <summary>
        /// A lazy cache behind Points.
        /// </summary>
        private List<Vector3> points;

        #region WallOffsetVars
        /// <summary>
        /// The last pipe type stacked on each side and its running distance from the centerline. An
        /// offset of exactly 0 means "not started yet" and is replaced by half the thickness on
        /// first use.
        /// </summary>
        public TheType LastRightType = TheType.Wall;
        public TheType LastLeftType = TheType.Wall;
        public float LastLeftOffset;
        public float LastRightOffset;
        #endregion

        public bool IsConnectWall;
        /// <summary>
        /// Replaced from JSON only when the key is present; otherwise it stays an empty list.
        /// </summary>
        public List<string> ConnectWallIds = new List<string>();

        #region RefData
        /// <summary>
        /// Ids are the persisted form. The object lists below stay null until UpdateReference
        /// resolves them.
        /// </summary>
        public List<string> WallAtStartId;
        public List<string> WallAtEndId;
        public string InAreaId;
        public string OnWallLeftAreaId;
        public string OnWallRightAreaId;


        public List<string> OnWallStructuresId;
        public List<string> OnWallLeftEndEntitiesId;
        public List<string> OnWallRightEndEntitiesId;

        public List<WallSegment> WallAtStart;
        public List<WallSegment> WallAtEnd;
        public Area InArea;
        public Area OnWallLeftArea;
        public Area OnWallRightArea;
        public List<StructureEntity> OnWallStructures;
        public List<EndEntity> OnWallLeftEndEntities;
        public List<EndEntity> OnWallRightEndEntities;

        public float CurrentPower;
        #endregion
        #endregion
        #region Properties
        public Vector3 WallCenterPoint { get { return (WallStartPoint + WallEndPoint) * 0.5f; } }
        /// <summary>
        /// For example, setting 2.5 stores 2500 in MaxTranslotInMM, and reading gives 2.5 back.
        /// </summary>
        public float MaxTranslotInM { get { return MaxTranslotInMM * 0.001f; } set { MaxTranslotInMM = value * 1000f; } }
        public List<Vector3> Points
        {
            // Built on first read from the two ends, and rebuilt only when null or empty. Later
            // changes to WallStartPoint or WallEndPoint are not reflected once it is filled.
            get
            {
                if (points.IsEmptyOrNull())
                {
                    points = new List<Vector3>() { WallStartPoint, WallEndPoint };
                }
                return points;
            }
        }

        private bool isWaterType(TheType type)
        {
            // Water types get a fixed distance from the wall and do not use the stacked offsets.
            return type.EqualAny(TheType.HotWaterPipe, TheType.CycHotPipe, TheType.ColdWaterPipe, TheType.PrefilterWaterPipe);
        }

        /// <summary>
        /// Returns the distance from the centerline at which the next pipe of the given type would
        /// sit on the left, without recording it. For example, with Thickness 0.2 and no prior
        /// stacking, the result is 0.1 plus the mapping value from LastLeftType to type.
        /// </summary>
        public float GetLastLeftOffset(TheType type)
        {
            // A water type returns its own pop distance plus half the thickness and does not
            // initialize the offset.
            if (isWaterType(type)) { return DistanceOffset.GetWaterPop(type) + Thickness * 0.5f; }
            if (LastLeftOffset.Equals(0f)) { LastLeftOffset = Thickness * 0.5f; }
            // The mapping is indexed by previous type and then next type, so it gives the spacing
            // between neighboring pipe types.
            return LastLeftOffset + DistanceOffset.DefaultMapping[LastLeftType][type];
        }

        public float GetLastRightOffset(TheType type)
        {
            if (isWaterType(type)) { return DistanceOffset.GetWaterPop(type) + Thickness * 0.5f; }
            if (LastRightOffset.Equals(0f)) { LastRightOffset = Thickness * 0.5f; }
            return LastRightOffset + DistanceOffset.DefaultMapping[LastRightType][type];
        }


        /// <summary>
        /// Commits a type on the left: the running offset grows by the spacing from the previous
        /// type, and the new type becomes the previous one for the next call. Unlike the getters,
        /// water types are not treated specially here.
        /// </summary>
        public void SetLeftType(TheType nextType)
        {
            if (LastLeftOffset.Equals(0f)) { LastLeftOffset = Thickness * 0.5f; }
            LastLeftOffset += DistanceOffset.DefaultMapping[LastLeftType][nextType];
            LastLeftType = nextType;
        }

        public void SetRightType(TheType nextType)
        {
            if (LastRightOffset.Equals(0f)) { LastRightOffset = Thickness * 0.5f; }
            LastRightOffset += DistanceOffset.DefaultMapping[LastRightType][nextType];
            LastRightType = nextType;
        }

        /// <summary>
        /// Gives the point at the start end, moved left by the offset the next type would take. It
        /// does not change the stacked state apart from the first-use initialization.
        /// </summary>
        public Vector3 GetCurrentStartLeft(TheType nextType)
        {
            if (LastLeftOffset.Equals(0f)) { LastLeftOffset = Thickness * 0.5f; }
            float leftDis = LastLeftOffset + DistanceOffset.DefaultMapping[LastLeftType][nextType];
            if (isWaterType(nextType))
            {
                leftDis = DistanceOffset.GetWaterPop(nextType) + Thickness * 0.5f;
            }
            return WallStartPoint + leftDis * WallLeftDir;
        }

        /// <summary>
        /// Mirrors GetCurrentStartLeft on the right side.
        /// </summary>
        public Vector3 GetCurrentStartRight(TheType nextType)
        {
            if (LastRightOffset.Equals(0f)) { LastRightOffset = Thickness * 0.5f; }
            var rightDis = LastRightOffset + DistanceOffset.DefaultMapping[LastRightType][nextType];
            if (isWaterType(nextType)) { rightDis = DistanceOffset.GetWaterPop(nextType) + Thickness * 0.5f; }

            return WallStartPoint + rightDis * WallRightDir;
        }

        /// <summary>
        /// The same distance rule as GetCurrentStartLeft, applied at WallEndPoint.
        /// </summary>
        public Vector3 GetCurrentEndLeft(TheType nextType)
        {
            if (LastLeftOffset.Equals(0f)) { LastLeftOffset = Thickness * 0.5f; }
            var leftDis = LastLeftOffset + DistanceOffset.DefaultMapping[LastLeftType][nextType];
            if (isWaterType(nextType)) { leftDis = DistanceOffset.GetWaterPop(nextType) + Thickness * 0.5f; }

            return WallEndPoint + leftDis * WallLeftDir;
        }

        /// <summary>
        /// The same distance rule as GetCurrentStartRight, applied at WallEndPoint.
        /// </summary>
        public Vector3 GetCurrentEndRight(TheType nextType)
        {
            if (LastRightOffset.Equals(0f)) { LastRightOffset = Thickness * 0.5f; }
            var rightDis = LastRightOffset + DistanceOffset.DefaultMapping[LastRightType][nextType];
            if (isWaterType(nextType)) { rightDis = DistanceOffset.GetWaterPop(nextType) + Thickness * 0.5f; }

            return WallEndPoint + rightDis * WallRightDir;
        }

        /// <summary>
        /// Gives the wall's footprint rectangle as four corners in loop order: start on the right,
        /// start on the left, end on the left, end on the right. Each corner sits half the
        /// thickness from the centerline, for example 0.1 with Thickness 0.2. It reads the cached
        /// Points, so it follows the ends as they were when Points was first filled.
        /// </summary>
        public List<Vector3> RectHeadEdge
        {
            get
            {
                var wallDir = (Points[1] - Points[0]).normalized;
                var offsetDir = (GeometricConstant.TurnRight * wallDir);
                return new List<Vector3>() { Points[0] + offsetDir * 0.5f * (Thickness.Equals(0f) ? 0.24f : Thickness),
                                             Points[0] - offsetDir * 0.5f * (Thickness.Equals(0f) ? 0.24f : Thickness),
                                             Points[1] - offsetDir * 0.5f * (Thickness.Equals(0f) ? 0.24f : Thickness),
                                             Points[1] + offsetDir * 0.5f * (Thickness.Equals(0f) ? 0.24f : Thickness)};
            }
        }

        /// <summary>
        /// 墙的方向
        /// </summary>
        public Vector3 WallDir { get { return (WallEndPoint - WallStartPoint).normalized; } }
        /// <summary>
        /// 墙的左侧
        /// </summary>
        public Vector3 WallLeftDir { get { return GeometricConstant.TurnLeft * WallDir; } }
        /// <summary>
        /// The perpendicular opposite WallLeftDir, rotated from WallDir by
        /// GeometricConstant.TurnRight.
        /// </summary>
        public Vector3 WallRightDir { get { return GeometricConstant.TurnRight * WallDir; } }
        /// <summary>
        /// 墙的逻辑长度 平面长度
        /// </summary>
        public float LogicLength { get { return WallEndPoint.XZDistance(WallStartPoint); } }

        /// <summary>
        /// 墙两端的全部的墙
        /// </summary>
        public List<WallSegment> ConnectedWall { get { var list = new List<WallSegment>(); list.AppendNoDup(WallAtStart); list.AppendNoDup(WallAtEnd); return list; } }
        /// <summary>
        /// 墙两侧的全部房间
        /// </summary>
        public List<Area> AreaOnSide
        {
            // A new list is built on each read, left area first, leaving out whichever side is
            // null. Callers may remove items without changing the wall.
            get
            {
                var list = new List<Area>();
                if (OnWallLeftArea != null) list.Add(OnWallLeftArea);
                if (OnWallRightArea != null) list.Add(OnWallRightArea);
                return list;
            }
        }
        #endregion
        #region For Graph Search
        /// <summary>
        /// The graph nodes at this edge's two ends, set from outside for graph search.
        /// </summary>
        public IUndirectedGraphNode NodeAtStart { get; set; }

        public IUndirectedGraphNode NodeAtEnd { get; set; }
        #endregion
        #region  Json

        internal WallSegment() { }

        /// <summary>
        /// Calls the base JSON constructor and then this class's FromJsonData.
        /// </summary>
        internal WallSegment(JsonData data) : base(data) { this.FromJsonData(data); }

        /// <summary>
        /// Leaves WallAtStartId, WallAtEndId and ExpMap null and the area ids empty.
        /// </summary>
        public WallSegment(string id, WallType type, Vector3 wallStartPoint, Vector3 wallEndPoint,
            float thickness, List<Vector3> wallBtnPoints) : base(id)
        {
            this.Type = type;
            this.WallStartPoint = wallStartPoint;
            this.WallEndPoint = wallEndPoint;
            this.Thickness = thickness;
            this.WallBtnPoints = wallBtnPoints;
            this.InAreaId = string.Empty;
            this.OnWallLeftAreaId = string.Empty;
            this.OnWallRightAreaId = string.Empty;
            this.OnWallStructuresId = new List<string>();
            this.OnWallLeftEndEntitiesId = new List<string>();
            this.OnWallRightEndEntitiesId = new List<string>();
        }

        public WallSegment(string id, WallType type, Vector3 wallStartPoint, Vector3 wallEndPoint,
            float thickness, List<Vector3> wallBtnPoints, List<string> wallAtStartId,
            List<string> wallAtEndId, string inAreaId, string onWallLeftAreaId, string onWallRightAreaId,
            List<string> onWallStructuresId, List<string> onWallLeftEndEntitiesId, List<string> onWallRightEndEntitiesId)
            : base(id)
        {
            this.Type = type;
            this.WallStartPoint = wallStartPoint;
            this.WallEndPoint = wallEndPoint;
            this.Thickness = thickness;
            this.WallBtnPoints = wallBtnPoints;
            this.WallAtStartId = wallAtStartId;
            this.WallAtEndId = wallAtEndId;
            this.InAreaId = inAreaId;
            this.OnWallLeftAreaId = onWallLeftAreaId;
            this.OnWallRightAreaId = onWallRightAreaId;
            this.OnWallStructuresId = onWallStructuresId;
            this.OnWallLeftEndEntitiesId = onWallLeftEndEntitiesId;
            this.OnWallRightEndEntitiesId = onWallRightEndEntitiesId;
        }

        /// <summary>
        /// Because `new` hides rather than overrides, a call through a StructureEntity reference
        /// runs the base version and writes no wall fields.
        /// </summary>
        public new JsonData ToJsonData()
        {
            var data = base.ToJsonData();
            data[typeKey] = (int)Type;
            data[startKey] = WallStartPoint.Vector3ToString();
            data[endKey] = WallEndPoint.Vector3ToString();
            // LitJson JsonData has no float conversion, so the float values are widened to double.
            data[thicknessKey] = (double)Thickness;
            data[maxTranslotKey] = (double)MaxTranslotInM;
            data[wallBtnPointsKey] = WallBtnPoints.Vector3ListToString();
            data[wallAtStartKey] = WallAtStartId.ToJsonData();
            data[wallAtEndKey] = WallAtEndId.ToJsonData();
            data[areaKey] = InAreaId;
            data[leftAreaKey] = OnWallLeftAreaId;
            data[rightAreaKey] = OnWallRightAreaId;
            data[onWallStructureIds] = OnWallStructuresId.ToJsonData();
            data[onWallLeftEndEntitiesIds] = OnWallLeftEndEntitiesId.ToJsonData();
            data[onWallRightEndEntitiesIds] = OnWallRightEndEntitiesId.ToJsonData();
            data[isConnectWall] = IsConnectWall;
            // Enum keys are stored as their integer values, which FromJsonData parses back with
            // int.Parse.
            var expMapData = ExpMap.ToJsonData<WallPowerConfig.ExpType, string>(
                new Delegates.ToJsonData<WallPowerConfig.ExpType>(key => (JsonData)(int)key),
                new Delegates.ToJsonData<string>(value => (JsonData)value));
            data[expMap] = expMapData;
            data[connectWallIdsStr] = ConnectWallIds.ToJsonData<string>(new Delegates.ToJsonData<string>(wallId => (JsonData)wallId));
            // The style is stored as the string of its integer, and it is read back through
            // Convert.ToInt32.
            data[wallStyleKey] = ((int)WallStyle).ToString();
            return data;
        }

        public void FromJson(string json)
        {
            FromJsonData(JsonMapper.ToObject(json));
        }

        /// <summary>
        /// Hidden with `new`, like ToJsonData, so it runs only through a WallSegment reference.
        /// </summary>
        public new void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            // A missing required key makes the LitJson indexer throw here, before any wall field
            // is set. The base fields have already been read by this point.
            string typeStr = data[typeKey].ToString();
            string startStr = data[startKey].ToString();
            string endStr = data[endKey].ToString();
            string thicknessStr = data[thicknessKey].ToString();
            string maxTranslotStr = data[maxTranslotKey].ToString();
            string wallBtnPointsStr = data[wallBtnPointsKey].ToString();
            JsonData wallAtStartData = data[wallAtStartKey];
            JsonData wallAtEndData = data[wallAtEndKey];
            string inAreaIdStr = data[areaKey].ToString();
            string leftAreaIdStr = data[leftAreaKey].ToString();
            string rightAreaIdStr = data[rightAreaKey].ToString();
            JsonData onWallStructuresData = data[onWallStructureIds];
            JsonData onWallRightEndEntitiesData = data[onWallRightEndEntitiesIds];
            JsonData onWallLeftEndEntitiesData = data[onWallLeftEndEntitiesIds];
            JsonData expMapData = data[expMap];
            // An input without its own style key gives the style in the wall type key.
            string wallStyleStr = (data.Keys.Contains(wallStyleKey) ? data[wallStyleKey] : data[typeKey]).ToString();

            // IsConnectWall and ConnectWallIds are optional and are set before the conversions
            // below, so a later parse failure leaves these two updated.
            if (data.Keys.Contains(isConnectWall))
            {
                IsConnectWall = Convert.ToBoolean(data[isConnectWall].ToString());
            }
            if (data.Keys.Contains(connectWallIdsStr))
            {
                ConnectWallIds = data[connectWallIdsStr].ToStringList();
            }

            // Values are parsed into locals first, so a conversion failure leaves the rest of the
            // wall's fields as they were.
            var wallType = (WallType)Convert.ToInt32(typeStr);
            var wallStartPoint = startStr.StringToVector3();
            var wallEndPoint = endStr.StringToVector3();
            var thickness = Convert.ToSingle(thicknessStr);
            var maxTranslotInM = Convert.ToSingle(maxTranslotStr);
            var wallBtnPoints = wallBtnPointsStr.StringToVector3List();
            var wallAtStartId = wallAtStartData.ToStringList();
            var wallAtEndId = wallAtEndData.ToStringList();
            var onWallStructuresId = onWallStructuresData.ToStringList();
            var onWallLeftEndEntitiesId = onWallLeftEndEntitiesData.ToStringList();
            var onWallRightEndEntitiesId = onWallRightEndEntitiesData.ToStringList();
            var expressionMap = expMapData.ToDictionary<WallPowerConfig.ExpType, string>(
                new Delegates.ToObject<WallPowerConfig.ExpType>(key => (WallPowerConfig.ExpType)int.Parse(key.ToString())),
                new Delegates.ToObject<string>(value => value.ToString()));
            var wallStyle = (WallStyleEnum)Convert.ToInt32(wallStyleStr);

            this.Type = wallType;
            this.WallStartPoint = wallStartPoint;
            this.WallEndPoint = wallEndPoint;
            this.Thickness = thickness;
            this.MaxTranslotInM = maxTranslotInM;
            this.WallBtnPoints = wallBtnPoints;
            this.WallAtStartId = wallAtStartId;
            this.WallAtEndId = wallAtEndId;
            this.InAreaId = inAreaIdStr;
            this.OnWallLeftAreaId = leftAreaIdStr;
            this.OnWallRightAreaId = rightAreaIdStr;
            this.OnWallStructuresId = onWallStructuresId;
            this.OnWallLeftEndEntitiesId = onWallLeftEndEntitiesId;
            this.OnWallRightEndEntitiesId = onWallRightEndEntitiesId;
            this.ExpMap = expressionMap;
            this.WallStyle = wallStyle;
        }

        /// <summary>
        /// Needs DataContainer to already hold all walls, areas and entities, because ids are
        /// resolved by lookup. Hidden with `new`, like the JSON methods.
        /// </summary>
        public new void UpdateReference()
        {
            base.UpdateReference();
            this.WallAtEnd = DataContainer.Instance.GetWallsById(WallAtEndId);
            this.WallAtStart = DataContainer.Instance.GetWallsById(WallAtStartId);
            this.InArea = DataContainer.Instance.AllAreas.FindByID(InAreaId);
            this.OnWallLeftArea = DataContainer.Instance.AllAreas.FindByID(OnWallLeftAreaId);
            this.OnWallRightArea = DataContainer.Instance.AllAreas.FindByID(OnWallRightAreaId);
            this.OnWallStructures = DataContainer.Instance.GetStructureEntitiesById(OnWallStructuresId);
            this.UpdateOnWallEndEntities();
        }

        private void UpdateOnWallEndEntities()
        {
            this.OnWallLeftEndEntities = this.GetEntityByIds(OnWallLeftEndEntitiesId);
            this.OnWallRightEndEntities = this.GetEntityByIds(OnWallRightEndEntitiesId);
        }
        /// <summary>
        /// Removes the first empty string from the stored id list itself. An entity matches an id
        /// exactly, or by the id followed by "_"; for example, "E1" matches "E1" and "E1_2" but not
        /// "E12". The break adds each entity at most once, and the result follows the order of
        /// AllEndEntities.
        /// </summary>
        private List<EndEntity> GetEntityByIds(List<string> ids)
        {
            ids.Remove(string.Empty);
            var list = new List<EndEntity>();
            foreach (var entity in DataContainer.Instance.AllEndEntities)
            {
                foreach (var id in ids)
                {
                    if (entity.Id == id || entity.Id.StartsWith(id + "_"))
                    {
                        list.Add(entity);
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 返回同方向上的entities
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public List<EndEntity> GetSameSideEntity(EndEntity entity)
        {
            // The left side is checked first. The stored list itself is returned, not a copy, and
            // null means the entity is on neither side.
            if (OnWallLeftEndEntities.Contains(entity))
            {
                return OnWallLeftEndEntities;
            }
            else if (OnWallRightEndEntities.Contains(entity))
            {
                return OnWallRightEndEntities;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a zero vector when the area is neither side's area.
        /// </summary>
        public Vector3 GetAreaSideDir(Area area)
        {
            var dir = default(Vector3);
            if (OnWallLeftArea == area)
            {
                dir = WallLeftDir;
            }
            else if (OnWallRightArea == area)
            {
                dir = WallRightDir;
            }
            return dir;
        }
        public string GetExpressionFor(WallPowerConfig.ExpType type)
        {
            // A null or empty stored expression, or exactly "0", falls back to the defaults. Only
            // the three water types have a default; other types get an empty string.
            string exp = ExpMap?.SaveGet(type);
            if (exp.IsEmptyOrNull() || exp.Equals("0"))
            {
                switch (type)
                {
                    case WallPowerConfig.ExpType.WaterMainWall: return wallDefaultWaterPowerExp;
                    case WallPowerConfig.ExpType.WaterWallLeftSide: return wallDefaultSidePowerExp;
                    case WallPowerConfig.ExpType.WaterWallRightSide: return wallDefaultSidePowerExp;
                    default: return string.Empty;
                }
            }
            else
            {
                return exp;
            }
        }

        /// <summary>
        /// 返回同方向上的blocks
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public List<IBlocker> GetBlokcersOnSameSide(EndEntity entity)
        {
            // Same-side end entities come first, then the wall's structures, with no duplicates in
            // the combined list.
            var entities = GetSameSideEntity(entity);
            var blockers = new List<IBlocker>();
            blockers.AppendNoDup(entities.GetAll<IBlocker, EndEntity>());
            blockers.AppendNoDup(OnWallStructures.GetAll<IBlocker, StructureEntity>());
            return blockers;
        }
        #endregion
        #region Utility
        /// <summary>
        /// 是否连接在某个点上
        /// </summary>
        /// <param name="toCheck"></param>
        /// <returns></returns>
        public bool IsConnectTo(Vector3 toCheck, float offset = 0.01f)
        {
            // True when either end is within offset of the point, 0.01 by default.
            return Geometric.IsClose(WallStartPoint, toCheck, offset) || Geometric.IsClose(WallEndPoint, toCheck, offset);
        }

        /// <summary>
        /// 是否连接在某个墙上
        /// </summary>
        /// <param name="toCheck"></param>
        /// <returns></returns>
        public bool IsConnectTo(WallSegment toCheck)
        {
            // Checks the resolved neighbor lists, so it needs UpdateReference. Contains uses the
            // geometric Equals below, so any wall with the same two ends matches.
            return (!WallAtStart.IsEmptyOrNull() && WallAtStart.Contains(toCheck)) || (!WallAtEnd.IsEmptyOrNull() && WallAtEnd.Contains(toCheck));
        }

        /// <summary>
        /// 是否连接在某个墙上
        /// </summary>
        /// <param name="toCheck"></param>
        /// <param name="useGeo"></param>
        /// <returns></returns>
        public bool IsConnectTo(WallSegment toCheck, bool useGeo)
        {
            // Compares end points geometrically with the default tolerance instead of using the
            // neighbor lists.
            return this.IsConnectTo(toCheck.WallStartPoint) || this.IsConnectTo(toCheck.WallEndPoint);
        }

        public bool IsParallelWith(WallSegment toCheck)
        {
            // Compares directions only, so two parallel walls far apart still count.
            return this.WallDir.IsDirParallel(toCheck.WallDir);
        }

        public bool IsParallelWith(Vector3 a, Vector3 b)
        {
            return this.WallDir.IsDirParallel(a - b);
        }
        #endregion
        #region Algo Functions
        public List<Vector3> GetPresentPointsAtStart()
        {
            // Starts with this wall's own start point, then adds the point that each start
            // neighbor reports for this wall, skipping duplicates.
            var pts = new List<Vector3>() { WallStartPoint };
            if (WallAtStart.IsEmptyOrNull()) { return pts; }
            for (int i = 0; i < WallAtStart.Count; i++)
            {
                pts.AddNoDup(WallAtStart[i].GetPointAtWall(this));
            }
            return pts;
        }

        public List<Vector3> GetPresentPointsAtEnd()
        {
            // The same as GetPresentPointsAtStart, for the end.
            var pts = new List<Vector3>() { WallEndPoint };
            if (WallAtEnd.IsEmptyOrNull()) { return pts; }
            for (int i = 0; i < WallAtEnd.Count; i++)
            {
                pts.AddNoDup(WallAtEnd[i].GetPointAtWall(this));
            }
            return pts;
        }

        /// <summary>
        /// 返回和本墙的连接点 如果没有找到点被设置为默认值
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        public Vector3 GetPointAtWall(WallSegment wall)
        {
            // Checks WallAtEnd before WallAtStart, so a wall listed at both ends returns
            // WallEndPoint. When only one list is filled and it lacks the wall, the first check
            // does not apply and the final throw is reached.
            if (WallAtEnd.IsEmptyOrNull() && WallAtStart.IsEmptyOrNull())
            {
                return default(Vector3);
            }
            if (!WallAtEnd.IsEmptyOrNull() && !WallAtEnd.Contains(wall) &&
                !WallAtStart.IsEmptyOrNull() && !WallAtStart.Contains(wall))
            {
                throw new FatalError("[WallSeg] Can't Get Point between two walls which are not connected! " + this.ToString() + " " + wall.ToString());
            }
            if (!WallAtEnd.IsEmptyOrNull() && WallAtEnd.Contains(wall)) { return WallEndPoint; }
            if (!WallAtStart.IsEmptyOrNull() && WallAtStart.Contains(wall)) { return WallStartPoint; }
            throw new FatalError("[WallSeg.GetPointAtWall] Logic Error!");
        }

        public bool IsPointOnWallLeft(Vector3 p)
        {
            // The wall direction is left unflattened, while the point offset is flattened to XZ.
            // For a wall along +X, the point (0,0,1) gives a cross product with y = -1 and so
            // counts as left.
            var wallDir = this.WallDir;
            var toPoint = p - WallStartPoint;
            toPoint.y = 0f;
            return Vector3.Cross(wallDir, toPoint).y < 0f;
        }

        public bool IsCross(Vector3 a, Vector3 b)
        {
            // A zero intersection vector is read as "no crossing", so a crossing exactly at the
            // origin also returns false.
            var p = Geometric.GetCorssPointOfSegment(a, b, WallStartPoint, WallEndPoint);
            return !p.Equals(default(Vector3));
        }
        #endregion
        /// <summary>
        /// Equality is geometric: both ends must be close, in either order, and the Id is ignored.
        /// For example, a wall from (0,0,0) to (3,0,0) equals one from (3,0,0) to (0,0,0). List
        /// Contains and Remove on walls use this rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is WallSegment == false)
            {
                return false;
            }

            WallSegment p = obj as WallSegment;
            return (Geometric.IsClose(p.WallStartPoint, this.WallStartPoint)
                && Geometric.IsClose(p.WallEndPoint, this.WallEndPoint))
                || (Geometric.IsClose(p.WallStartPoint, this.WallEndPoint)
                && Geometric.IsClose(p.WallEndPoint, this.WallStartPoint));
        }

        public override string ToString()
        {
            return "Wall-" + this.Id + " " + WallStartPoint + ", " + WallEndPoint;
        }

        /// <summary>
        /// Copies the electric slot limit for this style from the global settings. A value outside
        /// the enum leaves MaxTranslotInMM unchanged.
        /// </summary>
        public void UpdateWallSlotMaxLength()
        {
            switch (this.WallStyle)
            {
                case WallStyleEnum.Bearing:
                    this.MaxTranslotInMM = AlgoGenerateAndExportSettings.Instance.BearingWallMaxLengthInMM_ele;
                    break;
                case WallStyleEnum.Normal:
                    this.MaxTranslotInMM = AlgoGenerateAndExportSettings.Instance.NormalWallMaxLengthInMM_ele;
                    break;
                case WallStyleEnum.Light:
                    this.MaxTranslotInMM = AlgoGenerateAndExportSettings.Instance.LightWallMaxLengthInMM_ele;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Tests WallDir against +X with a tolerance of 3.
        /// </summary>
        public bool IsWallPlaneXYPlane
        {
            // the wall runs along X, so its face spans X and Y
            get { return Geometric.IsDirParallel(WallDir, GeometricConstant.PositiveXDir, 3); }
        }

        /// <summary>
        /// If this point connect to start side or end side of the wall
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool IsPointCloseToStart(Vector3 p)
        {
            // A point at exactly the same distance from both ends counts as close to the end,
            // matching the end choice in the initializers.
            return p.XZDistance(WallStartPoint) < p.XZDistance(WallEndPoint);
        }

    }


}
