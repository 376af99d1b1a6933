/*
 * Describes one debug shape, a line, a set of points or a text label, as a point list with a
 * colour, name and type. It also converts that shape to and from LitJson data. The static helpers
 * share one lazily created instance. The first call builds it with showNow, and later calls
 * overwrite its fields and call Show, so each call replaces the last shape instead of adding one.
 * ToJsonData and FromJsonData use the same four keys, so data written by one reads back through
 * the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Utility.Extension;


namespace WiringAlgo_2_0.Entity
{
    public class DebugOutput : IJsonAble
    {
        /// <summary>
        /// Shared by every static helper; it holds only the most recent shape.
        /// </summary>
        private static DebugOutput _instance;

        public List<Vector3> Point;
        public Color TheColor;
        public string Name;
        public DebugType Type;

        public static List<DebugOutput> AllDebugOutputs = new List<DebugOutput>();

        public static void Show(WallSegment wall, string name, Color color)
        {
            if (_instance == null)
            {
                // The constructor already calls Show when showNow is true, so returning here
                // avoids a second call.
                _instance = new DebugOutput(wall.Points, color, name, DebugType.Line, true);
                return;
            }

            // The wall's list is stored by reference, so later edits to it also show up in this
            // instance.
            _instance.Point = wall.Points;
            _instance.TheColor = color;
            _instance.Name = name;
            _instance.Type = DebugType.Line;
            _instance.Show();
        }

        public static void ShowLine(string name, Color color, params Vector3[] points)
        {
            if (_instance == null)
            {
                _instance = new DebugOutput(points.ToList(), color, name, DebugType.Line, true);
                return;
            }

            // ToList builds a new list, so later edits to the caller's array do not reach the
            // instance.
            _instance.Point = points.ToList();
            _instance.TheColor = color;
            _instance.Name = name;
            _instance.Type = DebugType.Line;
            _instance.Show();
        }

        public static void ShowLineUp(string name, Color color, float upOffset, params Vector3[] points)
        {
            // The offset goes into a copy, so the caller's array keeps its original values.
            ShowLine(name, color, points.Select(p => p + Vector3.up * upOffset).ToArray());
        }

        public static void ShowPoints(string name, Color color, params Vector3[] points)
        {
            if (_instance == null)
            {
                _instance = new DebugOutput(points.ToList(), color, name, DebugType.Point, true);
                return;
            }

            _instance.Point = points.ToList();
            _instance.TheColor = color;
            _instance.Name = name;
            _instance.Type = DebugType.Point;
            _instance.Show();
        }

        public static void ShowPointsUp(string name, Color color, float upOffset, params Vector3[] points)
        {
            // Each point is raised along world up by upOffset. For example, (1,0,2) with 0.5
            // becomes (1,0.5,2).
            ShowPoints(name, color, points.Select(p => p + Vector3.up * upOffset).ToArray());
        }

        /// <summary>
        /// Used by Clone and JSON loading. Point stays null until it is assigned, and ToJsonData
        /// needs it.
        /// </summary>
        public DebugOutput()
        {
        }

        public DebugOutput(List<Vector3> point, Color theColor, string name, DebugType type, bool showNow = false)
        {
            Point = point;
            TheColor = theColor;
            Name = name;
            Type = type;
            if (showNow)
            {
                Show();
            }
        }

        /// <summary>
        /// ToJsonData and FromJsonData both use these keys, so renaming one stops saved data from
        /// loading.
        /// </summary>
        internal static readonly string pointKey = "Point";
        internal static readonly string colorKey = "Color";
        internal static readonly string nameKey = "Name";
        internal static readonly string typeKey = "Type";

        public JsonData ToJsonData()
        {
            // All points go into one string through Vector3ListToString and are read back with
            // StringToVector3List.
            JsonData res = new JsonData()
            {
                [pointKey] = Point.Vector3ListToString()
            };

            // Each channel is stored under its own name, so the order of the keys does not matter
            // when reading.
            JsonData colorData = new JsonData()
            {
                ["a"] = TheColor.a,
                ["r"] = TheColor.r,
                ["g"] = TheColor.g,
                ["b"] = TheColor.b

            };
            res[colorKey] = colorData;
            res[nameKey] = Name;
            // The enum is stored as its int, so reordering DebugType members changes what saved
            // values mean.
            res[typeKey] = (int) Type;

            return res;
        }

        public void FromJson(string json)
        {
            var jsonData = JsonMapper.ToObject(json);
            this.FromJsonData(jsonData);
        }

        public void FromJsonData(JsonData data)
        {
            // Every value is read through ToString and then converted, so a number stored as int,
            // double or string still parses.
            string point = data[pointKey].ToString();
            JsonData color = data[colorKey];
            string name = data[nameKey].ToString();
            string type = data[typeKey].ToString();

            Point = point.StringToVector3List();
            // The Color constructor takes r, g, b, a, while the JSON lists a first; the values are
            // matched by key name.
            TheColor = new Color(Convert.ToSingle(color["r"].ToString()),
                Convert.ToSingle(color["g"].ToString()),
                Convert.ToSingle(color["b"].ToString()),
                Convert.ToSingle(color["a"].ToString()));
            Name = name;
            Type = (DebugType) Convert.ToInt32(type);
        }

        public DebugOutput Clone()
        {
            // Builds a new point list for the copy, so editing the clone's points leaves the
            // source alone.
            return new DebugOutput()
            {
                Name = Name,
                Point = new List<Vector3>(Point.ToArray()),
                TheColor = new Color(TheColor.r, TheColor.g, TheColor.b, TheColor.a),
                Type = Type
            };
        }

        public void Show()
        {
            return;
        }


        public static void ShowString(string toShow, Vector3 pos)
        {
            if (_instance == null)
            {
                // A text label uses the single position as its anchor and the name as its text,
                // drawn in white with type PowerText.
                _instance = new DebugOutput(new List<Vector3>() {pos}, Color.white, toShow, DebugType.PowerText, true);
                return;
            }

            _instance.TheColor = Color.white;
            _instance.Name = toShow;
            _instance.Point = new List<Vector3>() {pos};
            _instance.Type = DebugType.PowerText;
            _instance.Show();


        }
    }
}
