/*
 * Models one end device in the wiring layout, such as a force or weak box, a socket, a switch or a
 * light, as a list of EleType values, and builds the pipe connection points on its faces. One of
 * the InitAs methods first resets the per-side lists through InitConnectPoint and then fills
 * ConnectPoints and AvailablePoints, and for some layouts the height layers in ButtonToTopLyer.
 * UsePoint then moves claimed points from the available lists to the used lists. GetButtonToTop,
 * PlaneDistance and the IsPointOn checks all read ConnectPoints. FromJsonData and ToJsonData map
 * the fields to LitJson data under the same keys, and InitPointsOnEntity builds a separate point
 * list for each pipe type.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    /// <summary>
    /// 用于电源盒与弱电箱
    /// </summary>
    public class BaseBox : EndEntity, IJsonAble, IConnecter
    {
        /// <summary>
        /// Read and written under the key SpecialMark. FromJsonData resets it to an empty string
        /// when that key is absent.
        /// </summary>
        public string SpecialMark = String.Empty;

        /// <summary>
        /// ToJsonData stores each type as its int value and FromJsonData casts the ints back, so
        /// renumbering a member changes how stored data is read. One box can hold several types at
        /// once, and the Is properties test membership in ThisType.
        /// </summary>
        public enum EleType
        {
            ForceBox = 1,
            ForceWallSocket = 2,
            ForcePlaneSocket = 3,
            Switch = 11,
            Light = 12,

            WeakBox = 21,
            WeakWallSocket = 22,
            WeakPlaneSocket = 23
        }
        /// <summary>
        /// Stored as its int under the key LoopType. IsSingleLoop counts the five Single values.
        /// UnDefined, which a new box starts with, and Default are not counted.
        /// </summary>
        public enum LoopType
        {
            UnDefined = 0,
            Default = 1,
            single_2_5MM = 2,
            Single_4MM_25A = 3,
            Single_4MM_32A = 4,
            Single_6MM = 5,
            Single_4MM_16A = 6,
        }
        /// <summary>
        /// Stored as ints under the WeakTypes key. ToJsonData writes them only when the list is not
        /// empty.
        /// </summary>
        public enum WeakType
        {
            Net = 1,
            Phone = 2,
            TV = 3,
        }
        /// <summary>
        /// One list per side, addressed by the Index.BaseBox side constants and created by
        /// InitConnectPoint. It holds the full set of points the chosen layout creates.
        /// </summary>
        public List<List<Vector3>> ConnectPoints;
        /// <summary>
        /// Uses the same side layout as ConnectPoints. UsePoint removes a point from its side here
        /// and adds it to the same side of UsedPoints.
        /// </summary>
        public List<List<Vector3>> AvailablePoints;
        public List<List<Vector3>> UsedPoints;
        /// <summary>
        /// Keys match by exact Vector3 equality. Only the full constructor assigns it.
        /// </summary>
        public Dictionary<Vector3, AlgoPath> PathMap;
        public Dictionary<EntityBase, Dictionary<int, Vector3>> PointLoopEntityMap;
        /// <summary>
        /// Connection points grouped into height layers, with layer 0 the lowest. GetButtonToTop
        /// reads layers 0 to 3 by index.
        /// </summary>
        public List<List<Vector3>> ButtonToTopLyer;
        public List<EleType> ThisType;
        public List<WeakType> WeakTypes;
        public float ModelWidth;
        public float ModelHeight;
        public float Power;
        /// <summary>
        /// 是否有防溅水功能
        /// </summary>
        public bool CoverProtectedAgainstSplashingWater;

        //可排除隐藏的开关插座
        public bool IsHidden;
        public bool DontCount;
        public bool LightDontUsePVC;
        public int CustomLoopId;
        public int CustomLoopIndex;

        public LoopType GenerateLoopType;

        //专属，灯开关
        public string ControledSwitchGroup;
        /// <summary>
        /// Starts with four slots. FromJsonData keeps at least four after reading, and ToJsonData
        /// writes null slots as the string "null".
        /// </summary>
        public string[] ControlLightGroupId = new string[4];
        public string LightGroupId;
        /// <summary>
        /// Read and written under the key SwitchGroup, with the same four-slot and "null" handling
        /// as ControlLightGroupId.
        /// </summary>
        public string[] SwitchGroupId = new string[4];

        public Dictionary<TheType, OnSideType> EleThroughOnSideMap { get; set; }
        /// <summary>
        /// Filled by InitPointsOnEntity with one point list per pipe type.
        /// </summary>
        public Dictionary<TheType, List<Vector3>> PointsOnEntity { get; set; } = new Dictionary<TheType, List<Vector3>>();
        //原线路导到线路索引时用的是COnnectPOint，为了兼容性所以新加一个接口
        public Dictionary<TheType, List<ConnectPoint>> PointsOnPlane { get; set; }
        public Dictionary<TheType, bool> TypeUseLeft { get; set; }
        /// <summary>
        /// A box that is both force and weak gets both pipe types.
        /// </summary>
        public void InitPointsOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            if (IsForceBox)
            {
                // Dictionary.Add throws when the type already has an entry, so each pipe type can
                // be initialised only once per box.
                InitPointsOnEntity(TheType.ForceElePipe, forceCount);
            }
            if (IsWeakBox)
            {
                InitPointsOnEntity(TheType.WeakElePipe, weakCount);
            }
            //仅供测试
            foreach (var a in PointsOnEntity)
            {
                // Debug display only: force pipe points are drawn magenta and all other types
                // cyan.
                DebugOutput.ShowPoints("OnBaseBox", a.Key == TheType.ForceElePipe ? Color.magenta : Color.cyan, a.Value.ToArray());
            }
        }
        void InitPointsOnEntity(TheType type, int count)
        {
            // A force box or weak box uses an offset of zero, so its points are centred on
            // Position. Any other type would be shifted down by BaseBoxCenterOffset.
            Vector3 basePosition = Position + DownDir.normalized * (IsForceBox ? 0f : IsWeakBox ? 0f : EngineeringConstant.BaseBoxCenterOffset);
            List<Vector3> points = PointSequenceUtility.GeneratePointsWithCenter(basePosition, LeftDir, EngineeringConstant.ElePipeTrueOffset, count);
            PointsOnEntity.Add(type, points);

        }
        /// <summary>
        /// When a box is both force and weak, the second assignment replaces the first dictionary,
        /// so only the WeakElePipe entry remains. A box that is neither keeps whatever map it
        /// already had.
        /// </summary>
        public void InitEleThroughOnSideOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount)
        {
            if (IsForceBox)
            {
                EleThroughOnSideMap = new Dictionary<TheType, OnSideType>
                {
                    {TheType.ForceElePipe, OnSideType.AtSelfOrMid }
                };
            }
            if (IsWeakBox)
            {
                EleThroughOnSideMap = new Dictionary<TheType, OnSideType>
                {
                    {TheType.WeakElePipe, OnSideType.AtSelfOrMid }
                };
            }
        }
        /// <summary>
        /// Switches and lights count as force devices here. IsForceBox is true for ForceBox alone.
        /// </summary>
        public bool IsForce => ThisType.ContainsAny(EleType.ForceBox, EleType.ForcePlaneSocket, EleType.ForceWallSocket, EleType.Switch, EleType.Light);
        public bool IsLightOrSwitch => ThisType.ContainsAny(EleType.Switch, EleType.Light);
        public bool IsLight => ThisType.Contains(EleType.Light);
        public bool IsSwitch => ThisType.Contains(EleType.Switch);
        public bool IsSocket => ThisType.ContainsAny(EleType.ForceWallSocket, EleType.ForcePlaneSocket);
        public bool IsWeak => ThisType.ContainsAny(EleType.WeakBox, EleType.WeakPlaneSocket, EleType.WeakWallSocket);
        public bool IsWeakBox => ThisType.Contains(EleType.WeakBox);
        public bool IsForceBox => ThisType.Contains(EleType.ForceBox);
        /// <summary>
        /// Covers every type except ForceBox and WeakBox.
        /// </summary>
        public bool Is86Box => ThisType.ContainsAny(EleType.Light, EleType.ForcePlaneSocket, EleType.ForceWallSocket, EleType.WeakPlaneSocket, EleType.WeakWallSocket, EleType.Switch);
        /// <summary>
        /// Leaves ThisType and PathMap unset. FromJsonData assigns ThisType, which the Is
        /// properties need before they can be used.
        /// </summary>
        public BaseBox() { }
        /// <summary>
        /// Only the geometry, the size, the power and the types are set here. Connection points
        /// stay null until one of the InitAs methods runs.
        /// </summary>
        public BaseBox(string id, Vector3 position, string onWall, string inArea, Vector3 forwardDir, Vector3 downDir, float modelWidth, float modelHeight, float power, params EleType[] types) : base(id, position, onWall, inArea, forwardDir, downDir)
        {
            this.PathMap = new Dictionary<Vector3, AlgoPath>();
            this.ThisType = types.ToList();
            this.ModelWidth = modelWidth;
            this.ModelHeight = modelHeight;
            this.Power = power;
        }

        /// <summary>
        /// Keys built with nameof follow the field names, so renaming such a field changes the JSON
        /// key and existing data no longer matches. TypeKey, PowerKey and SwitchGroupKey are fixed
        /// strings that differ from their field names.
        /// </summary>
        private static readonly string WidthKey = nameof(ModelWidth);
        private static readonly string HeightKey = nameof(ModelHeight);
        private static readonly string TypeKey = "EleTypeList";
        private static readonly string PowerKey = "ForcePower";
        private static readonly string weakTypesKey = nameof(WeakTypes);
        private static readonly string InLoopIdKey = nameof(InLoopId);
        private static readonly string LightGroupIdKey = nameof(LightGroupId);
        private static readonly string ControlLightGroupIdKey = nameof(ControlLightGroupId);
        private static readonly string SwitchGroupKey = "SwitchGroup";
        private static readonly string IsHiddenKey = nameof(IsHidden);
        private static readonly string DontCountKey = nameof(DontCount);
        private static readonly string LightDontUsePVCKey = nameof(LightDontUsePVC);
        private static readonly string CustomLoopIdKey = nameof(CustomLoopId);
        private static readonly string CustomLoopIndexKey = nameof(CustomLoopIndex);
        /// <summary>
        /// Builds a pair of points on each of the four sides. InitConnectPoint runs first, so any
        /// points set up earlier, including used ones, are discarded.
        /// </summary>
        public void InitAs86Box()
        {
            InitConnectPoint();

            float inteval = EngineeringConstant.BaseBoxCenterOffset;

            // Each side centre lies BaseBoxCenterOffset from Position, measured along the
            // normalized side direction.
            Vector3 upSideCenter = Position + UpDir.normalized * inteval;
            Vector3 downSideCenter = Position + DownDir.normalized * inteval;
            Vector3 leftSideCenter = Position + LeftDir.normalized * inteval;
            Vector3 rightSideCenter = Position + RightDir.normalized * inteval;

            // Spacing of each pair: the pipe radius plus the box pipe offset.
            float r = EngineeringConstant.EleElvPipeR + EngineeringConstant.BaseBoxPipeOffset;

            // The up and down pairs are spread along LeftDir, while the left and right pairs are
            // spread along UpDir.
            ConnectPoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(upSideCenter, LeftDir, r, 2);
            ConnectPoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(downSideCenter, LeftDir, r, 2);
            ConnectPoints[Index.BaseBoxLeft] = PointSequenceUtility.GeneratePointsWithCenter(leftSideCenter, UpDir, r, 2);
            ConnectPoints[Index.BaseBoxRight] = PointSequenceUtility.GeneratePointsWithCenter(rightSideCenter, UpDir, r, 2);

            // Built by separate calls with the same arguments, so the available points start out
            // equal to the connect points.
            AvailablePoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(upSideCenter, LeftDir, r, 2);
            AvailablePoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(downSideCenter, LeftDir, r, 2);
            AvailablePoints[Index.BaseBoxLeft] = PointSequenceUtility.GeneratePointsWithCenter(leftSideCenter, UpDir, r, 2);
            AvailablePoints[Index.BaseBoxRight] = PointSequenceUtility.GeneratePointsWithCenter(rightSideCenter, UpDir, r, 2);

            // Collects the points of all four sides into one list before grouping them by height.
            List<Vector3> connectPoints = new List<Vector3>();
            for (int i = 0; i < ConnectPoints.Count; i++)
            {
                connectPoints.AppendNoDup(ConnectPoints[i]);
            }

            // Groups the points by exact y, sorts the groups by ascending y and keeps them as
            // layers, so layer 0 is the lowest. GetButtonToTop needs at least four layers from
            // this step.
            ButtonToTopLyer = connectPoints.DivideByValue(a => a.y).OrderBy(a => a.Key).ToDictionary(a => a.Key, a => a.Value).Values.ToList();
        }
        public void InitAsForcePowerBox()
        {
            // The two rows of points lie 0.03 on either side of GetCenter along UpDir, so they are
            // 0.06 apart.
            Vector3 front = GetCenter() + UpDir.normalized * 0.03f;
            Vector3 back = GetCenter() - UpDir.normalized * 0.03f;

            float r = EngineeringConstant.EleElvPipeR + EngineeringConstant.BaseBoxPipeOffset;

            InitConnectPoint();
            // Twelve points per row, spaced along LeftDir. The left and right sides stay empty,
            // and ButtonToTopLyer is not set.
            ConnectPoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(front, LeftDir, r, 12);
            ConnectPoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(back, LeftDir, r, 12);

            AvailablePoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(front, LeftDir, r, 12);
            AvailablePoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(back, LeftDir, r, 12);
        }
        /// <summary>
        /// Uses the same geometry as InitAsForcePowerBox: two rows of twelve points, 0.03 on either
        /// side of the centre.
        /// </summary>
        public void InitAsWeakBox()
        {
            Vector3 front = GetCenter() + UpDir.normalized * 0.03f;
            Vector3 back = GetCenter() - UpDir.normalized * 0.03f;

            float r = EngineeringConstant.EleElvPipeR + EngineeringConstant.BaseBoxPipeOffset;

            InitConnectPoint();
            ConnectPoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(front, LeftDir, r, 12);
            ConnectPoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(back, LeftDir, r, 12);

            AvailablePoints[Index.BaseBoxUp] = PointSequenceUtility.GeneratePointsWithCenter(front, LeftDir, r, 12);
            AvailablePoints[Index.BaseBoxDown] = PointSequenceUtility.GeneratePointsWithCenter(back, LeftDir, r, 12);

        }
        public void InitAsWeakBox_ForceSocket()
        {
            // Two points 0.225 to the left and right of GetCenter, so they are 0.45 apart, both
            // placed on the down side.
            Vector3 left = GetCenter() + LeftDir.normalized * 0.225f;
            Vector3 right = GetCenter() + RightDir.normalized * 0.225f;

            InitConnectPoint();
            ConnectPoints[Index.BaseBoxDown] = new List<Vector3> { left, right };
            AvailablePoints[Index.BaseBoxDown] = new List<Vector3> { left, right };
            // Both points go into layer 0, and three empty layers follow so that GetButtonToTop
            // can read layers 0 to 3.
            ButtonToTopLyer = new List<List<Vector3>>()
            {
                new List<Vector3>(){ConnectPoints[Index.BaseBoxDown][0],ConnectPoints[Index.BaseBoxDown][1] },
                new List<Vector3>(),
                new List<Vector3>(),
                new List<Vector3>(),
            };

        }
        /// <summary>
        /// Replaces all three per-side structures with four empty lists. Every InitAs method calls
        /// this before it fills any side.
        /// </summary>
        void InitConnectPoint()
        {
            ConnectPoints = new List<List<Vector3>>();
            for (int i = 0; i < 4; i++)
            {
                ConnectPoints.Add(new List<Vector3>());
            }
            UsedPoints = new List<List<Vector3>>();
            for (int i = 0; i < 4; i++)
            {
                UsedPoints.Add(new List<Vector3>());
            }
            AvailablePoints = new List<List<Vector3>>();
            for (int i = 0; i < 4; i++)
            {
                AvailablePoints.Add(new List<Vector3>());
            }
        }
        /// <summary>
        /// Searches the sides in index order, and the first side whose available list contains the
        /// point gives up one copy of it to UsedPoints. Matching uses Vector3.Equals, which
        /// compares components exactly. Returns false when the point is not available, for example
        /// when it is already used.
        /// </summary>
        public bool UsePoint(Vector3 toUse)
        {
            for (int i = 0; i < AvailablePoints.Count; i++)
            {
                if (AvailablePoints[i].Contains(toUse))
                {
                    AvailablePoints[i].Remove(toUse);
                    UsedPoints[i].Add(toUse);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 兼容电源接线盒与弱电接线盒
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(string json)
        {
            // Parses the text with LitJson and then reads it exactly as FromJsonData does.
            FromJsonData(JsonMapper.ToObject(json));
        }
        public override void FromJsonData(JsonData data)
        {
            // The base fields are read first. The four keys after this are read without a presence
            // check, so they must exist in the data.
            base.FromJsonData(data);
            // Values are converted through ToString, so a number stored either as a JSON number or
            // as a string is accepted.
            float modelWidth = Convert.ToSingle(data[WidthKey].ToString());
            float modelHeight = Convert.ToSingle(data[HeightKey].ToString());
            List<EleType> eleList = data[TypeKey].ToObjectList(a => (EleType)Convert.ToInt32(a.ToString()));
            float forcePower = Convert.ToSingle(data[PowerKey].ToString());
            // Optional key. When it is absent, InLoopId keeps its current value instead of being
            // cleared. WeakTypes follows the same rule.
            if (data.Keys.Contains(InLoopIdKey))
            {
                InLoopId = data[InLoopIdKey].ToObjectList(a => Convert.ToInt32(a.ToString()));
            }
            if (data.Keys.Contains(weakTypesKey)) { WeakTypes = data[weakTypesKey].ToObjectList(a => (WeakType)Convert.ToInt32(a.ToString())); }
            ModelWidth = modelWidth;
            ModelHeight = modelHeight;
            ThisType = eleList;
            Power = forcePower;
            if (data.Keys.Contains("SpecialMark"))
            {
                SpecialMark = data["SpecialMark"].ToString();
            }
            else
            {
                SpecialMark = "";
            }
            // Optional key. When it is absent, GenerateLoopType keeps its current value, which is
            // UnDefined on a new box.
            if (data.Keys.Contains("LoopType"))
            {
                this.GenerateLoopType = (LoopType)Convert.ToInt32(data["LoopType"].ToString());
            }
            // An empty value is skipped, leaving the flag unchanged.
            if (data.Keys.Contains("CoverProtectedAgainstSplashingWater") && !(data["CoverProtectedAgainstSplashingWater"].ToString().IsEmptyOrNull()))
            {
                CoverProtectedAgainstSplashingWater = Convert.ToBoolean(data["CoverProtectedAgainstSplashingWater"].ToString());
            }
            if (data.Keys.Contains(LightGroupIdKey) && data[LightGroupIdKey] != null)
            {
                var value = data[LightGroupIdKey].ToString();
                // The string "null" that ToJsonData writes for a missing id is turned back into a
                // real null.
                LightGroupId = value == "null" ? null : value;
            }
            if (data.Keys.Contains(ControlLightGroupIdKey) && data[ControlLightGroupIdKey] != null)
            {
                // Null entries keep their slot, and the array keeps at least the four slots the
                // field starts with (UpdateSwitchGroupLoop reads slots 0 to 3).
                ControlLightGroupId = JsonMapper.ToObject(data[ControlLightGroupIdKey].ToJson()).ToObjectList(a => (a != null && a.ToString() != "null") ? a.ToString() : null).ToArray();
                Array.Resize(ref ControlLightGroupId, Math.Max(4, ControlLightGroupId.Length));
            }
            if (data.Keys.Contains(SwitchGroupKey) && data[SwitchGroupKey] != null)
            {
                SwitchGroupId = JsonMapper.ToObject(data[SwitchGroupKey].ToJson()).ToObjectList(a => (a != null && a.ToString() != "null") ? a.ToString() : null).ToArray();
                // For example, the stored list ["a","null"] becomes ["a", null], and the resize
                // then gives ["a", null, null, null]. A list of six entries stays at six.
                Array.Resize(ref SwitchGroupId, Math.Max(4, SwitchGroupId.Length));
            }
            if (data.Keys.Contains(IsHiddenKey) && data[IsHiddenKey] != null)
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
                // FormatException on any other text. The other flags below are read the same way.
                IsHidden = Convert.ToBoolean(data[IsHiddenKey].ToString());
            }
            if (data.Keys.Contains(DontCountKey) && data[DontCountKey] != null)
            {
                DontCount = Convert.ToBoolean(data[DontCountKey].ToString());
            }
            if (data.Keys.Contains(LightDontUsePVCKey) && data[LightDontUsePVCKey] != null)
            {
                LightDontUsePVC = Convert.ToBoolean(data[LightDontUsePVCKey].ToString());
            }
            if (data.Keys.Contains(CustomLoopIdKey) && data[CustomLoopIdKey] != null)
            {
                CustomLoopId = Convert.ToInt32(data[CustomLoopIdKey].ToString());
            }
            if (data.Keys.Contains(CustomLoopIndexKey) && data[CustomLoopIndexKey] != null)
            {
                CustomLoopIndex = Convert.ToInt32(data[CustomLoopIndexKey].ToString());
            }
        }
        /// <summary>
        /// Null group ids are written as the string "null", which FromJsonData reads back as null.
        /// </summary>
        public override JsonData ToJsonData()
        {
            // Starts from the base entity data and adds this class's keys to it.
            var data = base.ToJsonData();
            // The floats are cast to double because LitJson JsonData has no float form.
            data[WidthKey] = (double)ModelWidth;
            data[HeightKey] = (double)ModelHeight;
            if (TypeKey != null)
            {
                data[TypeKey] = ThisType.ToJsonData(a => (int)a);
            }
            data[PowerKey] = (double)Power;
            // Written only when the list is not empty. Reading data that lacks the key leaves the
            // field as it was.
            if (!WeakTypes.IsEmptyOrNull())
            {
                data[weakTypesKey] = WeakTypes.ToJsonData(a => (int)a);
            }
            if (!InLoopId.IsEmptyOrNull())
            {
                data[InLoopIdKey] = InLoopId.ToJsonData(a => a);
            }
            data["SpecialMark"] = SpecialMark;
            data["LoopType"] = (int)GenerateLoopType;
            data["CoverProtectedAgainstSplashingWater"] = CoverProtectedAgainstSplashingWater;
            data[LightGroupIdKey] = LightGroupId == null ? "null" : LightGroupId;
            // Every slot is written, null slots included, so a four-slot array always produces
            // four entries.
            data[ControlLightGroupIdKey] = ControlLightGroupId.ToList().ToJsonData(a => (a == null) ? "null" : a);
            data[SwitchGroupKey] = SwitchGroupId.ToList().ToJsonData(a => (a == null) ? "null" : a);
            data[IsHiddenKey] = IsHidden;
            data[DontCountKey] = DontCount;
            data[LightDontUsePVCKey] = LightDontUsePVC;
            data[CustomLoopIdKey] = CustomLoopId;
            data[CustomLoopIndexKey] = CustomLoopIndex;
            return data;
        }

        public bool IsPointOnDownOrUp(Vector3 toCheck)
        {
            // Membership is tested by exact Vector3 equality on the down and up sides.
            return ConnectPoints[Index.BaseBoxDown].Contains(toCheck) || ConnectPoints[Index.BaseBoxUp].Contains(toCheck);
        }
        public bool IsPointOnDown(Vector3 toCheck)
        {
            return ConnectPoints[Index.BaseBoxDown].Contains(toCheck);
        }
        public bool IsPointOnLeftUpOrRightUp(Vector3 toCheck)
        {
            // When the left side has exactly one point, the result depends only on that point and
            // the right side is never checked.
            var lefts = ConnectPoints[Index.BaseBoxLeft].DeepClone();
            if (lefts.Count == 1)
            {
                return lefts.Contains(toCheck);
            }
            // The reference point lies three DownDir lengths above SimplePosition, so the higher
            // point of the side wins. For example, with DownDir (0,-1,0) and a box at y 1.2, the
            // reference sits at y 4.2.
            if (lefts.FindClosestPoint(this.SimplePosition - DownDir * 3, (a, b) => a.XYZDistance(b)).Equals(toCheck))
            {
                return true;
            }
            var rights = ConnectPoints[Index.BaseBoxRight].DeepClone();
            if (rights.Count == 1)
            {
                return rights.Contains(toCheck);
            }
            if (rights.FindClosestPoint(this.SimplePosition - DownDir * 3, (a, b) => a.XYZDistance(b)).Equals(toCheck))
            {
                return true;
            }
            return false;
        }
        public bool IsPointOnLeft(Vector3 toCheck)
        {
            return ConnectPoints[Index.BaseBoxLeft].Contains(toCheck);
        }
        public bool IsPointOnRight(Vector3 toCheck)
        {
            return ConnectPoints[Index.BaseBoxRight].Contains(toCheck);
        }
        /// <summary>
        /// Picks count connection points for routing. The side or layer order depends on where the
        /// entities in allEntity lie relative to ForwardDir and on fromDownToUp. Whole groups are
        /// added until count is reached, and any extra points are then trimmed. If the box has
        /// fewer points than count, fewer are returned.
        /// </summary>
        public List<Vector3> GetButtonToTop(List<EntityBase> allEntity, int count, bool fromDownToUp)
        {
            List<Vector3> result = new List<Vector3>();

            bool hasEntityOnRight = false;
            bool hasEntityOnLeft = false;
            Vector3 forward = ForwardDir;


            for (int i = 0; i < allEntity.Count; i++)
            {
                // In Unity's left-handed axes, a positive y in the cross product puts the entity
                // to the right of forward. For example, forward (0,0,1) with an offset of (1,0,0)
                // gives y = 1.
                if (Vector3.Cross(forward, allEntity[i].SimplePosition - this.SimplePosition).y > 0)
                {
                    hasEntityOnRight = true;
                }
                else
                {
                    // Entities with a y of exactly zero, such as those straight ahead or behind,
                    // are counted as left.
                    hasEntityOnLeft = true;
                }
            }

            // True only when every device lies on the same side of the forward direction. Then the
            // side facing away is listed after the down side (the up side when going top down) and
            // the near side is listed later.
            // With devices on both sides, or an empty list, layers are used in height order
            // instead.
            bool entityOnOneSide = hasEntityOnLeft != hasEntityOnRight;
            List<List<Vector3>> considerPoint;
            if (entityOnOneSide)
            {
                if (hasEntityOnRight)
                {
                    if (fromDownToUp)
                    {
                        considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ConnectPoints[Index.BaseBoxDown].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxLeft].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxRight].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxUp].ToArray()),
                    };
                    }
                    else
                    {
                        considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ConnectPoints[Index.BaseBoxUp].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxLeft].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxRight].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxDown].ToArray()),
                    };
                    }
                }
                else
                {
                    if (fromDownToUp)
                    {
                        considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ConnectPoints[Index.BaseBoxDown].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxRight].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxLeft].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxUp].ToArray()),
                    };
                    }
                    else
                    {
                        considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ConnectPoints[Index.BaseBoxUp].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxRight].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxLeft].ToArray()),
                        new List<Vector3>(ConnectPoints[Index.BaseBoxDown].ToArray()),
                    };
                    }
                }
            }
            else
            {
                if (fromDownToUp)
                {
                    // This branch needs ButtonToTopLyer with at least four layers, as set by
                    // InitAs86Box or InitAsWeakBox_ForceSocket. Top-down order simply reverses the
                    // layers.
                    considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ButtonToTopLyer[0].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[1].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[2].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[3].ToArray()),
                    };
                }
                else
                {
                    considerPoint = new List<List<Vector3>>()
                    {
                        new List<Vector3>(ButtonToTopLyer[3].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[2].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[1].ToArray()),
                        new List<Vector3>(ButtonToTopLyer[0].ToArray()),
                    };
                }
            }

            // The count is checked before each group is added, so the last group added can
            // overshoot. For example, with count 3 and groups of two, the first two groups give
            // four points.
            for (int i = 0; i < considerPoint.Count; i++)
            {
                if (result.Count >= count)
                {
                    break;
                }
                result.AppendNoDup(considerPoint[i]);
            }
            // Each pass removes one point until exactly count points remain.
            while (result.Count > count)
            {

                // The entity in allEntity nearest to the picked points in the XZ plane decides
                // which point is dropped.
                EntityBase closestEntity = allEntity.FindClosestPoint(result, (a, b) => a.SimplePosition.XZDistance(b));
                Vector3 pointToRemove = result.FindFarestPoint(closestEntity, (a, b) => a.XZDistance(b.SimplePosition));
                // Walks the groups from last to first, skipping empty ones, and takes the first
                // group whose point farthest from that entity is still among the picked points.
                // That point is removed, so the lowest-priority groups lose points first.
                for (int i = considerPoint.Count - 1; i >= 0; i--)
                {
                    if (considerPoint[i].Count == 0)
                    {
                        continue;
                    }
                    pointToRemove = considerPoint[i].FindFarestPoint(closestEntity, (a, b) => a.XZDistance(b.SimplePosition));
                    if (result.Contains(pointToRemove))
                    {
                        break;
                    }
                }
                result.Remove(pointToRemove);
            }


            return result;
        }
        /// <summary>
        /// Finds the other box's point nearest to this box's points, then this box's point nearest
        /// to that one, and returns their XZ distance. Height is ignored, so two points stacked
        /// directly above each other give 0.
        /// </summary>
        public float PlaneDistance(BaseBox box)
        {
            List<Vector3> points1 = box.ConnectPoints.ChangeIntoSingleList();
            List<Vector3> points2 = ConnectPoints.ChangeIntoSingleList();
            Vector3 point1 = points1.FindClosestPoint(points2, (a, b) => a.XZDistance(b));
            Vector3 point2 = points2.FindClosestPoint(point1, (a, b) => a.XZDistance(b));

            return point1.XZDistance(point2);
        }

        /// <summary>
        /// Only the constructor arguments carry over, and InLoopId is emptied. Group ids, flags,
        /// loop settings and connection points keep their defaults, so one of the InitAs methods
        /// must run again on the clone.
        /// </summary>
        public BaseBox Clone(string newId)
        {
            return new BaseBox(newId, this.Position, this.OnWallId, this.InAreaId, this.ForwardDir, this.DownDir, this.ModelWidth, this.ModelHeight, Power, this.ThisType.ToArray())
            {
                InLoopId = new List<int>()
            };
        }

        public bool IsSingleLoop()
        {
            return GenerateLoopType == LoopType.Single_4MM_25A || GenerateLoopType == LoopType.Single_4MM_32A || GenerateLoopType == LoopType.Single_4MM_16A || GenerateLoopType == LoopType.Single_6MM || GenerateLoopType == LoopType.single_2_5MM;
        }
        public bool IsKineticSwitch()
        {
            return false;
        }
        /// <summary>
        /// True only for a light that has an OnWall reference and a non-empty OnWallId.
        /// </summary>
        public bool IsWallLight()
        {
            return IsLight && OnWall != null && !OnWallId.IsEmptyOrNull();
        }
    }
}
