/*
 * Base for every water end point. It adds the pipe interface point and the inflow direction to
 * what EndEntity holds, and it serialises both beside the base fields. Subclasses mark hot devices
 * by overriding IsHot. They may extend ToJsonData and FromJsonData, calling the base first so that
 * their keys join the same record.
 */
using System;
using LitJson;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 水路端点（供水口、消耗口、前置过滤器）的基类
    /// </summary>
    public abstract class WaterEntityBase : EndEntity, IJsonAble
    {
        /// <summary>
        /// 进水方向：地面内，或进入左/右侧墙体
        /// </summary>
        public enum InternalDirType
        {
            InPlane,
            InWall_left,
            InWall_right,
        }

        /// <summary>
        /// 接管点
        /// </summary>
        public Vector3 PipeInterfacePoint;
        /// <summary>
        /// Defaults to InPlane, the first member, when it is never set or read.
        /// </summary>
        public InternalDirType InDir;

        /// <summary>
        /// Hot-water devices override this; every other water device is cold.
        /// </summary>
        public virtual bool IsHot { get { return false; } }

        /// <summary>
        /// The keys are the field names, so renaming a field changes the JSON key and stops
        /// existing data from being read.
        /// </summary>
        private static readonly string PipeInterfacePointKey = nameof(PipeInterfacePoint);
        private static readonly string InDirKey = nameof(InDir);

        protected WaterEntityBase() { }
        protected WaterEntityBase(string id, Vector3 position, string onWallId, string inAreaId, Vector3 forwardDir, Vector3 downDir, Vector3 pipeInterfacePoint)
            : base(id, position, onWallId, inAreaId, forwardDir, downDir)
        {
            PipeInterfacePoint = pipeInterfacePoint;
        }

        public override JsonData ToJsonData()
        {
            var data = base.ToJsonData();
            data[PipeInterfacePointKey] = PipeInterfacePoint.Vector3ToString();
            // Stored as the enum's integer, so the member order must stay fixed: InPlane 0,
            // InWall_left 1, InWall_right 2.
            data[InDirKey] = (int)InDir;
            return data;
        }

        /// <summary>
        /// Both keys are optional and keep the current values when absent.
        /// </summary>
        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            if (data.Keys.Contains(PipeInterfacePointKey))
            {
                PipeInterfacePoint = data[PipeInterfacePointKey].ToString().StringToVector3();
            }
            if (data.Keys.Contains(InDirKey))
            {
                // The integer is cast without a range check, so a value outside 0..2 becomes an
                // enum value with no name.
                InDir = (InternalDirType)Convert.ToInt32(data[InDirKey].ToString());
            }
        }
    }
}
