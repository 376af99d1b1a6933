/*
 * Answers pipe-routing questions about walls and the areas beside them: whether a wall, its
 * adjoining walls or its side areas hold cold or hot water end entities, and how many. Most
 * queries take an optional concerned list. When concerned is given, only entities also in that
 * list are considered, through GetListIntersection. The higher-level queries loop over WallAtStart
 * and WallAtEnd, or over the two side areas, and call the per-wall or per-area checks. The
 * remaining methods group walls into connected sets, build a neighbour map, test crossings and sum
 * length and power over wall lists.
 */
using UnityEngine;
using System.Collections.Generic;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Entity.WaterEntity;
using System.Linq;

namespace WiringAlgo_2_0.Entity
{
    /// <summary>
    /// Holds no fields, so every result depends only on the arguments and the objects they
    /// reference.
    /// </summary>
    public static class WallSegmentExtension
    {
        /// <summary>
        /// True when either side of the wall holds a ColdWaterConsumer or a ColdWaterSupplyer. With
        /// concerned null, every entity on both sides counts. Otherwise each side list is first cut
        /// down to the entities also in concerned.
        /// </summary>
        public static bool WallHasCold(this WallSegment wall, List<EndEntity> concerned = null)
        {
            if (concerned == null)
            {
                // Four type checks run, left side before right. The || chain stops at the first
                // true one.
                return wall.OnWallLeftEndEntities.HaveType<ColdWaterConsumer, EndEntity>()
                    || wall.OnWallLeftEndEntities.HaveType<ColdWaterSupplyer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<ColdWaterConsumer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<ColdWaterSupplyer, EndEntity>();

            }
            else
            {
                // Each operand builds its own intersection with concerned. Example: the left side
                // holds a ColdWaterConsumer not in concerned, and the right side holds a
                // ColdWaterSupplyer that is in concerned. The first three operands are false and
                // the fourth gives true.
                return wall.OnWallLeftEndEntities.GetListIntersection(concerned).HaveType<ColdWaterConsumer, EndEntity>()
                    || wall.OnWallLeftEndEntities.GetListIntersection(concerned).HaveType<ColdWaterSupplyer, EndEntity>()
                    || wall.OnWallRightEndEntities.GetListIntersection(concerned).HaveType<ColdWaterConsumer, EndEntity>()
                    || wall.OnWallRightEndEntities.GetListIntersection(concerned).HaveType<ColdWaterSupplyer, EndEntity>();
            }

        }

        ///concerned为null表示查询当前墙是否有热水，否则表示查询墙中是否有特定实体
        public static bool WallHasHot(this WallSegment wall, List<EndEntity> concerned = null)
        {
            // The null branch also treats CycWaterConsumer and CycWaterSupplyer as hot. The
            // concerned branch tests only HotWaterConsumer and HotWaterSupplyer. So a wall holding
            // only Cyc entities gives true here but false whenever a concerned list is passed.
            if (concerned == null)
            {
                return wall.OnWallLeftEndEntities.HaveType<HotWaterConsumer, EndEntity>()
                    || wall.OnWallLeftEndEntities.HaveType<HotWaterSupplyer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<HotWaterConsumer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<HotWaterSupplyer, EndEntity>()
                    || wall.OnWallLeftEndEntities.HaveType<CycWaterConsumer, EndEntity>()
                    || wall.OnWallLeftEndEntities.HaveType<CycWaterSupplyer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<CycWaterConsumer, EndEntity>()
                    || wall.OnWallRightEndEntities.HaveType<CycWaterSupplyer, EndEntity>();
            }
            else
            {
                return wall.OnWallLeftEndEntities.GetListIntersection(concerned).HaveType<HotWaterConsumer, EndEntity>()
                    || wall.OnWallLeftEndEntities.GetListIntersection(concerned).HaveType<HotWaterSupplyer, EndEntity>()
                    || wall.OnWallRightEndEntities.GetListIntersection(concerned).HaveType<HotWaterConsumer, EndEntity>()
                    || wall.OnWallRightEndEntities.GetListIntersection(concerned).HaveType<HotWaterSupplyer, EndEntity>();
            }

        }

        /// <summary>
        /// True if any wall joined at the start or end of this wall passes WallHasCold with the
        /// same concerned filter. This wall's own entities are not checked. Empty WallAtStart and
        /// WallAtEnd give false.
        /// </summary>
        public static bool ConnectWallHasCold(this WallSegment wall, List<EndEntity> concerned = null)
        {
            // Start-side neighbours are checked first, and the first match returns at once.
            for (int i = 0; i < wall.WallAtStart.Count; i++)
            {
                if (wall.WallAtStart[i].WallHasCold(concerned))
                {
                    return true;
                }
            }

            for (int i = 0; i < wall.WallAtEnd.Count; i++)
            {
                if (wall.WallAtEnd[i].WallHasCold(concerned))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hot counterpart of ConnectWallHasCold using WallHasHot, so the Cyc types count only when
        /// concerned is null.
        /// </summary>
        public static bool ConnectWallHasHot(this WallSegment wall, List<EndEntity> concerned = null)
        {
            for (int i = 0; i < wall.WallAtStart.Count; i++)
            {
                if (wall.WallAtStart[i].WallHasHot(concerned))
                {
                    return true;
                }
            }

            for (int i = 0; i < wall.WallAtEnd.Count; i++)
            {
                if (wall.WallAtEnd[i].WallHasHot(concerned))
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// A null area returns false, which lets SideAreaHaveCold pass a missing side area straight
        /// in. An area counts when its InAreaEndEntities holds a ColdWaterConsumer or
        /// ColdWaterSupplyer, after filtering by concerned when it is given.
        /// </summary>
        public static bool AreaHaveCold(this Area area, List<EndEntity> concerned = null)
        {
            if (area == null)
            {
                return false;
            }

            if (concerned == null)
                return area.InAreaEndEntities.HaveType<ColdWaterConsumer, EndEntity>()
                || area.InAreaEndEntities.HaveType<ColdWaterSupplyer, EndEntity>();
            else
                return area.InAreaEndEntities.GetListIntersection(concerned).HaveType<ColdWaterConsumer, EndEntity>()
                    || area.InAreaEndEntities.GetListIntersection(concerned).HaveType<ColdWaterSupplyer, EndEntity>();
        }

        /// <summary>
        /// Same shape as AreaHaveCold for HotWaterConsumer and HotWaterSupplyer. Unlike WallHasHot,
        /// no Cyc types are checked in either branch.
        /// </summary>
        public static bool AreaHaveHot(this Area area, List<EndEntity> concerned = null)
        {
            if (area == null)
            {
                return false;
            }

            if (concerned == null)
                return area.InAreaEndEntities.HaveType<HotWaterConsumer, EndEntity>()
                || area.InAreaEndEntities.HaveType<HotWaterSupplyer, EndEntity>();
            else
                return area.InAreaEndEntities.GetListIntersection(concerned).HaveType<HotWaterConsumer, EndEntity>()
                    || area.InAreaEndEntities.GetListIntersection(concerned).HaveType<HotWaterSupplyer, EndEntity>();
        }


        /// <summary>
        /// True when the area on either side of the wall holds cold entities. A side with no area
        /// contributes false through AreaHaveCold's null check.
        /// </summary>
        public static bool SideAreaHaveCold(this WallSegment wall, List<EndEntity> concerned = null)
        {
            return wall.OnWallLeftArea.AreaHaveCold(concerned) || wall.OnWallRightArea.AreaHaveCold(concerned);
        }

        /// <summary>
        /// Hot counterpart, relying on AreaHaveHot's null check in the same way.
        /// </summary>
        public static bool SideAreaHaveHot(this WallSegment wall, List<EndEntity> concerned = null)
        {
            return wall.OnWallLeftArea.AreaHaveHot(concerned) || wall.OnWallRightArea.AreaHaveHot(concerned);
        }

        /// <summary>
        /// Counts cold consumers and supplyers on both sides. It sums four int counts and returns
        /// the total as a float. Example: two ColdWaterConsumer and one ColdWaterSupplyer on the
        /// left and one ColdWaterConsumer on the right give 2+1+1+0 = 4.
        /// </summary>
        public static float WallColdCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            int count = 0;

            if (concerned == null)
            {
                count += wall.OnWallLeftEndEntities.GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += wall.OnWallLeftEndEntities.GetAll<ColdWaterSupplyer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetAll<ColdWaterSupplyer, EndEntity>().Count;
            }
            else
            {
                // Each of the four terms filters its side by concerned before collecting the
                // matching type.
                count += wall.OnWallLeftEndEntities.GetListIntersection(concerned).GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += wall.OnWallLeftEndEntities.GetListIntersection(concerned).GetAll<ColdWaterSupplyer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetListIntersection(concerned).GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetListIntersection(concerned).GetAll<ColdWaterSupplyer, EndEntity>().Count;
            }

            return count;
        }

        /// <summary>
        /// Hot counterpart of WallColdCount over HotWaterConsumer and HotWaterSupplyer only; Cyc
        /// entities are not counted in either branch.
        /// </summary>
        public static float WallHotCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            int count = 0;

            if (concerned == null)
            {
                count += wall.OnWallLeftEndEntities.GetAll<HotWaterConsumer, EndEntity>().Count;
                count += wall.OnWallLeftEndEntities.GetAll<HotWaterSupplyer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetAll<HotWaterConsumer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetAll<HotWaterSupplyer, EndEntity>().Count;
            }
            else
            {
                count += wall.OnWallLeftEndEntities.GetListIntersection(concerned).GetAll<HotWaterConsumer, EndEntity>().Count;
                count += wall.OnWallLeftEndEntities.GetListIntersection(concerned).GetAll<HotWaterSupplyer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetListIntersection(concerned).GetAll<HotWaterConsumer, EndEntity>().Count;
                count += wall.OnWallRightEndEntities.GetListIntersection(concerned).GetAll<HotWaterSupplyer, EndEntity>().Count;
            }

            return count;
        }


        /// <summary>
        /// Sums WallColdCount over every wall in WallAtStart, then WallAtEnd; the wall itself is
        /// not included. A wall listed in both lists is counted once per listing. No neighbours
        /// gives 0.
        /// </summary>
        public static float ConnectWallsColdCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            float count = 0;
            for (int i = 0; i < wall.WallAtStart.Count; i++)
            {
                count += wall.WallAtStart[i].WallColdCount(concerned);
            }

            for (int i = 0; i < wall.WallAtEnd.Count; i++)
            {
                count += wall.WallAtEnd[i].WallColdCount(concerned);
            }

            return count;
        }

        /// <summary>
        /// Hot counterpart, summing WallHotCount over the start and end neighbours.
        /// </summary>
        public static float ConnectWallsHotCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            float count = 0;
            for (int i = 0; i < wall.WallAtStart.Count; i++)
            {
                count += wall.WallAtStart[i].WallHotCount(concerned);
            }

            for (int i = 0; i < wall.WallAtEnd.Count; i++)
            {
                count += wall.WallAtEnd[i].WallHotCount(concerned);
            }

            return count;
        }

        /// <summary>
        /// A null area gives 0, so the side-area sums can add a missing side without their own
        /// check.
        /// </summary>
        public static float AreaColdCount(this Area area, List<EndEntity> concerned = null)
        {
            if (area == null)
            {
                return 0;
            }

            float count = 0;
            if (concerned == null)
            {
                count += area.InAreaEndEntities.GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += area.InAreaEndEntities.GetAll<ColdWaterSupplyer, EndEntity>().Count;
            }
            else
            {
                count += area.InAreaEndEntities.GetListIntersection(concerned).GetAll<ColdWaterConsumer, EndEntity>().Count;
                count += area.InAreaEndEntities.GetListIntersection(concerned).GetAll<ColdWaterSupplyer, EndEntity>().Count;
            }

            return count;

        }

        /// <summary>
        /// Sum of the cold counts of the left and right areas, with a missing side adding 0.
        /// Example: a left area with 3 cold entities and no right area gives 3.
        /// </summary>
        public static float SideAreaColdCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            return wall.OnWallLeftArea.AreaColdCount(concerned) + wall.OnWallRightArea.AreaColdCount(concerned);
        }

        /// <summary>
        /// Same shape as AreaColdCount for HotWaterConsumer and HotWaterSupplyer.
        /// </summary>
        public static float AreaHotCount(this Area area, List<EndEntity> concerned = null)
        {
            if (area == null)
            {
                return 0;
            }

            float count = 0;
            if (concerned == null)
            {

                count += area.InAreaEndEntities.GetAll<HotWaterConsumer, EndEntity>().Count;
                count += area.InAreaEndEntities.GetAll<HotWaterSupplyer, EndEntity>().Count;
            }
            else
            {
                count += area.InAreaEndEntities.GetListIntersection(concerned).GetAll<HotWaterConsumer, EndEntity>().Count;
                count += area.InAreaEndEntities.GetListIntersection(concerned).GetAll<HotWaterSupplyer, EndEntity>().Count;

            }

            return count;
        }

        /// <summary>
        /// Sum of the hot counts of both side areas, with a missing side adding 0.
        /// </summary>
        public static float SideAreaHotCount(this WallSegment wall, List<EndEntity> concerned = null)
        {
            return wall.OnWallLeftArea.AreaHotCount(concerned) + wall.OnWallRightArea.AreaHotCount(concerned);
        }

        /// <summary>
        /// True when one end of the wall meets exactly one other wall whose direction is neither
        /// the same as nor parallel to this wall's. Each test uses the 3f tolerance passed to
        /// IsDirSame and IsDirParallel. Ends with zero or several joined walls never report a turn.
        /// Example: WallAtStart holds one perpendicular wall, so the first test returns true. If it
        /// also held a collinear wall, the start end would be skipped.
        /// </summary>
        public static bool HaveToTurn(this WallSegment wall, List<EndEntity> concerned = null)
        {
            if (wall.WallAtStart.Count == 1)
            {
                if (!wall.WallAtStart[0].WallDir.IsDirSame(wall.WallDir, 3f) && !wall.WallAtStart[0].WallDir.IsDirParallel(wall.WallDir, 3f))
                {
                    return true;
                }
            }

            // The end side is checked only when the start side has not already returned true.
            if (wall.WallAtEnd.Count == 1)
            {
                if (!wall.WallAtEnd[0].WallDir.IsDirSame(wall.WallDir, 3f) && !wall.WallAtEnd[0].WallDir.IsDirParallel(wall.WallDir, 3f))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when both sides have an area; a wall with one open side returns false.
        /// </summary>
        public static bool SideHaveArea(this WallSegment wall)
        {
            return wall.OnWallLeftArea != null && wall.OnWallRightArea != null;
        }

        /// <summary>
        /// Order matters: true only for a living area on the left and a public area on the right.
        /// The mirrored arrangement returns false.
        /// </summary>
        public static bool SideAreaType(this WallSegment wall)
        {
            return wall.OnWallLeftArea != null &&
                wall.OnWallLeftArea.Type == AreaType.LivingArea &&
                wall.OnWallRightArea != null &&
                wall.OnWallRightArea.Type == AreaType.PublicArea;
        }

        /// <summary>
        /// True when the wall's Type is Bearing. The enum is written with its full namespace
        /// because, inside this class, WallType names this method.
        /// </summary>
        public static bool WallType(this WallSegment wall)
        {
            return wall.Type == WiringAlgo_2_0.Entity.WallType.Bearing;
        }

        public static bool IsParallelWallHaveWater(this WallSegment wall)
        {
            //如果并行墙存在最近的墙,且存在用水设施,那么返回真,否则返回假
            Vector3 dir = wall.WallDir;
            // Scans ConnectedWall rather than WallAtStart or WallAtEnd, and uses only the parallel
            // test with 3f tolerance. The cold and hot checks run without a concerned filter, so
            // any water entity counts, the Cyc types included through WallHasHot. The first match
            // returns.
            for (int i = 0; i < wall.ConnectedWall.Count; i++)
            {
                if (wall.ConnectedWall[i].WallDir.IsDirParallel(dir, 3f))
                {
                    if (wall.ConnectedWall[i].WallHasCold() || wall.ConnectedWall[i].WallHasHot())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The left and right methods from here on classify by WaterEntityBase.IsHot rather than by
        /// concrete type. An entity is hot when IsHot is true and cold when it is false. Entities
        /// that are not WaterEntityBase count as neither. concerned is always applied; these
        /// methods have no unfiltered branch.
        /// </summary>
        public static float WallLeftHotCount(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallLeftEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count;
        }

        public static bool WallLeftHaveHot(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallLeftEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count > 0;
        }

        /// <summary>
        /// Same filter as WallLeftHotCount, with IsHot negated.
        /// </summary>
        public static float WallLeftColdCount(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallLeftEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count;
        }

        /// <summary>
        /// Boolean form of WallLeftColdCount: true when that count is above zero.
        /// </summary>
        public static bool WallLeftHaveCold(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallLeftEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count > 0;
        }

        public static bool WallLeftHaveArea(this WallSegment wall)
        {
            return wall.OnWallLeftArea != null;
        }

        /// <summary>
        /// False when there is no left area, so callers need no separate null check.
        /// </summary>
        public static bool WallLeftAreaIsPublic(this WallSegment wall)
        {
            return wall.OnWallLeftArea != null && wall.OnWallLeftArea.Type == AreaType.PublicArea;
        }

        /// <summary>
        /// With no left area this gives false. Otherwise the area's entities, filtered by
        /// concerned, are searched for a WaterEntityBase whose IsHot is false.
        /// </summary>
        public static bool WallLeftAreaHaveCold(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallLeftArea != null)
            {
                return wall.OnWallLeftArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count > 0;
            }
            else
            {
                return false;
            }
        }

        public static bool WallLeftAreaHaveHot(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallLeftArea != null)
            {
                return wall.OnWallLeftArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 rather than failing when the wall has no left area.
        /// </summary>
        public static float WallLeftAreaColdCount(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallLeftArea != null)
            {

                return wall.OnWallLeftArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count;
            }

            return 0;
        }

        public static float WallLeftAreaHotCount(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallLeftArea != null)
            {

                return wall.OnWallLeftArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count;
            }

            return 0;
        }

        /// <summary>
        /// Right-side mirrors of the left-side methods above, reading OnWallRightEndEntities and
        /// OnWallRightArea with the same IsHot rule.
        /// </summary>
        public static float WallRightHotCount(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallRightEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count;
        }

        public static bool WallRightHaveHot(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallRightEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count > 0;
        }

        public static float WallRightColdCount(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallRightEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count;
        }

        public static bool WallRightHaveCold(this WallSegment wall, List<EndEntity> concerned)
        {
            return wall.OnWallRightEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count > 0;
        }

        public static bool WallRightHaveArea(this WallSegment wall)
        {
            return wall.OnWallRightArea != null;
        }

        /// <summary>
        /// Only the right area's type is tested; the left area is ignored.
        /// </summary>
        public static bool WallRightAreaIsPublic(this WallSegment wall)
        {
            return wall.OnWallRightArea != null && wall.OnWallRightArea.Type == AreaType.PublicArea;
        }

        public static bool WallRightAreaHaveCold(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallRightArea != null)
            {
                return wall.OnWallRightArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count > 0;
            }
            else
            {
                return false;
            }
        }

        public static bool WallRightAreaHaveHot(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallRightArea != null)
            {
                return wall.OnWallRightArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A missing right area gives 0.
        /// </summary>
        public static float WallRightAreaColdCount(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallRightArea != null)
            {

                return wall.OnWallRightArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && !(a as WaterEntityBase).IsHot).Count;
            }

            return 0;
        }

        public static float WallRightAreaHotCount(this WallSegment wall, List<EndEntity> concerned)
        {
            if (wall.OnWallRightArea != null)
            {

                return wall.OnWallRightArea.InAreaEndEntities.GetListIntersection(concerned).FindBy(a => a is WaterEntityBase && (a as WaterEntityBase).IsHot).Count;
            }

            return 0;
        }

        /// <summary>
        /// 某墙热水管线使用状况
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="checker"></param>
        /// <returns> -1 与目标使用情况不同，0 墙不存在热水管道， 1 与目标使用情况相同</returns>
        public static int WallUseSameAsHot(this WallSegment wall, bool checker)
        {
            // A null or empty SideMap, or one without the HotWaterPipe key, gives 0. The stored
            // flag is read only after the key is known to exist. Example: SideMap[HotWaterPipe]
            // true with checker false gives -1.
            if (wall.SideMap.IsEmptyOrNull() || !wall.SideMap.ContainsKey(Constant.TheType.HotWaterPipe))
            {
                return 0;
            }
            else
            {
                if (wall.SideMap[Constant.TheType.HotWaterPipe] != checker)
                {
                    return -1;
                }
                return 1;
            }
        }

        /// <summary>
        /// Cold-pipe counterpart of WallUseSameAsHot. It gives 0 when SideMap is null, empty or
        /// lacks ColdWaterPipe, -1 when the stored flag differs from checker, and 1 when it
        /// matches.
        /// </summary>
        public static int WallUseSameAsCold(this WallSegment wall, bool checker)
        {
            if (wall.SideMap.IsEmptyOrNull() || !wall.SideMap.ContainsKey(Constant.TheType.ColdWaterPipe))
            {
                return 0;
            }
            else
            {
                if (wall.SideMap[Constant.TheType.ColdWaterPipe] != checker)
                {
                    return -1;
                }
                return 1;
            }
        }

        /// <summary>
        /// Splits walls into groups joined through IsConnectTo, in two passes. The input is copied
        /// first, so removing walls leaves the caller's list untouched. The first pass grows each
        /// group from the first remaining wall; the second merges groups that still touch. Empty
        /// input gives an empty result.
        /// </summary>
        public static List<List<WallSegment>> DivideIntoConnectGroup(this List<WallSegment> walls)
        {
            List<List<WallSegment>> result = new List<List<WallSegment>>();
            List<WallSegment> wallsCopy = new List<WallSegment>(walls.ToArray());
            while (wallsCopy.Count != 0)
            {
                List<WallSegment> newGroup = new List<WallSegment>();
                newGroup.Add(wallsCopy[0]);
                wallsCopy.RemoveAt(0);
                // Example of why the scan restarts: group [A] with remaining [B, C], where C
                // touches A and B touches only C. B fails at i=0 and C joins at i=1. Then i=-1
                // becomes 0 after the increment, so B is rechecked and joins, giving [A, C, B].
                for (int i = 0; i < wallsCopy.Count; i++)
                {
                    if (IsConnectTo(wallsCopy[i], newGroup))
                    {
                        newGroup.AddNoDup(wallsCopy[i]);
                        wallsCopy.RemoveAt(i);
                        i = -1;
                    }
                }
                result.Add(newGroup);
            }

            // When groups i and j touch, j is appended to i without duplicates and removed. Both
            // indices then reset so the scan restarts from the first group, because the enlarged
            // group may now touch groups already passed. After the reset, the increment sets j to
            // 1 with i at 0.
            for (int i = 0; i < result.Count; i++)
            {
                for (int j = i + 1; j < result.Count; j++)
                {
                    if (j != i && IsGroupConnectToGroup(result[i], result[j]))
                    {
                        result[i].AppendNoDup(result[j]);
                        result.RemoveAt(j);
                        i = 0;
                        j = 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when any wall in group reports a connection to wall through WallSegment's own
        /// single-wall IsConnectTo. An empty group gives false.
        /// </summary>
        public static bool IsConnectTo(this WallSegment wall, List<WallSegment> group)
        {
            for (int i = 0; i < group.Count; i++)
            {
                if (group[i].IsConnectTo(wall))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any wall of a connects to group b through the method above. An empty a gives
        /// false.
        /// </summary>
        public static bool IsGroupConnectToGroup(this List<WallSegment> a, List<WallSegment> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i].IsConnectTo(b))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each wall to its neighbours from WallAtEnd plus WallAtStart, keeping only
        /// neighbours that are also in walls, so links leaving the set are dropped. Dictionary.Add
        /// throws if the same wall appears twice in walls.
        /// </summary>
        public static Dictionary<WallSegment, List<WallSegment>> GetWallConnectMap(this List<WallSegment> walls)
        {
            Dictionary<WallSegment, List<WallSegment>> result = new Dictionary<WallSegment, List<WallSegment>>();
            for (int i = 0; i < walls.Count; i++)
            {
                // The end neighbours are copied into a new list so that AppendNoDup does not
                // change the wall's own WallAtEnd.
                List<WallSegment> connectedWalls = new List<WallSegment>(walls[i].WallAtEnd.ToArray());
                connectedWalls.AppendNoDup(walls[i].WallAtStart);
                connectedWalls = connectedWalls.GetListIntersection(walls);
                result.Add(walls[i], connectedWalls);
            }

            return result;
        }

        /// <summary>
        /// True when any wall reports IsCross for the segment from a to b. An empty list gives
        /// false.
        /// </summary>
        public static bool IsCross(this List<WallSegment> walls, Vector3 a, Vector3 b)
        {
            for (int i = 0; i < walls.Count; i++)
            {
                if (walls[i].IsCross(a, b))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums LogicLength over the walls; an empty list gives 0.
        /// </summary>
        public static float GetLogicLength(this List<WallSegment> walls){
            float sum = 0;
            for (int i = 0; i < walls.Count; i++)
            {
                sum += walls[i].LogicLength;
            }
            return sum;
        }

        /// <summary>
        /// Sums CurrentPower over the walls; an empty list gives 0.
        /// </summary>
        public static float GetCurrentPower(this  List<WallSegment> walls)
        {
            float sum = 0;
            for (int i = 0; i < walls.Count; i++)
            {
                sum += walls[i].CurrentPower;
            }
            return sum;
        }
    }
}
