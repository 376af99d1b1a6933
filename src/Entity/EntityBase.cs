/*
 * The root of all entities: an id, a name, loop ids, and a JSON round trip that records the
 * concrete type name. Several properties switch on the runtime subtype to give a uniform position,
 * wall, area list, pipe type and facing. Kinds they do not match get a zero vector, null, an empty
 * list or UnKnown.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public abstract class EntityBase : IJsonAble
    {

        internal static readonly string idKey = "Id";
        /// <summary>
        /// Stores GetType().Name, which EndEntity.GenerateEntityByJsonData uses to recreate the
        /// subclass, so renaming a subclass breaks saved data.
        /// </summary>
        internal static readonly string entityTypeKey = "EntityType";
        internal static readonly string nameKey = "EntityName";
        private static readonly string loopIdKey = "InLoopIds";

        #region property
        /// <summary>
        /// Set only by a constructor or by FromJsonData.
        /// </summary>
        public string Id { get; private set; }
        public string Name { get; set; }
        #endregion
        internal EntityBase() { }

        /// <summary>
        /// with json data
        /// </summary>
        /// <param name="data"></param>
        internal EntityBase(JsonData data) { FromJsonData(data); }

        public EntityBase(string id)
        {
            Id = id;
        }
        /// <summary>
        /// 最简化的位置
        /// </summary>
        public Vector3 SimplePosition
        {
            get
            {
                if (this is EndEntity)
                {
                    // Water entities are checked before the plain EndEntity case, so they report
                    // their pipe interface point. Structure kinds other than placed entities and
                    // walls fall through to the zero vector.
                    if (this is WaterEntityBase)
                        return (this as WaterEntityBase).PipeInterfacePoint;
                    return (this as EndEntity).Position;
                }
                else if (this is StructureEntity)
                {
                    if (this is PlacedStructureEntity)
                        return (this as PlacedStructureEntity).Position;
                    if (this is WallSegment)
                        return (this as WallSegment).WallCenterPoint;
                }
                return default(Vector3);
            }
        }
        public WallSegment BaseOnWall
        {
            get
            {
                if (this is EndEntity)
                    return (this as EndEntity).OnWall;
                if (this is WallSegment)
                    return this as WallSegment;
                if (this is Door)
                    return (this as Door).OnWall;
                return null;
            }
        }
        public List<Area> BaseInAreas
        {
            get
            {
                // An end entity gets a new one-element list, which holds null if InArea is
                // unresolved. Walls and doors return their own list, so changes to it change
                // theirs.
                if (this is EndEntity)
                    return new List<Area>() { (this as EndEntity).InArea };
                if (this is WallSegment)
                    return (this as WallSegment).AreaOnSide;
                if (this is Door)
                    return (this as Door).AreaOnSide;
                return new List<Area>();
            }
        }

        /// <summary>
        /// Only InLoopId is saved, and after FromJsonData it is never null. UsedInLoopId and
        /// ConnectSeqence are not saved.
        /// </summary>
        public List<int> InLoopId;
        public List<int> UsedInLoopId;

        public TheType TheType
        {
            get
            {
                if (this is BaseBox)
                    return (this as BaseBox).IsForce ? TheType.ForceElePipe : TheType.WeakElePipe;

                if (this is WaterEntityBase)
                    return (this as WaterEntityBase).IsHot ? TheType.HotWaterPipe : TheType.ColdWaterPipe;
                return TheType.UnKnown;
            }
        }
        public Dictionary<Area, List<EntityBase>> ConnectSeqence = new Dictionary<Area, List<EntityBase>>();

        public virtual JsonData ToJsonData()
        {
            JsonData data = new JsonData();

            data[idKey] = Id;
            data[entityTypeKey] = GetType().Name;
            data[nameKey] = Name == null ? "" : Name;
            // Loop ids are written only when non-empty, and a missing key reads back as an empty
            // list, so null and empty both come back as empty.
            if (!InLoopId.IsEmptyOrNull())
                data[loopIdKey] = InLoopId.ToJsonData(a => a);

            return data;
        }

        public virtual void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }
        public virtual void FromJsonData(JsonData data)
        {
            Id = data[idKey].ToString();
            // ToJsonData writes an empty string for a null name, so this key is always present in
            // data this class wrote.
            Name = data[nameKey].ToString();
            if (data.Keys.Contains(loopIdKey))
                InLoopId = data[loopIdKey].ToObjectList(a => Convert.ToInt32(a.ToString()));
            else
            {
                InLoopId = new List<int>();
            }

        }

        public virtual void UpdateReference()
        {

        }

        public Vector3 GetForwardDirTowardArea(Area area)
        {
            EntityBase obj = this;

            // Doors and walls always answer from their wall, a box answers only when it sits on a
            // wall, and anything else gets the zero vector.
            if (obj is Door)
            {
                return (obj as Door).OnWall.GetAreaSideDir(area);
            }
            if (obj is BaseBox)
            {
                BaseBox box = (BaseBox)obj;
                if (box.OnWall != null)
                    return box.OnWall.GetAreaSideDir(area);
            }
            if (obj is WallSegment)
            {
                return ((WallSegment)obj).GetAreaSideDir(area);
            }
            return default(Vector3);
        }

        public override string ToString()
        {
            return Name + " - " + Id;
        }

        public bool IsSupply()
        {
            return this is Door || this is WallSegment || (this is BaseBox && (((BaseBox)this).IsForceBox || ((BaseBox)this).IsWeakBox));
        }

        public bool IsWeakBoxSocket()
        {
            // The weak box socket is recognised only by its Id matching Strings.WeakBoxSocketId.
            if (Id == Strings.WeakBoxSocketId)
                return true;
            return false;
        }

        /// <summary>
        /// Requires no wall and a height above the threshold. A wall-less entity at y 2.7 passes
        /// with the default of 1, and any entity on a wall fails whatever its height.
        /// </summary>
        public bool IsOnTop(float heightThreadHold = 1f)
        {
            return BaseOnWall == null && SimplePosition.y > heightThreadHold;
        }

        public bool IsLightOrSwitch()
        {
            return this is BaseBox && ((BaseBox)this).IsLightOrSwitch ;
        }

        public bool IsSocketSwitch()
        {
            // True only for boxes listed in DataContainer.Instance.ToBeSocketSwitch, so the answer
            // depends on that list's current contents.
            return this is BaseBox && DataContainer.Instance.ToBeSocketSwitch.Contains(this as BaseBox);
        }
    }
}
