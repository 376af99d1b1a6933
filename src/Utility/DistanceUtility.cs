/*
 * Nearest and farthest searches over collections, driven by a caller-supplied distance delegate,
 * plus closest-pair search and sorting by distance. Farthest searches reuse the nearest searches
 * by negating the distance. Collection-to-collection searches call the single-target search once
 * per element. Only a strictly smaller distance replaces the current best, so ties keep the first
 * element met in enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility.Extension;
using UnityEngine;

namespace WiringAlgo_2_0.Utility {
    /// <summary>
    /// 给出一些的点的列表。可以求出一个点到列表中，
    /// 最近的点或远的点，
    /// 也可以求出列表中最近的两个点
    /// </summary>
    public static class DistanceUtility {
        /// <summary>
        /// 计算类型 =>
        /// Find the closest from selection to target
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="selection"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static T1 FindClosestPoint<T1, T2>(this ICollection<T1> selection, ICollection<T2> target, Delegates.GetDistanceBetween<T1, T2> calculator) {
            if (selection.IsEmptyOrNull() || target.IsEmptyOrNull() || calculator == null) {
                throw new FatalError("EmptyListFinderList");
            }

            T1 result = default;

            float minGet = float.MaxValue;

            foreach (T1 t in selection) {

                // The lambda swaps the arguments, so the single-target search still calls
                // calculator(selection element, target element). The result is the selection
                // element with the smallest nearest-target distance.
                var minTem = FindClosestPoint(target, t, (a, b) => calculator(b, a));
                var dis = calculator(t, minTem);
                if (dis < minGet) {
                    minGet = dis;
                    result = t;
                }
            }
            return result;
        }
        /// <summary>
        /// 找到一个距离终点最近的点
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="target"></param>
        /// <param name="calculator"></param>
        /// <returns></returns>
        public static T1 FindClosestPoint<T1, T2>(this ICollection<T1> selection, T2 target, Delegates.GetDistanceBetween<T1, T2> calculator) {
            // For a value-type T2, target == null is never true, so only null reference targets
            // are rejected here.
            if (selection.IsEmptyOrNull() || target == null || calculator == null) {
                throw new FatalError("EmptyListFinder");
            }
            T1 result = default;

            // Starting at float.MaxValue means an infinite or NaN distance never wins; if nothing
            // wins, default(T1) is returned.
            float minGet = float.MaxValue;

            foreach (T1 t in selection) {
                var dis = calculator(t, target);
                if (dis < minGet) {
                    minGet = dis;
                    result = t;
                }
            }
            return result;
        }
        /// <summary>
        /// Find the farest from selection
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="selection"></param>
        /// <returns></returns>
        public static T1 FindFarestPoint<T1, T2>(this ICollection<T1> selection, ICollection<T2> target, Delegates.GetDistanceBetween<T1, T2> calculator) {
            // With the negation, the inner search picks each element's farthest target, and the
            // outer search keeps the element whose farthest target is farthest. Example: s1 is at
            // 1 and 5 from the targets, s2 at 3 and 4; s1 scores 5 and s2 scores 4, so s1 is
            // returned.
            return FindClosestPoint(selection, target, (a, b) => { return -calculator(a, b); });
        }
        /// <summary>
        /// 找到一个距离到target最远的点
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="target"></param>
        /// <param name="calculator"></param>
        /// <returns></returns>
        public static T1 FindFarestPoint<T1, T2>(this ICollection<T1> selection, T2 target, Delegates.GetDistanceBetween<T1, T2> calculator) {
            if (selection.IsEmptyOrNull() || target == null || calculator == null) {
                throw new FatalError("EmptyListFinderFarest");
            }
            // Example: distances 2, 7 and 4 become -2, -7 and -4, so the element at distance 7 is
            // returned.
            return FindClosestPoint(selection, target, (a, b) => { return -calculator(a, b); });
        }

        public static List<T> FindClosestPair<T>(ICollection<T> toFind, Delegates.GetDistanceBetween<T, T> calculator) {
            // Fewer than two elements gives null rather than an exception.
            if (toFind.IsEmptyOrNull() || toFind.Count < 2) {
                return null;
            }
            else {
                List<T> result = new List<T>();

                float minGet = float.MaxValue;

                foreach (T t in toFind) {
                    // Every ordered pair is tried, about n² calls. Pairs whose elements are Equal
                    // are skipped, so copies of one value never pair up, and a collection holding
                    // only equal values throws CantFindPair.
                    foreach (T y in toFind) {
                        if (!t.Equals(y)) {
                            var dis = calculator(t, y);
                            if (dis < minGet) {
                                minGet = dis;
                                result.Clear();
                                result.Add(t);
                                result.Add(y);
                            }
                        }
                    }
                }

                if (result.Count != 2) {
                    throw new FatalError("CantFindPair");
                }

                return result;
            }
        }
        /// <summary>
        /// 在已知的groupA中找到和groupB中最近的两个点，
        /// 两个点分属于不同的group
        /// </summary>
        /// <typeparam name="T">点的类型</typeparam>
        /// <param name="groupA">已连接的组</param>
        /// <param name="groupB">还没有连接的组</param>
        /// <param name="calculator">距离的衡量方法</param>
        /// <returns>返回groupA和groupB最近的两个点（每个点属于不同的组）</returns>

        public static List<T> FindClosestPair<T>(ICollection<T> groupA, ICollection<T> groupB, Delegates.GetDistanceBetween<T, T> calculator) {
            if (groupA.IsEmptyOrNull() || groupB.IsEmptyOrNull()) {
                return null;
            }
            List<T> result = new List<T>();

            float minGet = float.MaxValue;

            foreach (T t in groupA) {
                // For each groupA element, the nearest groupB element is found, with the
                // calculator called as (groupB element, groupA element). The result lists the
                // groupA element first.
                var temAn = FindClosestPoint(groupB, t, calculator);

                var dis = calculator(temAn, t);
                if (dis < minGet) {
                    minGet = dis;
                    result.Clear();
                    result.Add(t);
                    result.Add(temAn);
                }
            }

            if (result.Count != 2) {
                throw new FatalError("CantFindPair");
            }


            return result;
        }

        /// <summary>
        /// 根据给定的方法和点，
        /// 以给定的点为中心，
        /// 求给定点列表中离当前点从近到远排列的点列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toSort"></param>
        /// <param name="checkP"></param>
        /// <param name="calc"></param>
        /// <returns></returns>
        public static List<T> SortByDistanceFromCloseToFar<T>(this List<T> toSort, T checkP, Delegates.GetDistanceBetween<T, T> calc) where T : class {
            // A null list returns null, and a single element returns a copy. Items become
            // dictionary keys, so each distinct item appears at most once in the output even if it
            // was listed twice.
            if (toSort == null || toSort.Count < 2) {
                return toSort?.ToList();
            }
            else {
                Dictionary<T, float> Mapper = new Dictionary<T, float>();

                for (int i = 0; i < toSort.Count; i++) {
                    Mapper.TrickyAdd(toSort[i], calc.Invoke(checkP, toSort[i]), true);
                }

                return Mapper.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value).Keys.ToList();
            }
        }
        /// <summary>
        /// 根据给定的方法和点，
        /// 以给定的点为中心，
        /// 求给定点列表中离当前点从近到远排列的点列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toSort"></param>
        /// <param name="checkP"></param>
        /// <param name="calc"></param>
        /// <returns></returns>
        public static List<T> SortByDistanceFromCloseToFar<T>(this List<T> toSort, Vector3 checkP, Delegates.GetDistanceBetween<T, Vector3> calc) {
            if (toSort == null || toSort.Count < 2) {
                return toSort?.ToList();
            }
            else {
                Dictionary<T, float> Mapper = new Dictionary<T, float>();
                for (int i = 0; i < toSort.Count; i++) {
                    // Unlike the overload above, calc is called as (item, checkP), and T need not
                    // be a class.
                    Mapper.TrickyAdd(toSort[i], calc.Invoke(toSort[i], checkP), true);
                }

                return Mapper.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value).Keys.ToList();
            }
        }
    }
}
