/*
 * Abstract base for endpoints placed on a wall inside an area, with a position, facing and down
 * directions, and model and material codes. The JSON holds only the ids of the wall and area.
 * UpdateReference resolves them through DataContainer, so it has to run after those collections
 * are loaded. GenerateEntityByJsonData builds the concrete subclass named in the data, then fills
 * it. The Is* predicates sort electrical boxes by casting to BaseBox and testing the model code,
 * material id, power or weak types.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public abstract class EndEntity : EntityBase, IJsonAble
    {
        public Vector3 Position;
        public WallSegment OnWall;
        public Area InArea;
        public Vector3 ForwardDir;
        public Vector3 DownDir;

        /// <summary>
        /// The socket predicates run Convert.ToInt32 on ModelCode, so it must hold numeric text or
        /// those calls throw.
        /// </summary>
        public string ModelCode = "0";
        public string ModelName = "0";
        public string MaterialId = "0";

        #region 插座可用型号
        /// <summary>
        /// The switch predicates compare these constants against MaterialId as exact strings; each
        /// predicate accepts two or three of them.
        /// </summary>
        const string 单联开关_单控 = "400201";
        const string 单联开关_双控 = "400202";
        const string 单联开关_多控 = "400203";

        const string 双联开关_单控 = "400210";
        const string 双联开关_双控 = "400211";
        const string 双联开关_多控 = "400212";

        const string 三联开关_单控 = "400220";
        const string 三联开关_双控 = "400221";

        const string 四联开关_单控 = "400230";
        const string 四联开关_双控 = "400231";

        /// <summary>
        /// IsEle is tested first, so a non-BaseBox returns false before the cast could throw. These
        /// socket tests compare ModelCode as a number, while the switch tests compare MaterialId.
        /// </summary>
        public bool Is5Socket() { return IsEle && ((BaseBox)this).IsSocket && Convert.ToInt32(ModelCode) == 400203; }
        public bool Is5WithSwitchSocket() { return IsEle && ((BaseBox)this).IsSocket && Convert.ToInt32(ModelCode) == 400202; }
        public bool Is5WithUsbSocket() { return IsEle && ((BaseBox)this).IsSocket && Convert.ToInt32(ModelCode) == 400204; }
        public bool IsSpecialSocket() { return IsEle && ((BaseBox)this).IsSocket && ((BaseBox)this).Power > 5500; }

        /// <summary>
        /// The panel tests need an exact count of weak types, so a box with both Phone and Net
        /// fails IsPhonePanel.
        /// </summary>
        public bool IsPhonePanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 1 && ((BaseBox)this).WeakTypes.Contains(BaseBox.WeakType.Phone); }
        public bool IsTVPanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 1 && ((BaseBox)this).WeakTypes.Contains(BaseBox.WeakType.TV); }
        public bool IsNetPanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 1 && ((BaseBox)this).WeakTypes.Contains(BaseBox.WeakType.Net); }
        public bool IsNetPhonePanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 2 && ((BaseBox)this).WeakTypes.ContainsAll(BaseBox.WeakType.Phone, BaseBox.WeakType.Net); }
        public bool IsNetTVPanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 2 && ((BaseBox)this).WeakTypes.ContainsAll(BaseBox.WeakType.Net, BaseBox.WeakType.TV); }
        public bool IsNetNetPanel() { return IsEle && ((BaseBox)this).IsWeak && ((BaseBox)this).WeakTypes.Count == 2 && ((BaseBox)this).WeakTypes.ContainsAll(BaseBox.WeakType.Net, BaseBox.WeakType.Net); }

        public bool IsSingleSwitch() { return IsEle && ((BaseBox)this).IsSwitch && MaterialId.EqualAny(单联开关_单控, 单联开关_双控, 单联开关_多控); }
        public bool IsDoubleSwitch() { return IsEle && ((BaseBox)this).IsSwitch && MaterialId.EqualAny(双联开关_单控, 双联开关_双控, 双联开关_多控); }
        public bool IsTribleSwitch() { return IsEle && ((BaseBox)this).IsSwitch && MaterialId.EqualAny(三联开关_单控, 三联开关_双控); }
        public bool IsQuareSwitch() { return IsEle && ((BaseBox)this).IsSwitch && MaterialId.EqualAny(四联开关_单控, 四联开关_双控); }

        /// <summary>
        /// The power bands do not overlap: (2200, 3520] is 16A, (3520, 5500] is 25A, and above 5500
        /// is special. Power 3520 counts as 16A only.
        /// </summary>
        public bool Is16ASocket() { return IsEle && ((BaseBox)this).IsSocket && ((BaseBox)this).Power > 2200 && ((BaseBox)this).Power <= 3520; }
        public bool Is25ASocket() { return IsEle && ((BaseBox)this).IsSocket && ((BaseBox)this).Power > 3520 && ((BaseBox)this).Power <= 5500; }

        public bool IsWater { get { return this is WaterEntityBase; } }
        public bool IsEle { get { return this is BaseBox; } }

        public bool IsPVCHiddenBox()
        {
            // Any electrical box counts unless it is a weak box, the weak box socket id, or a
            // force box.
            return this is BaseBox && !IsWeakBox() && !IsWeakBoxSocket() && !IsForceBox();
        }

        public bool IsGroundHiddenBox()
        {
            return IsEle && ((BaseBox)this).ThisType.ContainsAny(BaseBox.EleType.ForcePlaneSocket, BaseBox.EleType.WeakPlaneSocket);
        }

        public bool IsForceBox()
        {
            return IsEle && ((BaseBox)this).IsForceBox;
        }

        public bool IsWeakBox()
        {
            return IsEle && ((BaseBox)this).IsWeakBox;
        }

        /// <summary>
        /// Built from ForwardDir and DownDir through Axis(90); LeftDir and UpDir are simply
        /// negations.
        /// </summary>
        public Vector3 RightDir { get { return ForwardDir.Axis(90) * DownDir; } }
        public Vector3 LeftDir { get { return -RightDir; } }
        public Vector3 UpDir { get { return -DownDir; } }

        #endregion
        #region JsonTag
        /// <summary>
        /// These strings are the saved key spellings; changing any of them stops older data from
        /// being read.
        /// </summary>
        internal static readonly string PosKey = "Postition";
        internal static readonly string OnWallKey = "OnWall";
        internal static readonly string AreaKey = "InArea";
        internal static readonly string ForwardKey = "ForwardDir";
        internal static readonly string DownKey = "DownDir";
        internal static readonly string CodeKey = "ModelCode";
        internal static readonly string MatKey = "MaterialId";
        internal static readonly string MNameKey = "ModelName";
        #endregion
        public string OnWallId;

        public string InAreaId;

        public List<SideType> UsedSide;

        public static EndEntity GenerateEntityByJsonData(JsonData data)
        {
            // The class name comes from the type name that EntityBase.ToJsonData wrote. The same
            // data is then applied a second time through FromJsonData.
            EndEntity theEnd = CreateInstance<EndEntity>(data[entityTypeKey].ToString(), data);
            theEnd.FromJsonData(data);
            return theEnd;
        }
        /// <summary>
        /// 根据JsonData创建对象实例
        /// </summary>
        private static T CreateInstance<T>(string className, JsonData data)
        {
            // Names containing Supplyer, Consumer or Water are looked up in the WaterEntity
            // sub-namespace, and all others in this namespace. An unknown name makes Type.GetType
            // return null, and Activator then throws. Passing true lets a non-public parameterless
            // constructor be used.
            var str = typeof(EndEntity).Namespace;
            if (className.Contains("Supplyer") || className.Contains("Consumer") || className.Contains("Water"))
            {
                str += ".WaterEntity";
            }
            return (T)Activator.CreateInstance(Type.GetType(str + "." + className), true);
        }
        public EndEntity() : base() { }
        public EndEntity(string id, Vector3 position, string onWall, string inArea, Vector3 forwardDir, Vector3 downDir) : base(id)
        {
            Position = position;
            OnWallId = onWall;
            InAreaId = inArea;
            ForwardDir = forwardDir;
            DownDir = downDir;
        }

        public virtual void UpdateReference()
        {
            base.UpdateReference();
            InArea = DataContainer.Instance.AllAreas.FindByID(InAreaId);
            OnWall = DataContainer.Instance.AllSegments.FindByID(OnWallId);
        }

        public virtual Vector3 GetCenter()
        {
            return Position;
        }

        public bool IsOnWallLeft()
        {
            // Needs OnWall resolved by UpdateReference first; if it is null, this throws.
            return OnWall.OnWallLeftEndEntities.Contains(this);
        }

        public override JsonData ToJsonData()
        {
            JsonData data = base.ToJsonData();
            data[PosKey] = Position.Vector3ToString();
            // Null ids are written as empty strings, so every key that FromJsonData reads without
            // checking is always present.
            data[OnWallKey] = string.IsNullOrEmpty(OnWallId) ? "" : OnWallId;
            data[AreaKey] = string.IsNullOrEmpty(InAreaId) ? "" : InAreaId;
            data[ForwardKey] = ForwardDir.Vector3ToString();
            data[DownKey] = DownDir.Vector3ToString();
            data[CodeKey] = ModelCode;
            data[MatKey] = MaterialId;
            data[MNameKey] = ModelName;

            return data;
        }

        public override void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }
        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            var posStr = data[PosKey].ToString();
            var wallId = data[OnWallKey].ToString();
            var areaId = data[AreaKey].ToString();
            var forwardStr = data[ForwardKey].ToString();
            var downStr = data[DownKey].ToString();

            var pos = posStr.StringToVector3();
            var forward = forwardStr.StringToVector3();
            var downDir = downStr.StringToVector3();

            Position = pos;
            OnWallId = wallId;
            InAreaId = areaId;
            ForwardDir = forward;
            DownDir = downDir;
            // Only CodeKey is checked; MatKey and MNameKey are assumed to come with it, as
            // ToJsonData always writes all three together.
            if (data.Keys.Contains(CodeKey))
            {
                ModelCode = data[CodeKey].ToString();
                MaterialId = data[MatKey].ToString();
                ModelName = data[MNameKey].ToString();
            }
        }
    }
}
