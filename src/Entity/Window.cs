/*
 * A window placed on a wall, stored as JSON with its center, width and height on top of the base
 * entity fields. As a blocker it decides whether a rectangular corridor starting at an end entity
 * on the same wall would cross the window's box. GetBlockRange derives that box from the window
 * size and the wall thickness, oriented by the wall direction. IsBlocked can enlarge the box by a
 * working offset, maps the box and the corridor into one plane, and tests each edge of one against
 * each edge of the other.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class Window : PlacedStructureEntity, IBlocker, IJsonAble
    {
        internal static readonly string centerKey = "Center";
        internal static readonly string widthKey = "Width";
        internal static readonly string heightKey = "Height";

        public Vector3 Center;
        public float Width;
        public float Height;

        public Dictionary<Vector3, float> BlockCountOnSide { get; set; }
        public Dictionary<Vector3, float> BlockDistanceOnSide { get; set; }

        /// <summary>
        /// generate window object in json
        /// </summary>
        /// <returns></returns>
        public override JsonData ToJsonData()
        {
            JsonData jd = base.ToJsonData();

            // Center is written through Vector3ToString and read back with StringToVector3, so the
            // two string formats must stay matched.
            jd[centerKey] = Center.Vector3ToString();
            jd[widthKey] = Width;
            jd[heightKey] = Height;

            return jd;
        }

        public override void FromJson(string json) => FromJsonData(JsonMapper.ToObject(json));

        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);

            // Each value is read through ToString first, so width and height may hold numbers or
            // numeric strings; Convert.ToSingle then parses them with the current culture.
            string center = data[centerKey].ToString();
            string width = data[widthKey].ToString();
            string height = data[heightKey].ToString();

            Vector3 centerVec3 = center.StringToVector3();
            // save to data
            var w = Convert.ToSingle(width);
            var h = Convert.ToSingle(height);

            this.Center = centerVec3;
            this.Width = w;
            this.Height = h;
        }

        public Window() : base() { }

        /// <summary>
        /// constructor func
        /// </summary>
        /// <param name="id"></param>
        /// <param name="position"></param>
        /// <param name="onWall"></param>
        /// <param name="center"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Window(string id, Vector3 position, string onWall, Vector3 center, float width, float height)
            : base(onWall, id, position)
        {
            Center = center;
            Width = width;
            Height = height;
        }

        public bool IsBlocked(EndEntity entityToCheck, Vector3 targetDir, float width, float length, bool useSafeDis)
        {
            // Only an entity on the same wall, compared by Id, can be blocked by this window.
            if (entityToCheck.OnWall.Id != OnWall.Id)
                return false;

            Vector3 epos = entityToCheck.GetCenter();
            Vector3 endPoint = epos + targetDir.normalized * length;

            // The offset is targetDir turned by TurnRight and scaled to half the corridor width;
            // for example, a width of 2 puts each side 1 unit from the center line.
            Vector3 halfWidthOffset = GeometricConstant.TurnRight * targetDir.normalized * width * 0.5f;

            // The left pair spans the corridor's near end across its width at the entity center;
            // the right pair spans the far end at endPoint.
            Vector3 leftLineStart = epos + halfWidthOffset;
            Vector3 leftLineEnd = epos - halfWidthOffset;

            Vector3 rightLineStart = endPoint + halfWidthOffset;
            Vector3 rightLineEnd = endPoint - halfWidthOffset;

            //see if the space been blocked
            var wallSegment = entityToCheck.OnWall;

            var bRange = GetBlockRange();

            var blockCenter = bRange.Center;
            // With useSafeDis each half-extent grows by MinWorkingOffset; for example, a
            // half-width of 0.5 with an offset of 0.1 becomes 0.6, making the box 0.2 wider
            // overall.
            float XRange = bRange.XBlockRange + (useSafeDis ? 1 : 0) * EngineeringConstant.MinWorkingOffset;
            float YRange = bRange.YBlockRange + (useSafeDis ? 1 : 0) * EngineeringConstant.MinWorkingOffset;
            float ZRange = bRange.ZBlockRange + (useSafeDis ? 1 : 0) * EngineeringConstant.MinWorkingOffset;

            List<List<Vector3>> blockLineStartAndEnd = new List<List<Vector3>>();

            List<List<Vector3>> travelLineStartAndEnd = new List<List<Vector3>>();

            //generate lines
            if (wallSegment.IsWallPlaneXYPlane)
            {
                //for xy plane;
                Vector3 LT = blockCenter.Clone();
                // A wall in the XY plane has a face spanning x and y, so this branch uses only
                // XRange and YRange, maps the corners through XYtoXZ and leaves ZRange unused.
                LT.x += XRange;
                LT.y += YRange;

                Vector3 RT = blockCenter.Clone();
                RT.x -= XRange;
                RT.y += YRange;

                Vector3 LB = blockCenter.Clone();
                LB.x += XRange;
                LB.y -= YRange;

                Vector3 RB = blockCenter.Clone();
                RB.x -= XRange;
                RB.y -= YRange;

                // The four block lines are the box's top, its two sides and its bottom, taken from
                // the corners LT, RT, LB and RB.
                blockLineStartAndEnd.Add(new List<Vector3>() { LT.XYtoXZ(), RT.XYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { LT.XYtoXZ(), LB.XYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { RT.XYtoXZ(), RB.XYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { LB.XYtoXZ(), RB.XYtoXZ() });

                // The first two travel lines are the corridor's short ends; the last two join them
                // into its long sides.
                travelLineStartAndEnd.Add(new List<Vector3>() { leftLineStart.XYtoXZ(), leftLineEnd.XYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { rightLineStart.XYtoXZ(), rightLineEnd.XYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { rightLineStart.XYtoXZ(), leftLineStart.XYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { leftLineEnd.XYtoXZ(), rightLineEnd.XYtoXZ() });
            }
            else
            {
                // XRange is unused here, and ZRange is either half the window width or half the
                // wall thickness, depending on how GetBlockRange oriented the box.
                Vector3 LT = blockCenter.Clone();
                // On other walls the face spans Z and Y, which ZYtoXZ maps to x and z.
                LT.z += ZRange;
                LT.y += YRange;

                Vector3 RT = blockCenter.Clone();
                RT.z -= ZRange;
                RT.y += YRange;

                Vector3 LB = blockCenter.Clone();
                LB.z += ZRange;
                LB.y -= YRange;

                Vector3 RB = blockCenter.Clone();
                RB.z -= ZRange;
                RB.y -= YRange;

                blockLineStartAndEnd.Add(new List<Vector3>() { LT.ZYtoXZ(), RT.ZYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { LT.ZYtoXZ(), LB.ZYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { RT.ZYtoXZ(), RB.ZYtoXZ() });
                blockLineStartAndEnd.Add(new List<Vector3>() { LB.ZYtoXZ(), RB.ZYtoXZ() });

                travelLineStartAndEnd.Add(new List<Vector3>() { leftLineStart.ZYtoXZ(), leftLineEnd.ZYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { rightLineStart.ZYtoXZ(), rightLineEnd.ZYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { rightLineStart.ZYtoXZ(), leftLineStart.ZYtoXZ() });
                travelLineStartAndEnd.Add(new List<Vector3>() { leftLineEnd.ZYtoXZ(), rightLineEnd.ZYtoXZ() });
            }

            // Up to 16 edge pairs are tested, four box edges against four corridor edges; the
            // first meeting pair returns true, and if none meets the method returns false.
            for (int i = 0; i < blockLineStartAndEnd.Count; i++)
            {
                for (int j = 0; j < travelLineStartAndEnd.Count; j++)
                {
                    if (Geometric.Meet(blockLineStartAndEnd[i][0], blockLineStartAndEnd[i][1], travelLineStartAndEnd[j][0], travelLineStartAndEnd[j][1]))
                        return true;
                } //can be blocked
            }

            return false;
        }

        /// <summary>
        /// By default the half-extents are half the wall thickness along x and half the window
        /// width along z; they swap when the wall direction is parallel to the X axis within a
        /// tolerance of 3. For example, a window 1.2 wide on a wall 0.2 thick that runs along x
        /// gives xRange 0.6 and zRange 0.1, with half the height as the y extent.
        /// </summary>
        public BlockRange GetBlockRange()
        {
            var pos = Center;

            var h = Height * 0.5f;

            float xRange, zRange;
            var thickness = this.OnWall.Thickness;
            xRange = thickness * 0.5f;
            zRange = Width * 0.5f;

            if (this.OnWall.WallDir.IsDirParallel(GeometricConstant.PositiveXDir, 3f))
            {
                //parallel to x
                xRange = Width * 0.5f;
                zRange = thickness * 0.5f;
            }

            return new BlockRange(pos, xRange, h, zRange, this);
        }
    }
}
