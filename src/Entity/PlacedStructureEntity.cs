/*
 * Base for structures placed at a position on a wall, in an area, or both: it holds the ids and
 * position, writes them to JSON, reads them back, and turns the ids into Area and WallSegment
 * objects. Ids are written only when non-empty and read only when present, while Position is
 * always written and read. InArea and OnWall stay unset after loading until UpdateReference looks
 * the ids up in DataContainer.Instance, so it has to run before code that reads them, such as
 * Door's geometry.
 */
using System;
using System.Linq;

using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Domain.Data;

using LitJson;

using UnityEngine;

using UnityGeometryHelper;

namespace WiringAlgo_2_0.Entity
{
    public class PlacedStructureEntity : StructureEntity, IJsonAble
    {
        #region Constructor

        public PlacedStructureEntity() : base()
        {
        }

        /// <summary>
        /// Takes the wall id first, unlike the other overloads, which start with the id.
        /// </summary>
        public PlacedStructureEntity(string onWall, string id,Vector3 position) : base(id)
        {
            Position = position;
            OnWallId = onWall;
        }

        public PlacedStructureEntity(string id, Vector3 position, string inArea):base(id)
        {
            Position = position;
            InAreaId = inArea;
        }

        public PlacedStructureEntity(string id, Vector3 position, string inArea, string onWall):base(id)
        {
            Position = position;
            InAreaId = inArea;
            OnWallId = onWall;
        }
           
        #endregion

        public override JsonData ToJsonData()
        {
            JsonData jsonData = base.ToJsonData();

            //在墙上
            if (!OnWallId.IsEmptyOrNull())
            {
                jsonData[onWallIdKey] = OnWallId;
            }
            //在空间中
            if (!InAreaId.IsEmptyOrNull())
            {
                jsonData[inAreaIdKey] = InAreaId;
            }

            jsonData[positionKey] = Position.Vector3ToString();

            return jsonData;
        }

        public override void FromJson(string json)
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            this.FromJsonData(jsonData);
        }

        /// <summary>
        /// A missing id key leaves that field as it was; the position key is read without a check.
        /// </summary>
        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);

            //在墙上
            if (data.Keys.Contains(onWallIdKey))
            {
                OnWallId = data[onWallIdKey].ToString();
            }
            //在空间中
            if (data.Keys.Contains(inAreaIdKey))
            {
                InAreaId = data[inAreaIdKey].ToString();
            }

            Position = data[positionKey].ToString().StringToVector3();
        }

        /// <summary>
        /// Resolves only ids that are non-empty, leaving the other reference as it was.
        /// </summary>
        public override void UpdateReference()
        {
            if (!String.IsNullOrEmpty(InAreaId))
            {
                InArea = DataContainer.Instance.AllAreas.FindByID(InAreaId);
            }
            if (!String.IsNullOrEmpty(OnWallId))
            {
                OnWall = DataContainer.Instance.AllSegments.FindByID(OnWallId);
            }
        }

        #region Field

        public Vector3 Position;
        public string InAreaId;
        public string OnWallId;

        public Area InArea;
        public WallSegment OnWall;

        private static readonly string onWallIdKey = "OnWallId";
        private static readonly string inAreaIdKey = "InAreaId";
        private static readonly string positionKey = "Position";

        #endregion
    }
}
