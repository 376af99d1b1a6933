/*
 * Models a polygonal region of the plan: its corner points, ceiling and ground heights, and id
 * lists of the end entities, structure entities and wall segments that belong to it. The ids and
 * values are written to and read from LitJson data; UpdateReference then turns the id lists into
 * object lists through DataContainer. The object-based helpers (entity merging, wall ordering,
 * neighbouring areas) depend on that call having run. Wall ordering first prunes dangling walls,
 * then chains the rest by their connections. Point tests try the polygon first and fall back to a
 * tolerance band along its edges.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Utility.Extension;
using LitJson;
using UnityGeometryHelper;
namespace WiringAlgo_2_0.Entity {
    public class Area : StructureEntity, IJsonAble {
        #region persist data that save in json
        public AreaType Type;
        public WhatArea WhatArea; //指传入的 WhatSpacePartiton 中的类型
        public List<Vector3> Points;
        public List<EndEntity> InAreaEndEntities;
        public List<string> InAreaEndEntitiesIds;
        public List<StructureEntity> InAreaStructureEntities;
        public List<string> InAreaStructureEntitiesIds;
        public List<WallSegment> WallSegmentsAround; //墙的碰撞box 放在这里
        public List<string> WallSegmentsAroundIds;
        public float TileYHeight;
        public float GroundYHeight;
        #endregion

        #region algorithm
        public Dictionary<TheType, EntityBase> CloseConnecter { get; set; }

        public List<EntityBase> Connecter;
        public List<AreaRect> ThisAreaRects;

        /// <summary>
        /// True only when the dictionary holds exactly two entries, keyed ForceElePipe and
        /// WeakElePipe, and both values compare equal with ==. Any third key makes it false.
        /// </summary>
        public bool ForceWeakUseSameEntity {
            get {
                return CloseConnecter.Count == 2
                    && CloseConnecter.ContainsKey(TheType.ForceElePipe) && CloseConnecter.ContainsKey(TheType.WeakElePipe)
                    && CloseConnecter[TheType.ForceElePipe] == CloseConnecter[TheType.WeakElePipe];
            }
        }
        #endregion

        #region helper
        /// <summary>
        /// Builds a new list on each read, in this order: end entities, walls, structure entities.
        /// AppendNoDup keeps an entity listed in several source lists only once. The source lists
        /// are filled by UpdateReference, not by deserialization.
        /// </summary>
        public List<EntityBase> AllEntitiesInArea {
            get {
                List<EntityBase> result = new List<EntityBase>();

                result.AppendNoDup(ListTypeConverter.ToType<EndEntity, EntityBase>(InAreaEndEntities));
                result.AppendNoDup(ListTypeConverter.ToType<WallSegment, EntityBase>(WallSegmentsAround));
                result.AppendNoDup(ListTypeConverter.ToType<StructureEntity, EntityBase>(InAreaStructureEntities));

                return result;
            }
        }

        public List<int> InAreaLoopIds {
            get {
                List<int> result = new List<int>();

                //过滤出所有的 非底盒类
                List<EntityBase> all = AllEntitiesInArea.FindBy((EntityBase a) => !(a is BaseBox) || (a as BaseBox).CustomLoopIndex == 0);
                for (int i = 0; i < all.Count; i++) {
                    if (all[i].InLoopId != null)
                        result.AppendNoDup(all[i].InLoopId);
                }
                return result;
            }
        }


        /// <summary>
        /// 区域净高，房顶高 减去 地面高度
        /// </summary>
        public float AreaNetHeight { get { return TileYHeight - GroundYHeight; } }

        /// <summary>
        /// 所有动力插座
        /// </summary>
        public List<BaseBox> AllSocketsInArea {
            get {
                // Filters the end entities down to BaseBox items that are force (IsForce) and not
                // a light or switch.
                return this.InAreaEndEntities.GetAll<BaseBox, EndEntity>()
                           .FindBy(a => a.IsForce && !a.IsLightOrSwitch);
            }
        }

        #endregion


        #region serialization

        /// <summary>
        /// These keys must match between ToJsonData and FromJsonData. The stored id-list keys end
        /// in "Ids" and differ from the field names.
        /// </summary>
        internal static readonly string typeKey = "Type";
        internal static readonly string whatKey = "WhatArea";
        internal static readonly string pointsKey = "Points";
        internal static readonly string inAreaEndEntityKey = "InAreaEndEntityIds";
        internal static readonly string inAreaStructureEntitiesKey = "InAreaStructureEntityIds";
        internal static readonly string wallSegmentsAroundKey = "WallSegmentsAroundIds";
        internal static readonly string tileYHeightKey = "TileYHeight";
        internal static readonly string groundYHeightKey = "GroundYHeight";


        /// <summary>
        /// Declared with new, so a call through a base-typed reference runs the base version and
        /// these fields are not written. Empty or null lists are written as an empty string rather
        /// than an array, so the reader must accept either form.
        /// </summary>
        public new JsonData ToJsonData() {
            JsonData data = base.ToJsonData();
            data[typeKey] = (int)Type;
            data[whatKey] = (int)WhatArea;  //只是计算用的，辅助布线的，绘图时并不会用到
            data[pointsKey] = Points.IsEmptyOrNull() ? "" : Points.Vector3ListToString();
            data[inAreaEndEntityKey] = InAreaEndEntitiesIds.IsEmptyOrNull() ? "" : InAreaEndEntitiesIds.ToJsonData();
            data[inAreaStructureEntitiesKey] = InAreaStructureEntitiesIds.IsEmptyOrNull() ? "" : InAreaStructureEntitiesIds.ToJsonData();
            data[wallSegmentsAroundKey] = WallSegmentsAroundIds.IsEmptyOrNull() ? "" : WallSegmentsAroundIds.ToJsonData();
            data[tileYHeightKey] = TileYHeight;
            data[groundYHeightKey] = GroundYHeight;
            return data;
        }

        public void FromJson(string json) {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }
        /// <summary>
        /// Also hides the base method with new. Every value is converted into a local before any
        /// field of this class is assigned, so a failing conversion throws and leaves these fields
        /// unchanged; the base fields have already been read by then. The object lists stay unset
        /// until UpdateReference is called.
        /// </summary>
        public new void FromJsonData(JsonData data) {
            base.FromJsonData(data);

            string type = data[typeKey].ToString();
            string points = data[pointsKey].ToString();
            JsonData inAreaEndEntityIds = data[inAreaEndEntityKey];
            JsonData inAreaStructureEntityIds = data[inAreaStructureEntitiesKey];
            JsonData wallSegmentsAroundIds = data[wallSegmentsAroundKey];
            string tileYHeight = data[tileYHeightKey].ToString();
            string groundYHeight = data[groundYHeightKey].ToString();
            string whatAreaStr = data[whatKey].ToString();

            // Enums are stored as their integer values, e.g. "2" becomes the AreaType with value
            // 2.
            AreaType parsedType = (AreaType)Convert.ToInt32(type);
            WhatArea parsedWhatArea = (WhatArea)Convert.ToInt32(whatAreaStr);

            List<Vector3> parsedPoints = points.StringToVector3List();
            List<string> parsedEndEntityIds = inAreaEndEntityIds.ToStringList();
            List<string> parsedStructureEntityIds = inAreaStructureEntityIds.ToStringList();
            List<string> parsedWallSegmentsAroundIds = wallSegmentsAroundIds.ToStringList();
            float parsedTileYHeight = Convert.ToSingle(tileYHeight);
            float parsedGroundYHeight = Convert.ToSingle(groundYHeight);

            Type = parsedType;
            Points = parsedPoints;
            InAreaEndEntitiesIds = parsedEndEntityIds;
            InAreaStructureEntitiesIds = parsedStructureEntityIds;
            WallSegmentsAroundIds = parsedWallSegmentsAroundIds;
            TileYHeight = parsedTileYHeight;
            GroundYHeight = parsedGroundYHeight;
            WhatArea = parsedWhatArea;
        }



        #endregion
        internal Area() : base() { }
        /// <summary>
        /// base(data) runs before the body, and FromJsonData then reads this class's own keys.
        /// </summary>
        internal Area(JsonData data) : base(data) {
            FromJsonData(data);
        }
        /// <summary>
        /// Leaves all three id lists null and WhatArea at its default value; ToJsonData writes the
        /// null lists as empty strings.
        /// </summary>
        public Area(string id, AreaType type, List<Vector3> points, float tileYHeight, float groundYHeight) : base(id) {
            Type = type;
            Points = points;
            TileYHeight = tileYHeight;
            GroundYHeight = groundYHeight;
        }

        public Area(string id, AreaType type, List<Vector3> points, List<string> inAreaEndEntitiesIds, List<string> inAreaStructureEntitiesIds, List<string> wallSegmentsAroundIds, float tileYHeight, float groundYHeight) : base(id) {
            Type = type;
            Points = points;
            InAreaEndEntitiesIds = inAreaEndEntitiesIds;
            InAreaStructureEntitiesIds = inAreaStructureEntitiesIds;
            WallSegmentsAroundIds = wallSegmentsAroundIds;
            TileYHeight = tileYHeight;
            GroundYHeight = groundYHeight;
        }

        /// <summary>
        /// Call this only after every referenced entity and wall is registered in DataContainer,
        /// since the lookups go by id.
        /// </summary>
        public new void UpdateReference() {
            base.UpdateReference();
            InAreaEndEntities = DataContainer.Instance.GetEndEntitiesById(InAreaEndEntitiesIds);
            InAreaStructureEntities = DataContainer.Instance.GetStructureEntitiesById(InAreaStructureEntitiesIds);
            WallSegmentsAround = DataContainer.Instance.GetWallsById(WallSegmentsAroundIds);
        }

        #region wall helper
        /// <summary>
        /// 区域内，围绕一圈的墙 排序好</summary>
        //这些墙，不一定是 一个完整的封闭环；而有可能是次封闭形，这也是我们如下处理的原因；
        //比如 在卧室的外面，隔着一厨房，还有一个洗衣房的墙。这两个墙，都和 房-1 相连
        public List<WallSegment> SortOutWallSequence() {
            // Works on a copy, so pruning leaves WallSegmentsAround intact. The walk starts from
            // the first remaining wall, so at least one wall must survive pruning.
            List<WallSegment> allWalls = new List<WallSegment>(WallSegmentsAround.ToArray());
            RemoveLeafWall(allWalls);

            List<WallSegment> sorted = new List<WallSegment>();
            WallSegment start = allWalls[0];
            while (start != null) {
                sorted.Add(start);
                allWalls.Remove(start);
                if (allWalls.Count == 0)
                    break;

                // Steps to the first wall connected to the current one that has not been visited
                // yet. Example: a ring A–B–C starting at A gives A, B, C, and the loop stops once
                // the working list is empty.
                start = start.ConnectedWall.GetListIntersection(allWalls)[0];
            }

            return sorted;
        }
        //去掉 不在 循环生成的线路上 的墙
        // 有两种情况，如一面墙的两边都没有其他墙相连，或者 这面墙，这头相连了，但是 顺着相连，又回到了自己身上
        //目的是： 把突出来的墙去掉；比方说，主卧左面的墙设计时不连着主卫的墙面，那么 主卧/次卧在这个地方会多出一堵墙，需要 去掉
        void RemoveLeafWall(List<WallSegment> walls) {
            // Repeats until no leaf remains, because removing one wall can turn its neighbour into
            // a leaf. Example: a spur X–Y hanging off the ring loses Y first, and X on the next
            // pass.
            WallSegment w = GetLeafWall(walls);
            while (w != null) {
                walls.Remove(w);
                w = GetLeafWall(walls);
            }
        }
        //node-只于两个墙相连，或者 只与本身相连
        WallSegment GetLeafWall(List<WallSegment> allWalls) {
            foreach (var wall in allWalls) {
                // A wall counts as a leaf when the walls at either of its ends share nothing with
                // the remaining list.
                if (!wall.WallAtEnd.IsListIntersectionExist(allWalls) || !wall.WallAtStart.IsListIntersectionExist(allWalls))
                    return wall;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 围绕本区域的各墙段两侧所相连的区域（去重）
        /// </summary>
        /// <returns></returns>
        public List<Area> GetConnectAreas() {
            List<Area> areaConnected = new List<Area>();
            for (int i = 0; i < WallSegmentsAround.Count; i++) {
                // Each wall contributes its AreaOnSide, and each area is added once even when
                // several walls touch it.
                areaConnected.AppendNoDup(WallSegmentsAround[i].AreaOnSide);
            }
            return areaConnected;
        }

        public bool IsPointInArea(Vector3 toCheck) {
            // Uses the polygon in the order of Points, so the points must follow the outline.
            return Geometric.IsPointInArea(Points.ToArray(), toCheck);
        }

        /// <summary>
        /// 考虑到 区域所在的点可能不是严格在 Area 内部的情况
        /// ex： 一个家装套餐中 b1 厨房 和 b1 客厅是分别定义的， b1 客厅有一个 区域 其必须的位置不正确引发的  "有一些突出来的区域" 我们可以使用此方法为之添加一定的 衍生点
        /// 切记 只能用这个方法过滤 一些 特定的点 
        /// </summary>
        public bool IsPointAlmostInArea(Vector3 toCheck, float offset = 0.03f) {
            if (IsPointInArea(toCheck))
                return true;
            else {
                // Tests every side, the one from the last point back to the first included.
                for (int i = 0; i < Points.Count; i++) {
                    Vector3 begin = Points[i];
                    Vector3 end = Points[(i + 1) % Points.Count];
                    // A point within offset of any side counts as inside. The default 0.03 is in
                    // the same units as Points.
                    if (Geometric.IsPointAlmostOnSegment(begin, end, offset, toCheck)) {
                        return true;
                    }
                }
                return false;
            }
        }

        public override string ToString() {
            // Example: Id "7" and Name "bed" give "Area-7 bed".
            return "Area-" + Id + " " + Name;
        }

        /// <summary>
        /// Shared static list of WhatArea values for which HaveWallSkin returns false.
        /// </summary>
        readonly static List<WhatArea> dontHaveWallSkin = new List<WhatArea>() { WhatArea.Bathroom, WhatArea.MainBathroom, WhatArea.SecondrayBathroom, WhatArea.Kitchen };

        public bool HaveWallSkin() {
            return !dontHaveWallSkin.Contains(WhatArea);
        }
    }
}
