/*
 * Generates evenly spaced points along a direction, either from a start point or centred on a
 * point. Also gives the width such a row takes up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WiringAlgo_2_0.Utility {
    public static class PointSequenceUtility {
        /// <summary>
        /// 根据起点，方向，生成连接点数目和距离生成点的方法
        /// </summary>
        /// <param name="startP"></param>
        /// <param name="towardDir"></param>
        /// <param name="step"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<Vector3> GeneratePointsToward(Vector3 startP, Vector3 towardDir, float step, int count) {
            List<Vector3> result = new List<Vector3>();

            // The direction is normalised, so step alone sets the spacing; a zero direction
            // normalises to zero and every point equals startP. The first point is startP itself.
            Vector3 e1 = towardDir.normalized;

            for (int i = 0; i < count; i++) {
                result.Add(startP + e1 * i * step);
            }

            return result;
        }
        /// <summary>
        /// 根据给定中心点，方向，生成连接点数目和距离生成点的方法
        /// </summary>
        /// <param name="center"></param>
        /// <param name="towardDir"></param>
        /// <param name="step"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<Vector3> GeneratePointsWithCenter(Vector3 center, Vector3 towardDir, float step, int count) {
            // Same as GetConnectionPointOf, with the arguments reordered.
            return GetConnectionPointOf(center, count, towardDir, step);
        }
        /// <summary>
        /// 当前的门外面是墙，有三个中心点，
        /// 求这三根柱子的坐标
        /// </summary>
        /// <param name="centerPoint">中心点坐标</param>
        /// <param name="count">需要几个生成点坐标</param>
        /// <param name="dir">垂直于火线出口的方向</param>
        /// <param name="offset">中心点各个生成点之间的距离</param>
        /// <returns></returns>
        public static List<Vector3> GetConnectionPointOf(Vector3 centerPoint, int count, Vector3 dir, float offset) {
            // A zero or negative count gives an empty list, and a count of 1 gives just the
            // centre; dir is not used in either case.
            if (count <= 0) {
                return new List<Vector3>();
            }
            if (count == 1) {
                return new List<Vector3>() { centerPoint };
            }
            Vector3 getDir = dir.normalized;

            List<Vector3> connectionPointOfCabinets = new List<Vector3>();

            Vector3 startPoint;

            // Example with offset 2: count 3 starts at center − 2·dir, giving −2, 0 and +2. Count
            // 4 starts at center − 1.5·2·dir = −3, giving −3, −1, +1 and +3, so the row stays
            // centred.
            if (count % 2 == 1) {
                int offsetId = (count - 1) / 2;
                startPoint = centerPoint - getDir * offsetId * offset;
            }
            else {
                int offsetId = count / 2;
                startPoint = centerPoint - getDir * (offsetId - 0.5f) * offset;
            }

            Vector3 nowPVar = startPoint;

            for (int i = 0; i < count; i++) {
                connectionPointOfCabinets.Add(nowPVar);
                nowPVar = nowPVar + getDir * offset;
            }

            return connectionPointOfCabinets;
        }

        /// <summary>
        /// 当前柜由小变大
        /// 展开方向上里墙面的距离
        /// </summary>
        /// <param name="count">连接点数目</param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static float GetWidth(int count, float offset) {
            if (count <= 0) {
                return 0;
            }

            if (count == 1) {
                return offset;
            }

            // For any positive count the result is count × offset, so the count-1 branch gives the
            // same value.
            return count * offset;
        }
    }
}
