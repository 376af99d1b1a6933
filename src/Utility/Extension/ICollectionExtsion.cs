/*
 * Static extension helpers for lists, dictionaries and LitJson data, plus a few that work on
 * walls, water paths and points. Most of them rest on a few primitives: AddNoDup and AppendNoDup
 * append without repeats, AddOrNew treats a dictionary of lists as an adjacency map, and
 * IsListIntersectionExist tests for overlap. The graph helpers chain these: GetConnectMap or
 * DoubleAddOrNew build an adjacency dictionary, GetConnectLayer walks it in breadth-first layers,
 * and GetConnectGroup, DividedToGroup and MergeCloseKey gather linked items into groups. Many
 * methods change the list they are called on and return that same list, so callers can see their
 * input change. The JSON helpers write an empty or null list as an empty string and read an empty
 * string back as an empty list.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Exceptions;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class ICollectionExtsion
    {
        #region 基础判断
        /// <summary>
        /// True for a null reference as well as for zero items, so callers can test a collection
        /// before it has been assigned.
        /// </summary>
        public static bool IsEmptyOrNull<T>(this ICollection<T> toCheck)
        {
            return toCheck == null || toCheck.Count == 0;
        }
        public static bool IsEmptyOrNull(this string toCheck)
        {
            return string.IsNullOrEmpty(toCheck);
        }
        /// <summary>
        /// 集合里有一种或多种类型
        /// </summary>
        public static List<T> GetAll<T, T1>(this ICollection<T1> toGet) where T : class
        {
            // 这里已经得到了所有需要的type
            return toGet.Where(one => (one as T) != null).Select(one => one as T).ToList();
        }
        /// <summary>
        /// Builds the whole filtered list only to test its count, so the cost is linear in the
        /// collection. The result is true when at least one item can be cast to T.
        /// </summary>
        public static bool HaveType<T, T1>(this ICollection<T1> toGet) where T : class
        {
            return toGet.GetAll<T, T1>().Count > 0;
        }
        #endregion
        #region 列表合并
        /// <summary>
        /// 两列表合并
        /// </summary>
        /// <param name="ori">原列表</param>
        public static ICollection<T> Append<T>(this ICollection<T> ori, ICollection<T> toAdd, bool allowDup = false)
        {
            // Both branches change ori and return it. With allowDup the two-argument private
            // overload adds every item. Otherwise an item is added only when ori does not already
            // hold it, which also drops repeats inside toAdd.
            if (allowDup) { return ori.Append(toAdd); }
            return ori.AppendNoDup(toAdd);

        }

        private static ICollection<T> Append<T>(this ICollection<T> ori, ICollection<T> toAdd)
        {
            if (toAdd.IsEmptyOrNull()) { return ori; } // ori never null
            else
            {
                foreach (T one in toAdd)
                {
                    ori.Add(one);
                }
                return ori;
            }
        }
        /// <summary>
        /// Contains is checked against ori as it grows, so ori=[1] and toAdd=[1,2,2] give [1,2].
        /// Each check is a linear scan, which makes the merge quadratic.
        /// </summary>
        public static ICollection<T> AppendNoDup<T>(this ICollection<T> ori, ICollection<T> toAdd)
        {
            if (toAdd.IsEmptyOrNull()) { return ori; } // ori never null
            else
            {
                foreach (T one in toAdd)
                {
                    if (!ori.Contains(one))
                    {
                        ori.Add(one);
                    }
                }
                return ori;
            }
        }
        /// <summary>
        /// Returns true only when the item was actually added, so callers can tell a new entry from
        /// an existing one.
        /// </summary>
        public static bool AddNoDup<T>(this ICollection<T> ori, T toAdd)
        {
            if (!ori.Contains(toAdd))
            {
                ori.Add(toAdd);
                return true;
            }
            else { return false; }
        }

        #endregion
        #region 列表成员判定
        /// <summary>
        /// Detects overlap by counting. If the de-duplicated union is shorter than a.Count +
        /// b.Count, something was dropped. For example, a=[1,2] and b=[2,3] give a union of 3, not
        /// 4, so the result is true. A value repeated inside b is counted once.
        /// </summary>
        public static bool IsListIntersectionExist<T>(this List<T> a, List<T> b)
        {
            // Works on a copy so that a itself is not grown by the merge.
            List<T> check = new List<T>(a.ToArray());
            check.AppendNoDup(b);
            return !(check.Count == a.Count + b.Distinct().Count());
        }
        public static bool IsListSeqSame<T>(this List<T> a, List<T> b)
        {
            // The multiset check also guarantees equal counts, so b[i] in the loop below cannot
            // run past the end of b.
            if (a.IsListValueSame(b))
            {
                for (int i = 0; i < a.Count; i++)
                {
                    if (!a[i].Equals(b[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Both the value check and the positional pass use the supplied delegate.
        /// </summary>
        public static bool IsListSeqSame<T>(this List<T> a, List<T> b, Delegates.Compare<T> compare)
        {
            if (a.IsListValueSame(b, compare))
            {
                for (int i = 0; i < a.Count; i++)
                {
                    if (!compare(a[i], b[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }


        }
        /// <summary>
        /// Tests multiset equality and ignores order. Each item of a removes one matching item from
        /// a copy of b, and the copy must end empty. For a=[1,1,2] and b=[1,2,2] the copy goes
        /// [2,2], stays [2,2] because there is no second 1, then becomes [2], so the result is
        /// false.
        /// </summary>
        public static bool IsListValueSame<T>(this List<T> a, List<T> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            List<T> check = new List<T>(b.ToArray());
            for (int i = 0; i < a.Count; i++)
            {
                check.Remove(a[i]);
            }
            return check.Count == 0;
        }
        /// <summary>
        /// Uses the same counting scheme as the Equals version. Each step removes only the first
        /// item of the copy that compare matches, so compare has to pair items one to one.
        /// </summary>
        public static bool IsListValueSame<T>(this List<T> a, List<T> b, Delegates.Compare<T> compare)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            List<T> check = new List<T>(b.ToArray());
            for (int i = 0; i < a.Count; i++)
            {
                check.Remove(a[i], compare);
            }
            return check.Count == 0;
        }
        /// <summary>
        /// 指定用谁的Compare来删除
        /// </summary>
        public static bool Remove<T>(this List<T> a, T b, Delegates.Compare<T> compare)
        {
            // Removes at most one item: the first for which compare(listItem, b) is true. The
            // result reports whether anything was removed.
            for (int i = 0; i < a.Count; i++)
            {
                if (compare(a[i], b))
                {
                    a.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        public static bool ContainsAny<T>(this ICollection<T> a, params T[] toCheck)
        {
            // The cost is the size of a times the length of toCheck. The result is false when a or
            // toCheck is empty.
            foreach (T one in a)
            {
                if (toCheck.Contains(one))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fails early when a has fewer items than toCheck has distinct values.
        /// </summary>
        public static bool ContainsAll<T>(this ICollection<T> a, params T[] toCheck)
        {
            if (a.Count < toCheck.Distinct().Count()) { return false; }
            foreach (var toChecker in toCheck)
            {
                if (!a.Contains(toChecker))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool ContainsAny<T>(this ICollection<T> a, Delegates.Check<T> checker)
        {
            // Stops at the first item the checker accepts, so the checker is not called on later
            // items.
            foreach (T one in a)
            {
                if (checker(one))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 列表筛选操作
        public static List<T> GetListIntersection<T>(this List<T> a, List<T> b)
        {
            List<T> total = new List<T>();
            // Walks b rather than a, so the result keeps b's order and b's repeats: a=[1,2] and
            // b=[2,2,3] give [2,2].
            for (int i = 0; i < b.Count; i++)
            {
                if (a.Contains(b[i]))
                {
                    total.Add(b[i]);
                }
            }
            return total;
        }
        public static List<T> RemoveList<T>(this List<T> a, List<T> toRemove)
        {
            // List.Remove drops only the first matching occurrence, so each entry of toRemove
            // removes one copy from a. For example, [1,1,2] minus [1] leaves [1,2]. The list a is
            // changed in place and returned.
            for (int i = 0; i < toRemove.Count; i++)
            {
                a.Remove(toRemove[i]);
            }
            return a;
        }
        public static List<T> RemoveBy<T>(this List<T> a, Delegates.Check<T> checker)
        {
            for (int i = 0; i < a.Count; i++)
            {
                if (checker(a[i]))
                {
                    // Stepping i back after RemoveAt makes the loop test the item that slid into
                    // this index. Without it, the second of two adjacent matches would stay in the
                    // list.
                    a.RemoveAt(i);
                    i--;
                }
            }
            return a;
        }
        #endregion
        #region Collection Init & Null Check
        public static List<T> SaveInit<T>(this List<T> toInit)
        {
            // An existing list is cleared in place, so every other holder of that reference also
            // sees it empty. Only a null input gets a new list, and in that case the caller must
            // use the return value.
            if (toInit != null)
            {
                toInit.Clear();
            }
            else
            {
                toInit = new List<T>();
            }
            return toInit;
        }
        public static List<T> InitIfNull<T>(this List<T> toInit)
        {
            // An empty list goes through SaveInit and comes back as the same, still empty
            // instance, so only null is replaced. The argument is passed by value, so callers must
            // assign the result, as in list = list.InitIfNull().
            if (toInit.IsEmptyOrNull())
            {
                toInit = toInit.SaveInit();
            }
            return toInit;
        }
        #endregion
        #region Dictionary 简易操作
        /// <summary>
        /// Add value. If list not valid, create a new one.
        /// </summary>
        public static void AddOrNew<TKey, T>(
            this Dictionary<TKey, List<T>> dictionary, TKey key, T value, bool allowDup = false)
        {
            // With allowDup false, a value already in the key's list is skipped without notice. A
            // missing key always gets a new one-item list. Dictionaries built this way serve as
            // the adjacency maps of the graph helpers below.
            if (dictionary.ContainsKey(key))
            {
                if (!allowDup && dictionary[key].Contains(value)) { return; }

                dictionary[key].Add(value);
            }
            else
            {
                dictionary.Add(key, new List<T>() { value });
            }
        }
        /// <summary>
        /// Add value. If list not valid, create a new one.
        /// </summary>
        public static void AddOrAppend<TKey, T>(
            this Dictionary<TKey, List<T>> dictionary, TKey key, List<T> value, bool allowDup = false)
        {
            // For an existing key, each item goes through AddOrNew and follows allowDup. For a new
            // key, the passed list object itself is stored, not a copy, and its own repeats are
            // kept. Later changes to that list then show up in both places.
            if (dictionary.ContainsKey(key))
            {
                for (int i = 0; i < value.Count; i++)
                {
                    dictionary.AddOrNew(key, value[i], allowDup);
                }
            }
            else
            {
                dictionary.Add(key, value);
            }
        }
        public static void DoubleAddOrNew<TKey>(
            this Dictionary<TKey, List<TKey>> dictionary, TKey key, TKey value, bool allowDup = false)
        {
            // Writes the edge in both directions, so key lists value and value lists key. A map
            // kept symmetric this way also has every neighbour as a key, which GetConnectLayer
            // needs because it indexes graph with each node it reaches.
            dictionary.AddOrNew(key, value, allowDup);
            dictionary.AddOrNew(value, key, allowDup);
        }
        /// <summary>
        /// 强制添加字典（如已存在，则覆盖）
        /// </summary>
        public static void TrickyAdd<TKey, T>(this Dictionary<TKey, T> dictionary, TKey key, T value, bool cover = true)
        {
            // Both branches ignore a null key. When the key exists and cover is false nothing
            // changes, so the first stored value wins.
            if (key != null && dictionary.ContainsKey(key) && cover)
            {
                dictionary[key] = value;
            }
            else if ((key != null && !dictionary.ContainsKey(key)))
            {
                dictionary.Add(key, value);
            }
        }
        /// <summary>
        /// 通过checker决定是否覆盖
        /// </summary>
        public static void TrickyAdd<TKey, T>(this Dictionary<TKey, T> dictionary, TKey key, T value, Delegates.Check<T> checker)
        {
            // The checker sees only the new value, never the stored one. A missing key is always
            // added, whatever the checker returns.
            if (key != null && dictionary.ContainsKey(key) && checker(value))
            {
                dictionary[key] = value;
            }
            // 不存在的先加上
            else if ((key != null && !dictionary.ContainsKey(key)))
            {
                dictionary.Add(key, value);
            }

        }
        /// <summary>
        /// 根据比较命令来确定要不要覆盖
        /// </summary>
        public static void TrickyAdd<TKey, T>(this Dictionary<TKey, T> dictionary, TKey key, T value, Delegates.Compare<T> coverValue)
        {
            // coverValue(newValue, oldValue) decides whether to replace. For example, a compare
            // that returns new < old keeps the smallest value seen for each key.
            if (key != null && dictionary.ContainsKey(key) && coverValue(value, dictionary[key]))
            {
                dictionary[key] = value;
            }
            else if ((key != null && !dictionary.ContainsKey(key)))
            {
                dictionary.Add(key, value);
            }
        }
        /// <summary>
        /// Add each value of toMerge into target with the same key. No Dup
        /// </summary>
        public static void MergeWith<TKey, TValue>(
            this Dictionary<TKey, List<TValue>> target, Dictionary<TKey, List<TValue>> toMerge)
        {
            for (int i = 0; i < toMerge.Count; i++)
            {
                foreach (var pair in toMerge)
                {
                    // Every pair goes through AddOrAppend, so a key that is new to target takes
                    // the list object from toMerge itself.
                    target.AddOrAppend(pair.Key, pair.Value);
                }
            }
        }
        public static void InsertBetween<T>(this Dictionary<T, List<T>> dic, List<T> keys, T value)
        {
            // First cuts every edge among the given keys, then links each key to value in both
            // directions. Starting from A↔B with keys [A,B], the result is A↔V and B↔V, so V now
            // sits between them. Each key must already be in dic, or the indexer throws
            // KeyNotFoundException.
            foreach (var key in keys)
            {
                dic[key].RemoveList(keys);
            }
            foreach (var key in keys)
            {
                dic.DoubleAddOrNew(key, value);
            }
        }
        #endregion
        #region Dictionary 特殊操作
        public static T2 SaveGet<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key)
        {
            // Returns default, which is null for reference types, when the key is null or missing,
            // instead of throwing.
            if (key != null && dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            return default;
        }
        public static ICollection<T> SaveReference<T>(this ICollection<T> toGet)
        {
            // Null or empty input returns a new list, so items added to the result do not reach an
            // empty original. Non-empty input is returned as it is.
            if (toGet.IsEmptyOrNull())
            {
                return new List<T>();
            }
            return toGet;
        }

        #endregion
        #region Divide directly or by a Getter

        public static Dictionary<bool, List<T>> DivideBy<T>(this ICollection<T> toDivide, Delegates.Check<T> checker)
        {
            // Both buckets are created first, so dic[true] and dic[false] always exist even when
            // one side is empty. AddOrNew runs with allowDup false, so equal items appear only
            // once in a bucket.
            Dictionary<bool, List<T>> dic = new Dictionary<bool, List<T>>();
            dic.Add(true, new List<T>());
            dic.Add(false, new List<T>());
            foreach (T one in toDivide)
            {
                dic.AddOrNew(checker(one), one);
            }
            return dic;
        }
        public static Dictionary<TKey, List<T>> DivideByValue<TKey, T>(this ICollection<T> toDivide, Delegates.Getter<TKey, T> getter)
        {
            // Buckets exist only for the values the getter actually returns. As in DivideBy, equal
            // items are kept once per bucket.
            Dictionary<TKey, List<T>> dic = new Dictionary<TKey, List<T>>();
            foreach (T one in toDivide)
            {
                dic.AddOrNew(getter(one), one);
            }
            return dic;
        }
        #endregion
        #region Collection Find
        public static List<T> FindBy<T>(this ICollection<T> toFind, Delegates.Check<T> checker)
        {
            List<T> found = new List<T>();
            foreach (T one in toFind)
            {
                if (checker(one))
                {
                    found.Add(one);
                }
            }
            return found;
        }
        /// <summary>
        /// Returns the first entity whose Id matches. It returns null when id is null or empty, or
        /// when nothing matches.
        /// </summary>
        public static T FindByID<T>(this ICollection<T> toFind, string id) where T : EntityBase
        {
            if (string.IsNullOrEmpty(id)) { return null; }
            foreach (T one in toFind)
            {
                if (one.Id == id)
                {
                    return one;
                }
            }
            return null;

        }
        /// <summary>
        /// Keeps the enumeration order of the collection, including any repeated or null ids.
        /// </summary>
        public static List<string> GetIds<T>(this ICollection<T> tofind)where T: EntityBase
        {
            List<string> ids = new List<string>();
            foreach (var one in tofind)
            {
                ids.Add(one.Id);
            }
            return ids;
        }
        #endregion
        #region JsonData Exchange
        public static JsonData ToJsonData(this List<string> toChange)
        {
            // An empty or null list is written as an empty string, not as an empty array.
            // ToObjectList reads that string back as an empty list.
            if (toChange.IsEmptyOrNull()) { return ""; }
            JsonData data = new JsonData();
            for (int i = 0; i < toChange.Count; i++)
            {
                data.Add(toChange[i]);
            }
            return data;
        }
        public static JsonData ToJsonData<TKey,TValue>(this Dictionary<TKey,TValue> toGet, Delegates.ToJsonData<TKey> keyToData, Delegates.ToJsonData<TValue> valueToData)
        {
            // Keys and values go into two parallel arrays under "Key" and "Value". Dictionary
            // enumerates Keys and Values in the same order, so index i of each array belongs to
            // the same entry, and ToDictionary relies on that.
            if (toGet.IsEmptyOrNull()) { return ""; }
            JsonData jsonData = new JsonData();
            JsonData keyData = toGet.Keys.ToList().ToJsonData(keyToData);
            JsonData valueData = toGet.Values.ToList().ToJsonData(valueToData);
            jsonData["Key"] = keyData;
            jsonData["Value"] = valueData;
            if (toGet.Keys.Count == 0)
            {
                jsonData["Key"] = "";
                jsonData["Value"] = "";
            }
            return jsonData;
        }
        public static Dictionary<TKey,TValue> ToDictionary<TKey,TValue>(this JsonData fromData, Delegates.ToObject<TKey> keyToObject, Delegates.ToObject<TValue> valToObject)
        {
            Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();
            // An empty-string JsonData, which the ToJsonData methods write for empty input, gives
            // an empty dictionary. So does an object that lacks either field.
            if (fromData.ToString().IsEmptyOrNull()) { return dic; }
            if (fromData.Keys.IsEmptyOrNull() || !fromData.Keys.Contains("Key") || !fromData.Keys.Contains("Value")) { return dic; }
            JsonData keyData = fromData["Key"];
            JsonData valueData = fromData["Value"];
            List<TKey> keys = keyData.ToObjectList(keyToObject);
            List<TValue> values = valueData.ToObjectList(valToObject);
            // Pairs keys and values by index over the key array, so the value array must be at
            // least as long. A repeated key throws from Dictionary.Add.
            for (int i = 0; i < keys.Count; i++)
            {
                dic.Add(keys[i], values[i]);
            }
            return dic;
        }
        public static JsonData ToJsonData<T>(this List<T> toChange, Delegates.ToJsonData<T> toData)
        {
            // toData is applied to each item in list order. An empty or null list gives "", as in
            // the string version.
            if (toChange.IsEmptyOrNull()) { return ""; }
            JsonData data = new JsonData();
            for (int i = 0; i < toChange.Count; i++)
            {
                data.Add(toData(toChange[i]));
            }
            return data;
        }
        /// <summary>
        /// Each member's own ToJsonData; "" for an empty or null list.
        /// </summary>
        public static JsonData ToJsonData<T>(this List<T> toChange) where T : IJsonAble
        {
            return toChange.ToJsonData(a => a.ToJsonData());
        }
        public static List<string> ToStringList(this JsonData data)
        {
            return data.ToObjectList(a => a.ToString());
        }
        /// <summary>
        /// The value under key, or null when the key is missing.
        /// </summary>
        public static JsonData SaveGet(this JsonData data, string key)
        {
            return data.Keys.Contains(key) ? data[key] : null;
        }
        /// <summary>
        /// // 转换成什么值得用转换器说了算
        /// </summary>
        public static List<T> ToObjectList<T>(this JsonData data, Delegates.ToObject<T> toObj)
        {
            List<T> objects = new List<T>();
            // This check catches the "" that the ToJsonData methods write for empty input and
            // returns an empty list before any enumeration.
            if (data.ToString().IsEmptyOrNull())
            {
                return objects;
            }
            foreach (JsonData one in data)
            {
                objects.Add(toObj(one));
            }
            return objects;
        }
        #endregion

        #region List遍历 移除 
        public static bool Contains<T>(this List<T> a, Delegates.Check<T> checker)
        {
            for (int i = 0; i < a.Count; i++)
            {
                if (checker(a[i]))
                {
                    return true;
                }
            }
            return false;
        }
        public static List<T> RemoveAllDup<T>(this List<T> nodes)
        {
            // Keeps the first occurrence of each value and the order of the rest, as long as
            // Equals is symmetric. For [a,b,a,b], at i=0 the later a is removed, giving [a,b,b];
            // at i=1 the later b goes, giving [a,b]. j-- retests the index that shifted down, and
            // i-- keeps i on the same item when an earlier entry was removed.
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = 0; j < nodes.Count; j++)
                {
                    if (i != j)
                    {
                        if (nodes[i].Equals(nodes[j]))
                        {
                            nodes.RemoveAt(j);
                            if (j < i) { i--; }
                            j--;
                        }
                    }
                }
            }
            return nodes;
        }
        public static List<T> RemoveAllDup<T>(this List<T> nodes, Delegates.Compare<T> checker)
        {
            // Uses the same removal scheme, with checker(nodes[i], nodes[j]) in place of Equals.
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = 0; j < nodes.Count; j++)
                {
                    if (i != j)
                    {
                        if (checker(nodes[i], nodes[j]))
                        {
                            nodes.RemoveAt(j);
                            if (j < i) { i--; }
                            j--;
                        }
                    }
                }
            }
            return nodes;
        }
        /// <summary>
        /// The chain starts at a wall whose start or end neighbours are not in this list, which is
        /// an open end. If every wall has neighbours in the list at both ends, FatalError is
        /// thrown. The rest is built greedily by following IsConnectTo from the current head. The
        /// walls must therefore form one chain reachable from that end; otherwise FatalError is
        /// thrown too.
        /// </summary>
        public static List<WallSegment> SortToSequence(this List<WallSegment> wall)
        {
            List<WallSegment> sorted = new List<WallSegment>();
            WallSegment head = null;
            for (int i = 0; i < wall.Count; i++)
            {
                if (!(wall[i].WallAtEnd.IsListIntersectionExist(wall) && wall[i].WallAtStart.IsListIntersectionExist(wall)))
                {
                    head = wall[i];
                    break;
                }
            }
            if (head == null)
            {
                throw new FatalError("[ICOEX][WallSortToSeq] Head Not Found!");
            }
            sorted.Add(head);
            // remain is a copy, so the caller's list keeps its original order.
            List<WallSegment> remain = new List<WallSegment>(wall.ToArray());
            remain.Remove(head);
            while (remain.Count != 0)
            {
                // Comparing the count with remainBefore catches a pass in which no remaining wall
                // connects to the current head. Without this check the while loop would never end.
                int remainBefore = remain.Count;
                // Each pass takes only the first remaining wall connected to the head, so at a
                // branch the result depends on list order.
                for (int j = 0; j < remain.Count; j++)
                {
                    if (head.IsConnectTo(remain[j]))
                    {
                        head = remain[j];
                        sorted.Add(head);
                        remain.RemoveAt(j);
                        break;
                    }
                }
                if (remain.Count == remainBefore)
                {
                    throw new FatalError("[ICOEX][WallSortToSeq] Walls Not In One Chain!");
                }
            }
            return sorted;
        }
        public static List<List<T>> BreakInto<T>(this List<T> toBreak, T breakP, bool useEXC = false)
        {
            // When breakP is missing and useEXC is false, breakP is appended to the caller's own
            // list. That same list object then comes back as the second part, after an empty first
            // part.
            if (!toBreak.Contains(breakP))
            {
                if (useEXC)
                {
                    throw new FatalError("[ICOEX][ListBreak] BreakPoint Not Contained!");
                }
                toBreak.Add(breakP);
                return new List<List<T>>() { new List<T>(), toBreak };
            }
            // IndexOf picks the first occurrence. The break item is included in both halves:
            // [a,b,c,d] broken at c gives [a,b,c] and [c,d].
            int breakIndex = toBreak.IndexOf(breakP);
            List<T> fromBreak = new List<T>();
            for (int i = breakIndex; i < toBreak.Count; i++)
            {
                fromBreak.Add(toBreak[i]);
            }
            List<T> upToBreak = new List<T>();
            for (int i = 0; i < breakIndex + 1; i++)
            {
                upToBreak.Add(toBreak[i]);
            }
            return new List<List<T>>() { upToBreak, fromBreak };
        }

        public static List<T> ReverseHeadToHead<T>(this List<T> toMove, T head)
        {
            // Rotates rather than reverses: [a,b,c,d] with head c gives a new list [c,d,a,b].
            return toMove.MoveLeftBy(toMove.IndexOf(head));
        }
        public static List<T> ReverseHeadToTarget<T>(this List<T> toMove, Delegates.Check<T> checker)
        {
            // Rotates to the first item the checker accepts. When nothing matches, the original
            // list object is returned unrotated.
            for (int i = 0; i < toMove.Count; i++)
            {
                if (checker(toMove[i]))
                {
                    return toMove.ReverseHeadToHead(toMove[i]);
                }
            }
            return toMove;
        }
        public static List<T> MoveLeftBy<T>(this List<T> toMove, int step )
        {
            List<T> toReturn = new List<T>();
            // Item i of the result is item (i+step) mod Count of the input, so step 1 turns
            // [a,b,c,d] into [b,c,d,a]. Indices stay in range for any step of zero or more. An
            // empty list gives an empty list without ever evaluating the modulo.
            for (int i = 0; i < toMove.Count; i++)
            {
                toReturn.Add(toMove[(i + step) % toMove.Count]);
            }

            return toReturn;

        }
        public static T GetMin<T>(this List<T> toFind, Delegates.GetValue<T> getter)
        {
            // Strict < keeps the earliest item on ties. An empty list returns default, and an item
            // whose value is not below float.MaxValue is never chosen.
            T min = default;
            float minV = float.MaxValue;
            float v;
            for (int i = 0; i < toFind.Count; i++)
            {
                v = getter(toFind[i]);
                if (v<minV)
                {
                    minV = v;
                    min = toFind[i];
                }
            }

            return min;
        }
        public static T GetMax<T>(this List<T> toFind, Delegates.GetValue<T> getter)
        {
            // float.MinValue is the most negative float, so any finite value can win. Ties keep
            // the earliest item, and an empty list returns default.
            T max = default;
            float maxV = float.MinValue;
            float v;
            for (int i = 0; i < toFind.Count; i++)
            {
                v = getter(toFind[i]);
                if (v > maxV)
                {
                    maxV = v;
                    max = toFind[i];
                }
            }

            return max;
        }
        public static T LastOne<T>(this List<T> list)
        {
            // Throws ArgumentOutOfRangeException on an empty list, and so does FirstOne.
            return list[list.Count - 1];
        }
        public static T FirstOne<T>(this List<T> list)
        {
            return list[0];
        }
        /// <summary>
        /// 得到下一个成员（表头自动闭环）
        /// </summary>
        public static T NextOf<T>(this List<T> list, int index)
        {
            // Wraps at the end: with Count 4, NextOf(3) returns item 0.
            return list[(index + 1) % list.Count];
        }
        /// <summary>
        /// 得到列表中前一个成员（表头自动闭环）
        /// </summary>
        public static T PreviousOf<T>(this List<T> list, int index)
        {
            // Index 0 wraps to the last item. On an empty list the exception comes from LastOne.
            int previous = index-1;
            if (previous<0)
            {
                return list.LastOne();
            }
            return list[previous];
        }

        #endregion
        #region 功能扩展
        public static Dictionary<Vector3, List<Vector3>> MergeClosePoints(this Dictionary<Vector3, List<Vector3>> ori, float offset = 0.01f)
        {
            Dictionary<Vector3, List<Vector3>> dic = new Dictionary<Vector3, List<Vector3>>();
            List<Vector3> keys = ori.Keys.ToList();
            List<List<Vector3>> groups = new List<List<Vector3>>();
            bool inGroup;
            // Phase one groups the keys. A key joins each existing group that holds a point close
            // to it under IsClose with offset, or it starts a new group. The loop does not break,
            // so a key close to two groups is added to both.
            for (int i = 0; i < keys.Count; i++)
            {
                inGroup = false;
                for (int j = 0; j < groups.Count; j++)
                {
                    if (keys[i].IsClose(groups[j], offset))
                    {
                        inGroup= true;
                        groups[j].AddNoDup(keys[i]);
                    }
                }
                if (!inGroup)
                {
                    groups.Add(new List<Vector3> { keys[i] });
                }
            }
            // Phase two keys each group by its first point and unions the neighbour lists of all
            // its members.
            for (int i = 0; i < groups.Count; i++)
            {
                List<Vector3> values = new List<Vector3>();
                for (int j = 0; j < groups[i].Count; j++)
                {
                    values.AppendNoDup(ori[groups[i][j]]);
                }
                dic.Add(groups[i][0], values);
            }
            // Phase three rewrites neighbours that belong to a group to that group's first point,
            // removes repeats and drops the key itself. With p and q close, r far away, and p→[r],
            // q→[r], r→[p,q], the groups are [p,q] and [r]. r's list [p,q] becomes [p,p] and then
            // [p], giving p→[r] and r→[p].
            foreach (var one in dic)
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    // Only groups with a point exactly equal to an item of this list are
                    // considered. Once a group matches, every value close to it is replaced.
                    if (one.Value.IsListIntersectionExist(groups[i]))
                    {
                        var group = groups[i];
                        for (int j = 0; j < one.Value.Count; j++)
                        {
                            if (one.Value[j].IsClose(group, offset))
                            {
                                // Replacing list items does not change the dictionary itself, so
                                // it is allowed while dic is being enumerated.
                                one.Value[j] = group[0]; 
                            }
                        }
                        one.Value.RemoveAllDup();
                    }
                }
                one.Value.Remove(one.Key);
            }
            return dic;
        }
        public static bool IsClose(this Vector3 a, List<Vector3> toCheck, float offset = 0.01f)
        {
            // True when a is close to at least one point, and false for an empty list.
            for (int i = 0; i < toCheck.Count; i++)
            {
                if (a.IsClose(toCheck[i], offset))
                {
                    return true;
                }
            }
            return false;
        }
        public static List<T> ChangeIntoSingleList<T>(this List<List<T>> toChange)
        {
            // Flattens the lists in order of first appearance and drops values repeated within or
            // across the inner lists.
            List<T> vals = new List<T> ();
            for (int i = 0; i < toChange.Count; i++)
            {
                vals.AppendNoDup(toChange[i]);
            }
            return vals;
        }
        /// <summary>
        /// Get a graph with different layers. Head will on layer[0], it's next should be on layer[1], so on.
        /// </summary>
        public static List<List<T>> GetConnectLayer<T>(this Dictionary<T, List<T>> graph, T head)
        {
            // Breadth-first layering: used holds every node already placed, so each node appears
            // in one layer only, at its smallest hop count from head. With A→[B,C], B→[A,D], C→[A]
            // and D→[B], the layers are [A], [B,C], [D]. Every node reached must be a key of
            // graph, or the indexer throws.
            List<List<T>> layer = new List<List<T>>() { new List<T>() { head } };
            List<T> used = new List<T>() { head };
            List<T> toStart = new List<T>() { head };
            List<T> toAdd = new List<T>(); // others
            while (!toStart.IsEmptyOrNull())
            {
                for (int i = 0; i < toStart.Count; i++)
                {
                    toAdd.AppendNoDup(graph[toStart[i]]);
                }
                // Removing used drops nodes placed in this or earlier layers. The loop ends when a
                // round finds nothing new.
                toAdd.RemoveList(used);
                used.AppendNoDup(toAdd);
                if (toAdd.Count != 0)
                {
                    layer.Add(toAdd);
                }
                toStart = toAdd;
                toAdd = new List<T>();
            }
            return layer;
        }
        /// <summary>
        /// Get the layer of one element in gragh
        /// </summary>
        public static int GetConnectLayerCount<T>(this List<List<T>> conLayer, T toGet)
        {
            // Returns the layer index, which is the hop count from head, or FixedConstant.Illegal
            // when the item was never reached.
            for (int i = 0; i < conLayer.Count; i++)
            {
                if (conLayer[i].Contains(toGet))
                {
                    return i;
                }
            }
            return FixedConstant.Illegal;
        }
        public static List<List<T>> GetConnectGroup<T>(this Dictionary<T, List<T>> conMap)
        {
            List<List<T>> groups = new List<List<T>>();
            // 先简单分组
            foreach (var pair in conMap)
            {
                // Each key starts a group together with its neighbours.
                List<T> group = new List<T>();
                group.AddNoDup(pair.Key);
                group.AppendNoDup(pair.Value);
                groups.Add(group);
            }
            int colapseNum = groups.Count;
            // Merging group j into group i can create overlaps with groups that were already
            // compared against i, so the whole sweep repeats, up to the starting group count. With
            // A→[B], C→[D] and B→[C], the first sweep gives [A,B,C] and [C,D], and the second
            // joins them into [A,B,C,D].
            for (int t = 0; t < colapseNum; t++)
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    for (int j = i + 1; j < groups.Count; j++)
                    {
                        if (groups[i].IsListIntersectionExist(groups[j]))
                        {
                            groups[i].AppendNoDup(groups[j]);
                            groups.RemoveAt(j);
                            // j-- makes the next iteration test the group that moved into slot j.
                            j--;
                        }
                    }
                }
            }
            return groups;
        }
        public static Dictionary<Tv,List<Tk>> ReverseKeyValue<Tk,Tv>(this Dictionary<Tk,List<Tv>> toReverse)
        {
            // Each value becomes a key that lists the keys it appeared under. A value listed twice
            // under one key is recorded once.
            Dictionary<Tv, List<Tk>> dic = new Dictionary<Tv, List<Tk>>();
            foreach (var pair in toReverse)
            {
                foreach (var value in pair.Value)
                {
                    dic.AddOrNew(value, pair.Key);
                }
            }
            return dic;
        }
        public static Dictionary<Tv, List<Tk>> ReverseKeyValue<Tk, Tv>(this Dictionary<Tk, Tv> toReverse)
        {
            // Keys that share a value are collected into that value's list.
            Dictionary<Tv, List<Tk>> dic = new Dictionary<Tv, List<Tk>>();
            foreach (var pair in toReverse)
            {
                dic.AddOrNew(pair.Value, pair.Key);
            }
            return dic;
        }
        /// <summary>
        /// 根据相连判断把他们连起来（无向）
        /// </summary>
        public static Dictionary<T, List<T>> GetConnectMap<T>(this List<T> toGet, Delegates.Compare<T> isConnect)
        {
            Dictionary<T, List<T>> conect = new Dictionary<T, List<T>>();
            for (int i = 0; i < toGet.Count; i++)
            {
                // Each unordered pair is visited once but tested in both directions, so an
                // asymmetric isConnect gives one-way entries. Items connected to nothing get no
                // key, which matters for GetConnectLayer.
                for (int j = i + 1; j < toGet.Count; j++)
                {
                    if (isConnect(toGet[i], toGet[j]))
                    {
                        conect.AddOrNew(toGet[i], toGet[j]);
                    }
                    if (isConnect(toGet[j], toGet[i]))
                    {
                        conect.AddOrNew(toGet[j], toGet[i]);
                    }
                }
            }
            return conect;
        }
        /// <summary>
        /// GetValueFrom toGet ele
        /// </summary>
        public static List<Tvalue> GetValueFrom<Ttype, Tvalue>(this List<Ttype> toGet, Delegates.GetValueFromType<Ttype, Tvalue> getValueFrom, bool allowDup = true, bool allowNull = false)
        {
            List<Tvalue> toReturn = new List<Tvalue>();
            foreach (var one in toGet)
            {
                Tvalue toGetV = getValueFrom(one);
                // The condition reduces to this: non-null values are always kept, and nulls are
                // kept only when allowNull is set.
                if ((toGetV == null && allowNull) || toGetV != null)
                {
                    if (allowDup)
                    {
                        toReturn.Add(toGetV);
                    }
                    else
                    {
                        toReturn.AddNoDup(toGetV);
                    }

                }
            }
            return toReturn;
        }
        public static List<T> DeepClone<T>(this List<T> toGet)
        {
            // Returns a new list holding the same elements. Changing its membership leaves toGet
            // alone, but reference-type elements are shared, not copied.
            return new List<T>(toGet.ToArray());
        }
        /// <summary>
        /// 将连起来的分成一组一组，如果不连起来的不能通过相连关系判定，直接返回
        /// </summary>
        public static List<List<T>> DividedToGroup<T>(this List<T> toDivide, Delegates.Compare<T> isSameGroup)
        {
            // Works on a copy, so toDivide keeps its items. Each group is seeded from the first
            // remaining item, so groups come out in the order of their earliest member.
            List<T> all = toDivide.DeepClone();
            List<List<T>> groups = new List<List<T>>();
            while (!all.IsEmptyOrNull())
            {
                List<T> thisGroup = new List<T>();
                thisGroup.Add(all[0]);
                all.RemoveAt(0);
                // Members found join the group, and the search runs again until none is found, so
                // a chain of linked items ends in one group.
                List<T> joined = all.FindBy(a => a.IsInSameGroup(thisGroup, isSameGroup));
                while (!joined.IsEmptyOrNull())
                {
                    thisGroup.AppendNoDup(joined);
                    all.RemoveList(joined);
                    joined = all.FindBy(a => a.IsInSameGroup(thisGroup, isSameGroup));
                }
                groups.Add(thisGroup);
            }
            return groups;
        }
        /// <summary>
        /// toCheck is in same group When isSameGroup any member of group to toCheck
        /// </summary>
        public static bool IsInSameGroup<T>(this T toCheck, List<T> group, Delegates.Compare<T> isSameGroup)
        {
            // isSameGroup is called as (groupMember, toCheck). An empty or null group never
            // matches.
            if (group.IsEmptyOrNull()) { return false; }
            foreach (var one in group)
            {
                if (isSameGroup(one,toCheck))
                {
                    return true;
                }
            }
            return false;
        }
        public static List<EntityBase> ToEntityBases(this List<EndEntity> list)
        {
            return list.ToType<EndEntity, EntityBase>();
        }
        /// <summary>
        /// Each point of the paths with the points next to it on any path, both ways.
        /// </summary>
        public static Dictionary<Vector3, List<Vector3>> GetPointMap(this List<WaterPath> paths)
        {
            Dictionary<Vector3, List<Vector3>> map = new Dictionary<Vector3, List<Vector3>>();
            foreach (var path in paths)
            {
                // A path with fewer than two points adds nothing. A point shared by several paths
                // collects neighbours from all of them, without repeats.
                for (int i = 0; i < path.Points.Count - 1; i++)
                {
                    map.DoubleAddOrNew(path.Points[i], path.Points[i + 1]);
                }
            }
            return map;
        }
        /// <summary>
        /// Every path split into two-point segments of the same type.
        /// </summary>
        public static List<WaterPath> BreakToMinSegs(this List<WaterPath> paths)
        {
            List<WaterPath> segs = new List<WaterPath>();
            foreach (var path in paths)
            {
                // A path of n points yields n-1 segments, and a path with a single point yields
                // none.
                for (int i = 0; i < path.Points.Count - 1; i++)
                {
                    segs.Add(new WaterPath(new List<Vector3> { path.Points[i], path.Points[i + 1] }, path.PathType));
                }
            }
            return segs;
        }
        public static List<ConnectPoint> RemoveLightAndSwitchConnectPoints(this List<ConnectPoint> points)
        {
            // Removes, in place, every point for which IsNotSocketLightAndSwitchPoint is true, and
            // returns the same list.
            return points.RemoveBy(a => a.IsNotSocketLightAndSwitchPoint());
        }
        public static bool EqualAny<T>(this T obj, params T[] others)
        {
            // Returns false when others is empty. Because the test is obj.Equals, a null obj
            // throws NullReferenceException.
            foreach (var other in others)
            {
                if (obj.Equals(other)) { return true; }
            }
            return false;
        }
        public static bool EqualAll<T>(this T obj, params T[] others)
        {
            // Returns true when others is empty.
            foreach (var other in others)
            {
                if (!obj.Equals(other)) { return false; }
            }
            return true;
        }
        public static Dictionary<List<TKey>,List<TValue>> MergeCloseKey<TKey, TValue>(this Dictionary<TKey,List<TValue>> toMerge, Delegates.Compare<TKey> isCloseKey, bool allowValueDup = false)
        {
            Dictionary<List<TKey>, List<TValue>> result = new Dictionary<List<TKey>, List<TValue>>();
            // Groups keys transitively by isCloseKey, then gives each group the combined values of
            // its keys. allowValueDup is passed to Append, so repeated values are kept or dropped
            // to match.
            var keyGroups = toMerge.Keys.ToList().DividedToGroup(isCloseKey);
            foreach (var group in keyGroups)
            {
                List<TValue> values = new List<TValue>();
                foreach (var key in group)
                {
                    values.Append(toMerge[key],allowValueDup);
                }
                result.Add(group, values);
            }
            return result.MergeInsValeGroup();
        }
        public static Dictionary<List<TKey>, List<TValue>> MergeCloseKey<TKey, TValue>(this Dictionary<TKey, TValue> toMerge, Delegates.Compare<TKey> isCloseKey, bool allowValueDup = false)
        {
            Dictionary<List<TKey>, List<TValue>> result = new Dictionary<List<TKey>, List<TValue>>();
            // Uses the same grouping, collecting the single value of each key into a list.
            var keyGroups = toMerge.Keys.ToList().DividedToGroup(isCloseKey);
            foreach (var group in keyGroups)
            {
                List<TValue> values = new List<TValue>();
                foreach (var key in group)
                {
                    if (allowValueDup) { values.Add(toMerge[key]); }
                    else
                    {
                        values.AddNoDup(toMerge[key]);
                    }
                }
                result.Add(group, values);
            }
            return result.MergeInsValeGroup();
        }
        public static Dictionary<List<TKey>, List<TValue>> MergeInsValeGroup<TKey, TValue>(this Dictionary<List<TKey>, List<TValue>> toMerge)
        {
            // 获取需要融合的list
            var mergeGroup = __NeedMerge(toMerge);
            // Every key list that overlaps another is folded into one combined entry, and the
            // check repeats until no two key lists share an item. Lookup and Remove by group work
            // because the lists come from the dictionary's own keys, and List keys compare by
            // reference.
            while (!mergeGroup.IsEmptyOrNull())
            {
                // Key lists are flattened without repeats and value lists are unioned. The merged
                // entries are removed before the new entry is added.
                List<TKey> keys = mergeGroup.ChangeIntoSingleList();
                List<TValue> values = new List<TValue>();
                foreach (var group in mergeGroup)
                {
                    values.AppendNoDup(toMerge[group]);
                    toMerge.Remove(group);
                }
                toMerge.Add(keys, values);
                mergeGroup = __NeedMerge(toMerge);
            }
            return toMerge;
        }
        private static List<List<TKey>> __NeedMerge<TKey,TValue>(Dictionary<List<TKey>,List<TValue>> toCheck)
        {
            // Returns both lists of each overlapping pair. An empty result means the key lists are
            // pairwise disjoint.
            List<List<TKey>> overlapping = new List<List<TKey>>();
            List<List<TKey>> keys = toCheck.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                for (int j = i+1; j < keys.Count; j++)
                {
                    if (keys[i].IsListIntersectionExist(keys[j]))
                    {
                        overlapping.Add(keys[i]); overlapping.Add(keys[j]);
                    }
                }
            }
            return overlapping;
        }
        #endregion
    }
}
