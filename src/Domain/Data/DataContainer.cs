#region Defines

#define LabelWaterEntity

#endregion
#region Using

using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.AlgoMain;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Result;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Entity.WaterEntity;
using static WiringAlgo_2_0.Constant.Strings;
using WiringAlgo_2_0.Utility.Extension;

#endregion
namespace WiringAlgo_2_0.Domain.Data
{
    public class DataContainer:IJsonAble
    {
        private static DataContainer _instance = null;
        public static DataContainer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataContainer();
                }
                return _instance;
            }
        }

        internal static readonly string areaKey = "AllAreas";
        internal static readonly string endKey = "AllEndEntities";
        internal static readonly string structureKey = "AllStructureEntities";
        internal static readonly string wallKey = "AllWalls";
        internal static readonly string cycKey = "WaterCycPoints";

        internal static readonly string coldWaterPointsKey = "coldWaterPoints";
        internal static readonly string hotWaterPointsKey = "hotwaterPoints";
        /// <summary>
        /// get all the areas
        /// </summary>
        public List<Area> AllAreas;
        /// <summary>
        /// stores all end entities <see cref="EndEntity"/>, sockets, switches, etc
        /// </summary>
        public List<EndEntity> AllEndEntities;
        /// <summary>
        /// all the structure entities includes windows, doors,windowDoors <see cref="StructureEntity"/>
        /// </summary>
        public List<StructureEntity> AllStructureEntities;
        /// <summary>
        /// wall or segments that doesn't have no area overlaps in either left or right
        /// 仅仅是墙内存，非墙
        /// </summary>
        public List<WallSegment> AllSegments;
        /// <summary>
        /// about the size of all the baseBox models.
        /// 86款
        /// </summary>
        public BaseBox ForceBox;
        /// <summary>
        /// 86款
        /// </summary>
        public BaseBox WeakBox;

        // Struct Connect Wall
        /// <summary>
        /// 连接墙体列表
        /// Key 内墙id
        /// Values 该墙连接的所有墙Id
        /// </summary>
        public Dictionary<string, List<string>> ConnectWallIdMap;
        /// <summary>
        /// 86线盒对应模型信息列表
        /// 强电
        /// </summary>
        public List<List<Area>> ForceAreaLayer;
        /// <summary>
        /// 86线盒对应模型信息列表
        /// 弱电
        /// </summary>        
        public List<List<Area>> WeakAreaLayer;
        /// <summary>
        /// Data Container 容器里的 86款中的 WeakBox加inner = WeakBoxSocket
        /// 这个86dateA对应模型信息
        /// </summary>
        public BaseBox WeakBoxSocket;
        /// <summary>
        /// 进行前置算法，获取喷淋/插座最优摆放
        /// 机械臂中由backstage通过AlgoGenerateAndExportSettings进行配置
        /// IsSprinklerPrefilter
        /// ISSocketPrefilter
        /// </summary>
        public WaterPrefilter WaterPrefilterIns;
        /// <summary>
        /// 墙线安全边距，墙边插座向内收 SafeOffset 内缩
        /// </summary>
        public float CurrentSafeOffset;
        /// <summary>
        /// EntityBase 电器的连接Map，用于前端索回路
        /// </summary>
        public Dictionary<EntityBase, List<EntityBase>> EntityConnectMap;
        /// <summary>
        /// EntityBase 水路的连接Map，用于前端索回路
        /// </summary>
        public Dictionary<EntityBase, List<EntityBase>> WaterConnectMap;
        private int _tempId = 0;
        /// <summary>
        /// 电器主算法出参
        /// </summary>
        public EleMainResult EleMainRes;
        /// <summary>
        /// 水路主算法出参
        /// </summary>
        public WaterMainResult WaterMainRes;

        public JsonData ToJsonData()
        {
            JsonData res = new JsonData
            {
                [areaKey] = AllAreas.IsEmptyOrNull()
                    ? ""
                    : AllAreas.ToJsonData(),
                [endKey] = AllEndEntities.IsEmptyOrNull()
                    ? ""
                    : AllEndEntities.ToJsonData(),
                [structureKey] = AllStructureEntities.IsEmptyOrNull()
                    ? ""
                    : AllStructureEntities.ToJsonData(),
                [wallKey] = AllSegments.IsEmptyOrNull()
                    ? ""
                    : AllSegments.ToJsonData()
            };
            return res;
        }

        public void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }

        public void FromJsonData(JsonData data)
        {
            if (data == null)
            {
                throw new DataError("DCFJS");
            }

            JsonData areas = data[areaKey];
            JsonData ends = data[endKey];
            JsonData structs = data[structureKey];
            JsonData walls = data[wallKey];

            if (areas.IsArray)
            {
                AllAreas = AllAreas.SaveInit();
                foreach (JsonData d in areas)
                {
                    AllAreas.Add(new Area(d));
                }
            }

            if (ends.IsArray)
            {
                AllEndEntities = AllEndEntities.SaveInit();
                foreach (JsonData d in ends)
                {
                    if (!d[EntityBase.entityTypeKey].ToString().IsEmptyOrNull())
                        AllEndEntities.Add(EndEntity.GenerateEntityByJsonData(d));
                }
                for(int i=0;i<AllEndEntities.Count;i++)
                {
                    if(AllEndEntities[i] is BaseBox&&((BaseBox)AllEndEntities[i]).IsForceBox)
                    {
                        ForceBox = AllEndEntities[i] as BaseBox;
                    }
                    if (AllEndEntities[i] is BaseBox && ((BaseBox)AllEndEntities[i]).IsWeakBox)
                    {
                        WeakBox = AllEndEntities[i] as BaseBox;
                    }
                }
            }

            if (structs.IsArray)
            {
                AllStructureEntities = AllStructureEntities.SaveInit();
                foreach (JsonData d in structs)
                {
                    if (!d[EntityBase.entityTypeKey].ToString().IsEmptyOrNull())
                        AllStructureEntities.Add(StructureEntity.GenerateEntityFromJsonData(d));
                }
            }

            if (walls.IsArray)
            {
                AllSegments = AllSegments.SaveInit();
                foreach (JsonData d in walls)
                {
                    AllSegments.Add(new WallSegment(d));
                }
            }

            if (data.Keys.Contains(cycKey))
            {
                JsonData cycData = data[cycKey];
                if (cycData != null
                    && !cycData.ToString().IsEmptyOrNull()
                    && cycData.ToString().ToUpper() != "NULL")
                {
                    OnColdPoints = new List<WaterCycPoint>();
                    OnHotPoints = new List<WaterCycPoint>();

                    if (cycData.Keys.Contains(coldWaterPointsKey)
                        && !cycData[coldWaterPointsKey].ToString().IsEmptyOrNull())
                    {
                        if (cycData[coldWaterPointsKey].IsArray)
                        {
                            foreach (JsonData item in cycData[coldWaterPointsKey])
                            {
                                WaterCycPoint cp = new WaterCycPoint();
                                cp.FromJsonData(item);
                                OnColdPoints.Add(cp);
                            }
                        }
                    }
                    if(cycData.Keys.Contains(hotWaterPointsKey)
                        && !cycData[hotWaterPointsKey].ToString().IsEmptyOrNull())
                    {
                        if (cycData[hotWaterPointsKey].IsArray)
                        {
                            foreach (JsonData item in cycData[hotWaterPointsKey])
                            {
                                WaterCycPoint cp = new WaterCycPoint();
                                cp.FromJsonData(item);
                                OnHotPoints.Add(cp);
                            }
                        }
                    }
                }
            }
        }

        public List<WallSegment> GetWallsById(List<string> id)
        {
            List<WallSegment> res = new List<WallSegment>();

            for (int i = 0; i < AllSegments.Count; i++)
            {
                if (id.Contains(AllSegments[i].Id))
                {
                    res.Add(AllSegments[i]);
                }
            }

            return res;
        }

        public WallSegment GetWallById(string id)
        {
            for (int i = 0; i < AllSegments.Count; i++)
            {
                if (id.Equals(AllSegments[i].Id))
                {
                    return AllSegments[i];
                }
            }

            return null;
        }

        public List<Area> GetAreasById(List<string> id)
        {
            List<Area> res = new List<Area>();

            if (AllAreas.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return res;
            }

            for (int i = 0; i < AllAreas.Count; i++)
            {
                if (id.Contains(AllAreas[i].Id))
                {
                    res.Add(AllAreas[i]);
                }
            }

            return res;
        }

        public Area GetAreaById(string id)
        {
            if (AllAreas.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return null;
            }

            for (int i = 0; i < AllAreas.Count; i++)
            {
                if (id.Equals(AllAreas[i].Id))
                {
                    return AllAreas[i];
                }
            }

            return null;
        }

        public List<EndEntity> GetEndEntitiesById(List<string> id)
        {
            List<EndEntity> res = new List<EndEntity>();

            if (AllEndEntities.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return res;
            }

            for (int i = 0; i < AllEndEntities.Count; i++)
            {
                if (id.Contains(AllEndEntities[i].Id))
                {
                    res.Add(AllEndEntities[i]);
                }
            }

            return res;
        }

        public EndEntity GetEndEntityById(string id)
        {
            if (AllEndEntities.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return null;
            }

            for (int i = 0; i < AllEndEntities.Count; i++)
            {
                if (id.Equals(AllEndEntities[i].Id))
                {
                    return AllEndEntities[i];
                }
            }

            return null;
        }

        public List<StructureEntity> GetStructureEntitiesById(List<string> id)
        {
            List<StructureEntity> res = new List<StructureEntity>();

            if (AllStructureEntities.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return res;
            }

            for (int i = 0; i < AllStructureEntities.Count; i++)
            {
                if (id.Contains(AllStructureEntities[i].Id))
                {
                    res.Add(AllStructureEntities[i]);
                }
            }

            return res;
        }

        public StructureEntity GetStructureEntityById(string id)
        {
            if (AllStructureEntities.IsEmptyOrNull() || id.IsEmptyOrNull())
            {
                return null;
            }

            for (int i = 0; i < AllStructureEntities.Count; i++)
            {
                if (id.Equals(AllStructureEntities[i].Id))
                {
                    return AllStructureEntities[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 更新所有数据引用类
        /// </summary>
        public void UpdateAllReference()
        {
            if (!AllAreas.IsEmptyOrNull())
            {
                for (int i = 0; i < AllAreas.Count; i++)
                {
                    AllAreas[i].UpdateReference();
                }
            }

            if (!AllStructureEntities.IsEmptyOrNull())
            {
                for (int i = 0; i < AllStructureEntities.Count; i++)
                {
                    AllStructureEntities[i].UpdateReference();
                }
            }

            if (!AllSegments.IsEmptyOrNull())
            {
                for (int i = 0; i < AllSegments.Count; i++)
                {
                    AllSegments[i].UpdateReference();
                }
            }

            if (!AllEndEntities.IsEmptyOrNull())
            {
                for (int i = 0; i < AllEndEntities.Count; i++)
                {
                    AllEndEntities[i].UpdateReference();
                }
            }
        }

       
        /// <summary>
        /// Init the box type.
        /// </summary>
        public void InitAllBaseBox()
        {
            if(!AllEndEntities.IsEmptyOrNull())
            {
                BaseBox tempWeakBox = null;
                for (int i=0;i<AllEndEntities.Count;i++)
                {
                    if(AllEndEntities[i] is BaseBox)
                    {
                        if(((BaseBox)AllEndEntities[i]).Is86Box)
                        {
                            ((BaseBox)AllEndEntities[i]).InitAs86Box();
                        }
                        if (((BaseBox)AllEndEntities[i]).IsWeakBox)
                        {
                            ((BaseBox)AllEndEntities[i]).InitAsWeakBox();
                            tempWeakBox = (BaseBox)AllEndEntities[i];
                        }
                        if (((BaseBox)AllEndEntities[i]).IsForceBox)
                        {
                            ((BaseBox)AllEndEntities[i]).InitAsForcePowerBox();
                        }
                    }
                }
                if (tempWeakBox != null)//弱电模型初始化
                {
                    if (tempWeakBox.InArea == null)
                    {
                        throw new NoArea("WeakBox- " + tempWeakBox.Id + "is in area " + tempWeakBox.InAreaId + " which is not existed");
                    }
                    BaseBox weakBoxSocket = tempWeakBox.Clone(WeakBoxSocketId);
                    weakBoxSocket.Name = tempWeakBox.Name;
                    weakBoxSocket.ThisType = new List<BaseBox.EleType> { BaseBox.EleType.ForceWallSocket };//这个模型在后续算法以及前端解析是被当作强电
                    weakBoxSocket.Power = 150f;
                    weakBoxSocket.UpdateReference();
                    weakBoxSocket.InitAsWeakBox_ForceSocket();
                    AllEndEntities.Add(weakBoxSocket);
                    weakBoxSocket.InArea.InAreaEndEntities.Add(weakBoxSocket);
                    weakBoxSocket.InArea.InAreaEndEntitiesIds.Add(weakBoxSocket.Id);
                    if (tempWeakBox.OnWall.OnWallRightEndEntities.Contains(tempWeakBox))
                    {
                        tempWeakBox.OnWall.OnWallRightEndEntities.Add(weakBoxSocket);
                        tempWeakBox.OnWall.OnWallRightEndEntitiesId.Add(weakBoxSocket.Id);
                    }
                    else
                    {
                        tempWeakBox.OnWall.OnWallLeftEndEntities.Add(weakBoxSocket);
                        tempWeakBox.OnWall.OnWallLeftEndEntitiesId.Add(weakBoxSocket.Id);
                    }

                    Instance.WeakBoxSocket = weakBoxSocket;
                }
            }
        }

        /// <summary> 
        /// 获取最近WallSegment
        /// 移机 位置决定属于哪个Area
        /// </summary>
        /// <param name="modelP"></param>
        /// <returns></returns>
        public WallSegment GetClosestWallSeg(Vector3 modelP)
        {
            List<WallSegment> segs = new List<WallSegment>(AllSegments.ToArray());
            if (segs.Count == 0) { return null; }

            WallSegment temp = segs[0];
            float minDistance = float.MaxValue;
            for (int i = 0; i < segs.Count; i++)
            {
                Vector3 p = Geometric.GetHoverPoint(segs[i].WallStartPoint,
                                                    segs[i].WallEndPoint,
                                                    modelP,
                                                    999999);
                if (!p.Equals(new Vector3()))
                {
                    float temDis = Vector3.Distance(p, modelP);
                    if (temDis < minDistance)
                    {
                        minDistance = temDis;
                        temp = segs[i];
                    }
                }
            }
            return temp;
        }


        /// <summary>  
        /// 获取点所在区域
        /// 点所在区域(<see cref="Area"/>定义内部离墙面偏移量 0.03f)
        /// </summary>
        /// <param name="modelP"></param>
        /// <returns></returns>
        public Area GetAreaPointIn(Vector3 modelP)
        {
            List<Area> areas = AllAreas.DeepClone();
            if (areas.IsEmptyOrNull()) { return null; }
            foreach (Area a in areas)
            {
                if (a.IsPointAlmostInArea(modelP, 0.03f))
                {
                    return a;
                }
            }

            return null;
        }


        /// <summary>
        /// 更新进入区域给水路计数器
        /// </summary>
        public void UpdateWaterCountInArea()
        {
            //所有水路实体
            List<EndEntity> waterPoints = AllEndEntities.FindBy(a => a is WaterEntityBase);
            foreach (EndEntity p in waterPoints)
            {
                //楼层入户数
                if (p is DoubleConsumer
                    || p is HotWaterSupplyer_NotDivided)
                    WaterCounter.Instance.AddDoubleInnerInArea(p.InAreaId);
                else
                    WaterCounter.Instance.AddInnerInArea(p.InAreaId);
                //终端点位数
                if (p is DoubleConsumer)
                {
                    WaterCounter.Instance.AddDoubleWaterPop();
                    WaterCounter.Instance.AddDoubleWaterPopInArea(p.InAreaId);
                }
                else if (p is ColdWaterConsumer)
                {
                    WaterCounter.Instance.AddColdWaterPop();
                    WaterCounter.Instance.AddColdWaterPopInArea(p.InAreaId);
                }
                else if (p is HotWaterConsumer)
                {
                    WaterCounter.Instance.AddHotWaterPop();
                    WaterCounter.Instance.AddHotWaterPopInArea(p.InAreaId);
                }
            }
        }


        /// <summary>
        /// 更新其水路坐标
        /// </summary>
        public void UpdateWaterPos()
        {
            //筛选出所有水路实体AllWaterEntities
            List<EndEntity> waterEntities =
                AllEndEntities.FindBy(a => a is WaterEntityBase);
            //所有双联点
            List<EndEntity> da =
                waterEntities.FindBy(a => a is DoubleConsumer);
            //所有热水 分开
            List<EndEntity> ha =
                waterEntities.FindBy(a => a is HotWaterSupplyer_NotDivided);
            //同层冷供
            List<EndEntity> ca =
                waterEntities.FindBy(a => a is ColdWaterSupplyer);

            foreach(EndEntity we in waterEntities)
            {
                OriAreaWaterEntity.AddOrNew(we.InAreaId, we);
            }

            //PipeInterfacePoint
            //热供管理是分开的，暂时将其坐标设置在墙体上，然后进入Area后，微调；修改原始解析数据极为不利
            UpdateAllReference();
            foreach (EndEntity eeD in da)
            {
                WallSegment _wall = eeD.OnWall;
                eeD.Position +=
                    (_wall.OnWallLeftEndEntities.
                    Contains(eeD) ? _wall.WallLeftDir : _wall.WallRightDir)
                    * 0.03f;//3cm
            }
            foreach (EndEntity eeH in ha)
            {
                WallSegment _wall = eeH.OnWall;
                eeH.Position +=
                    (_wall.OnWallLeftEndEntities.
                    Contains(eeH) ? _wall.WallLeftDir : _wall.WallRightDir)
                    * 0.035f;//3.5cm 由于双联在前，所以这里可以与扩展墙体安全距离一样
            }
            foreach (EndEntity eeC in ca)
            {
                WallSegment _wall = eeC.OnWall;
                eeC.Position +=
                    (_wall.OnWallLeftEndEntities.
                    Contains(eeC) ? _wall.WallLeftDir : _wall.WallRightDir)
                    * (_wall.Thickness * 0.5f + 0.01f);//离墙表面一点
                ((ColdWaterSupplyer)eeC).PipeInterfacePoint = eeC.Position;
                AlgoGenerateAndExportSettings.Instance.ColdSupply =
                    ((ColdWaterSupplyer)eeC).PipeR == 32
                    ? AlgoGenerateAndExportSettings.WaterPipe.PipeFPS32
                    : AlgoGenerateAndExportSettings.WaterPipe.PipeFPS25;
            }
        }

        public void UpdateHotWaterSupplyer()
        {

            List<EndEntity> hotS = AllEndEntities.FindBy(a => a is HotWaterSupplyer_NotDivided);
            AllEndEntities.RemoveList(hotS);

            List<EndEntity> result = new List<EndEntity>();
            //冷热供合并
            foreach (HotWaterSupplyer_NotDivided e in hotS)
            {
                HotWaterSupplyer HS = new HotWaterSupplyer(e.Id, e.Position, e.OnWallId, e.InAreaId, e.ForwardDir, e.DownDir, e.Position);
                HS.Name = e.Name;
                ColdWaterConsumer CC = new ColdWaterConsumer(e.Id+"_HotSupplyer's ColdConsumer", e.Position, e.OnWallId, e.InAreaId, e.ForwardDir, e.DownDir, e.Position);
                CC.Name = e.Name;
                Vector3 leftDir = e.LeftDir.normalized;
                HS.Position += -leftDir * 0.1f;
                CC.Position += leftDir * 0.1f;

                HS.PipeInterfacePoint = HS.Position;
                CC.PipeInterfacePoint = CC.Position;
#if LabelWaterEntity
                HS.ModelCode = e.ModelCode;
                HS.ModelName = e.ModelName;
                CC.ModelCode = "0";
#endif
                result.Add(HS);
                result.Add(CC);
            }
            AllEndEntities.AppendNoDup(result);
        }

        public void UpdateDoubleConsumer()
        {

            List<EndEntity> dou = AllEndEntities.FindBy(a => a is DoubleConsumer);
            AllEndEntities.RemoveList(dou);
            List<EndEntity> result = new List<EndEntity>();

            foreach (EndEntity e in dou)
            {
                HotWaterConsumer HC = new HotWaterConsumer(e.Id+"_Double's HotConsumer", e.Position, e.OnWallId, e.InAreaId, e.ForwardDir, e.DownDir, e.Position);
                HC.Name = e.Name;
                ColdWaterConsumer CC = new ColdWaterConsumer(e.Id+"_Double's ColdConsumer", e.Position, e.OnWallId, e.InAreaId, e.ForwardDir, e.DownDir, e.Position);
                CC.Name = e.Name;
                Vector3 leftDir = e.LeftDir.normalized;
                HC.Position += -leftDir * 0.1f;
                CC.Position += leftDir * 0.1f;

                HC.PipeInterfacePoint = HC.Position;
                CC.PipeInterfacePoint = CC.Position;
#if LabelWaterEntity
                HC.ModelCode = e.ModelCode;
                HC.ModelName = e.ModelName;
                CC.ModelCode = "0";
#endif
                result.Add(HC);
                result.Add(CC);
            }
            AllEndEntities.AppendNoDup(result);
        }

        /// <summary>
        /// 更新连接墙的进出区域和对应端子(对应端子的OnWallId，须调用此函数来更新,只用于EleMain或DataContainer其初始化)
        /// </summary>
        public void UpdateConnectWall()
        {
            List<string> connectedIds;
            List<WallSegment> allisContectWalls = AllSegments.FindBy(a => a.IsConnectWall);
            ConnectWallIdMap = new Dictionary<string, List<string>>();
            foreach (WallSegment w in allisContectWalls)
            {
                ConnectWallIdMap.Add(w.Id, w.ConnectWallIds);
            }

            List<List<WallSegment>> connectedC;//连接墙体集合第一层集合
            connectedC = new List<List<WallSegment>>();
            for (int i = 0; i < allisContectWalls.Count;)
            {
                WallSegment pointer = allisContectWalls[i];
                connectedIds = pointer.ConnectWallIds.DeepClone();
                List<WallSegment> round = AllSegments.FindBy(a =>
                                                                    connectedIds.Contains(a.Id));
                List<WallSegment> curO = round.FindBy(a => a.IsConnectWall);
                curO.AddNoDup(pointer);
                connectedC.Add(curO);

                allisContectWalls.RemoveList(curO);
            }
            #region 修复一堵墙被两次遍历的问题，合并连接墙集合
            for (int i = 0; i < connectedC.Count; i++)
            {
                for (int j = 0; j < connectedC.Count; j++)
                {
                    for (int k = j + 1; k < connectedC.Count; k++)
                    {
                        if (IsWallGroupConnect(connectedC[j], connectedC[k]))
                        {
                            connectedC[j].AppendNoDup(connectedC[k]);
                            connectedC.RemoveAt(k);
                            k--;
                        }
                    }
                }
            }

            #endregion

            /*******************生成墙线Id的连接墙体集合*********************/
            #region 更新每个墙体的OnWallId
            //处理connectc
            foreach (List<WallSegment> walls in connectedC)//每堵墙
            {
                connectedIds = new List<string>();
                foreach (WallSegment w in walls)
                    connectedIds.AppendNoDup(w.ConnectWallIds);
                List<WallSegment> connectedWalls = AllSegments.FindBy(a =>
                    connectedIds.Contains(a.Id) && !a.IsConnectWall);
                Dictionary<Vector3, List<WallSegment>> interPoints
                    = new Dictionary<Vector3, List<WallSegment>>();

                //获取墙面交点
                for (int i = 0; i < connectedWalls.Count; i++)
                    for (int j = 0; j < connectedWalls.Count; j++)
                    {
                        if (i == j)
                            continue;
                        if (connectedWalls[i].IsParallelWith(connectedWalls[j]))
                            continue;

                        Vector3 temp = Geometric.GetCrossPointOfLine(connectedWalls[i].WallStartPoint, connectedWalls[i].WallEndPoint,
                            connectedWalls[j].WallStartPoint, connectedWalls[j].WallEndPoint);
                        if (temp.Equals(new Vector3()) && !Geometric.AlmostOnLine(connectedWalls[i].WallStartPoint, connectedWalls[i].WallEndPoint, 0.01f, temp)) continue;
                        WallSegment p, c;
                        p = connectedWalls[i];
                        c = connectedWalls[j];

                        if (c.IsParallelWith(Vector3.zero, GeometricConstant.PositiveXDir))
                        {
                            p = connectedWalls[j];
                            c = connectedWalls[i];
                        }

                        if (temp.IsXSame(c.WallStartPoint, 0.03f))
                        {
                            temp.x = c.WallStartPoint.x;
                        }
                        if (temp.IsZSame(p.WallStartPoint, 0.03f))
                        {
                            temp.z = p.WallStartPoint.z;
                        }

                        interPoints.AddOrAppend(temp, new List<WallSegment> { connectedWalls[i], connectedWalls[j] });
                    }

                //解决交点精度不同可以合并(主要是切割线不和垂直于墙体，和柱子多边形座标有精度问题)
                List<Vector3> iss = interPoints.Keys.ToList();
                for (int i = 0; i < iss.Count; i++)
                {
                    Vector3 p = iss[i];
                    List<Vector3> temp = new List<Vector3>();//正在合并的点
                    for (int j = i + 1; j < iss.Count; j++)
                        if(iss[j].IsClose(p, 0.01f))
                            temp.AddNoDup(iss[j]);

                    //合并
                    List<WallSegment> need = new List<WallSegment>();
                    for (int j = 0; j < temp.Count; j++)
                    {
                        need.AppendNoDup(interPoints[temp[j]]);
                    }
                    interPoints[p].AppendNoDup(need);
                    temp.Remove(p);
                    for (int j = 0; j < temp.Count; j++)
                    {
                        iss.Remove(temp[j]);
                        interPoints.Remove(temp[j]);
                    }
                }
                //剩下的点
                iss = interPoints.Keys.ToList();


                // ==1 则增加一个WallSegment来键连其它墙体
                List<WallSegment> newWallSegs = new List<WallSegment>();//添加的线盒线
                if (iss.Count == 1)
                {
#if DEBUG
                    DebugOutput.ShowPointsUp("MIDP of " + iss[0], Color.red, 10, iss.ToArray());
#endif
                    foreach (WallSegment w in connectedWalls)
                    {
                        if (w.IsPointCloseToStart(iss[0]))
                        {
                            w.WallStartPoint = iss[0];
                            w.WallAtStartId.AppendNoDup(connectedIds);
                        }
                        else
                        {
                            w.WallEndPoint = iss[0];
                            w.WallAtEndId.AppendNoDup(connectedIds);
                        }
                    }
                }
                // >1 则所有交点分别形成line
                else if (iss.Count > 1)
                {
#if DEBUG
                    DebugOutput.ShowPointsUp("MIDPs of " + iss[0], Color.green, 10, iss.ToArray());
#endif
                    List<List<Vector3>> groupX
                        = iss.DividedToGroup((a, b) => a.IsXSame(b, 0.02f));
                    List<List<Vector3>> groupZ
                        = iss.DividedToGroup((a, b) => a.IsZSame(b, 0.02f));

                    if (groupX.Count != iss.Count)
                    {
                        foreach (List<Vector3> li in groupX)
                        {
                            List<WallSegment> need = GenerateForGroup(li, connectedWalls);
                            newWallSegs.AppendNoDup(need);
                            AllSegments.AppendNoDup(need);
                        }
                    }
                    if (groupZ.Count != iss.Count)
                    {
                        foreach (List<Vector3> li in groupZ)
                        {
                            List<WallSegment> need = GenerateForGroup(li, connectedWalls);
                            newWallSegs.AppendNoDup(need);
                            AllSegments.AppendNoDup(need);
                        }
                    }

                    foreach (WallSegment wallSegment in connectedWalls)
                    {
                        List<Vector3> pa = iss.FindBy(a => IsPointInWallLine(a, wallSegment));//一定有至少一堵原始墙体的线内
                        if (!pa.IsEmptyOrNull())
                        {
                            //normal
                            Vector3 near = DistanceUtility.FindClosestPoint(pa, wallSegment,
                                (a, wall) => a.XZDistance(wall.WallCenterPoint));

                            if (wallSegment.IsPointCloseToStart(near))
                            {
                                wallSegment.WallStartPoint = near;
                            }
                            else
                            {
                                wallSegment.WallEndPoint = near;
                            }
                        }
                    }
                }
                #endregion

                List<WallSegment> totalWall = new List<WallSegment>();
                totalWall.AppendNoDup(connectedWalls);
                totalWall.AppendNoDup(newWallSegs);//合并为一

                Dictionary<WallSegment, List<WallSegment>> connectMap
                    = totalWall.GetConnectMap((a, b) => a.IsConnectTo(b, true));

                #region 计算新墙体对旧的那些墙体，并跟新对应的OnWallLeftWallId和OnWallRightWallId
                foreach (KeyValuePair<WallSegment, List<WallSegment>> kvPair in connectMap)
                {
                    kvPair.Key.WallAtStartId
                        .AppendNoDup(kvPair.Value
                                .FindBy(a => kvPair.Key.IsPointCloseToStart( a.WallCenterPoint))
                                .GetIds());
                    kvPair.Key.WallAtEndId
                        .AppendNoDup(kvPair.Value
                            .FindBy(a => !kvPair.Key.IsPointCloseToStart( a.WallCenterPoint))
                            .GetIds());
                }
                foreach (WallSegment thisNewWall in newWallSegs)
                {
                    List<WallSegment> relatedWall = connectMap[thisNewWall];
                    List<Area> relatedArea = new List<Area>();
                    foreach (WallSegment thisOldWall in relatedWall)
                    {
                        relatedArea.AppendNoDup(
                            Instance.AllAreas.FindBy(a =>
                                                    thisOldWall.OnWallLeftAreaId == a.Id
                                                    || thisOldWall.OnWallRightAreaId == a.Id));
                    }

                    #region 之前是通过带墙厚的两点线与内收size多边形判断重叠，会造成穿越外墙的墙体包含与外墙关系，
                    //现在用判断两墙体线是否交点，剩下情况一定是有一侧是空
                    if (thisNewWall.OnWallRightAreaId.IsEmptyOrNull())
                    {
                        foreach (Area area in relatedArea)
                        {
                            bool isAreaPointHoverOnWall = IsAreaPointHoverOnWall(thisNewWall, area, 0.1f);
                            bool isWallPointHoverOnArea = IsWallPointHoverOnArea(thisNewWall, area, 0.1f);

                            if (isAreaPointHoverOnWall || isWallPointHoverOnArea)//浮动范围十厘米
                            {
                                Vector3 near = DistanceUtility.FindClosestPoint(area.Points, thisNewWall,
                                       (a, wall) => a.XZDistance(wall.WallCenterPoint));
                                area.WallSegmentsAroundIds.Add(thisNewWall.Id);

                                if (!thisNewWall.IsPointOnWallLeft(near)) //可能由线重和，导致进入
                                {
                                    thisNewWall.OnWallRightAreaId = area.Id;
                                }
                            }
                        }
                    }
                    if (thisNewWall.OnWallLeftAreaId.IsEmptyOrNull())
                    {
                        foreach (Area area in relatedArea)
                        {
                            bool isAreaPointHoverOnWall = IsAreaPointHoverOnWall(thisNewWall, area, 0.1f);
                            bool isWallPointHoverOnArea = IsWallPointHoverOnArea(thisNewWall, area, 0.1f);
                            if (isAreaPointHoverOnWall || isWallPointHoverOnArea)//浮动范围十厘米
                            {
                                Vector3 near = DistanceUtility.FindClosestPoint(area.Points, thisNewWall,
                                       (a, wall) => a.XZDistance(wall.WallCenterPoint));
                                area.WallSegmentsAroundIds.Add(thisNewWall.Id);

                                if (thisNewWall.IsPointOnWallLeft(near))
                                {
                                    thisNewWall.OnWallLeftAreaId = area.Id;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 切分老墙更新OnWall方法失效（可能是插座，而不是房间），先这样补丁：找到包含关系
                    // 只有一侧空，就通过平行即可判断在内(另一侧必空，而不是异侧都不在)
                    if (thisNewWall.OnWallRightAreaId.IsEmptyOrNull() || thisNewWall.OnWallLeftAreaId.IsEmptyOrNull())
                    {
                        //添加被同墙体切除的墙体所在Area，是因为有些墙体与横线重合，并且在内部只有部分重合，导致上面的判断失效
                        Dictionary<bool, List<WallSegment>> generateWall_Cut
                            = relatedWall.DivideBy(a => a.IsParallelWith(thisNewWall));

                        #region update cut wall
                        //以下用两个不知道谁是谁了，但大意分别是this const,that const,related area
                        //this是要求墙体的某个左右自由区域id，that是已知的左或右墙体的左右区域id(var)
                        List<string> cuOtL = new List<string>();
                        List<string> cuOtR = new List<string>();
                        List<string> cuTtL = new List<string>();
                        List<string> cuTtR = new List<string>();

                        foreach (WallSegment pa in generateWall_Cut[true])//平行的 -always true
                        {
                            bool cutFaceUp
                                = pa.WallLeftDir.IsDirSame(Vector3.forward, 3)
                                || pa.WallLeftDir.IsDirSame(Vector3.right, 3);


                            if (cutFaceUp)
                            {
                                cuOtL.AddNoDup(pa.OnWallLeftAreaId);
                                cuOtR.AddNoDup(pa.OnWallRightAreaId);
                            }
                            else
                            {
                                cuOtL.AddNoDup(pa.OnWallRightAreaId);
                                cuOtR.AddNoDup(pa.OnWallLeftAreaId);
                            }
                        }

                        foreach (WallSegment nopa in generateWall_Cut[false])//不平行的
                        {
                            bool cutFaceUp
                                = nopa.WallLeftDir.IsDirSame(Vector3.forward, 3)
                                || nopa.WallLeftDir.IsDirSame(Vector3.right, 3);
                            if (cutFaceUp)
                            {
                                cuTtL.AddNoDup(nopa.OnWallLeftAreaId);
                                cuTtR.AddNoDup(nopa.OnWallRightAreaId);
                            }
                            else
                            {
                                cuTtL.AddNoDup(nopa.OnWallRightAreaId);
                                cuTtR.AddNoDup(nopa.OnWallLeftAreaId);
                            }
                        }

                        bool thisIsFaceUp
                            = thisNewWall.WallLeftDir.IsDirSame(Vector3.forward, 3)
                            || thisNewWall.WallLeftDir.IsDirSame(Vector3.right, 3);
                        List<string> stale;
                        if (thisIsFaceUp)
                            stale = cuOtL.DeepClone();
                        else
                            stale = cuOtR.DeepClone();

                        //仍无法解决两点位于与柱子没交点的墙体面上的情况 爆电器会有异动
                        foreach (WallSegment testWall in generateWall_Cut[false])
                        {
                            if (testWall.IsPointOnWallLeft(thisNewWall.WallCenterPoint))
                            {
                                if (stale.Contains(testWall.OnWallLeftAreaId))
                                {
                                    thisNewWall.OnWallLeftAreaId = testWall.OnWallLeftAreaId;
                                }
                            }
                            else
                            {
                                if (stale.Contains(testWall.OnWallRightAreaId))
                                {
                                    thisNewWall.OnWallLeftAreaId = testWall.OnWallRightAreaId;
                                }
                            }
                        }

                        if (!thisIsFaceUp)
                            stale = cuOtL.DeepClone();
                        else
                            stale = cuOtR.DeepClone();
                        foreach (WallSegment testWall in generateWall_Cut[false])
                        {
                            if (testWall.IsPointOnWallLeft(thisNewWall.WallCenterPoint))
                            {
                                if (stale.Contains(testWall.OnWallLeftAreaId))
                                {
                                    thisNewWall.OnWallRightAreaId = testWall.OnWallLeftAreaId;
                                }
                            }
                            else
                            {
                                if (stale.Contains(testWall.OnWallRightAreaId))
                                {
                                    thisNewWall.OnWallRightAreaId = testWall.OnWallRightAreaId;
                                }
                            }
                        }
                        #endregion


                    }
                    #endregion


                }
                #endregion

                #region CutWall区域之间包含关系OK，但墙与区域还有穿越的包含关系需要修复


                foreach (WallSegment addwall in newWallSegs)
                {
                    Area leftArea = AllAreas.FindByID(addwall.OnWallLeftAreaId);
                    if (leftArea != null)
                        leftArea.WallSegmentsAroundIds.AddNoDup(addwall.Id);

                    Area rightArea = AllAreas.FindByID(addwall.OnWallRightAreaId);
                    if (rightArea != null)
                        rightArea.WallSegmentsAroundIds.AddNoDup(addwall.Id);
                }

                #endregion
            }

            //移除临时body
            AllSegments.RemoveBy(a => a.IsConnectWall);
            //确保清理每个的WallXStartId
            foreach (WallSegment ws in AllSegments)
            {
                ws.WallAtStartId.Remove(ws.Id);
                ws.WallAtEndId.Remove(ws.Id);
            }

        }

        private bool IsWallGroupConnect(List<WallSegment> groupA, List<WallSegment> groupB)
        {
            if (groupA.IsListIntersectionExist(groupB)) { return true; }

            for (int i = 0; i < groupA.Count; i++)
            {
                for (int j = 0; j < groupB.Count; j++)
                {
                    if (groupA[i].ConnectWallIds.Contains(groupB[j].Id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsAreaPointHoverOnWall(WallSegment wall, Area area,
            float plusOffset = 0.1f)
        {
            for (int j = 0; j < area.Points.Count; j++)
            {
                Vector3 p = Geometric.GetHoverPoint(wall.WallStartPoint,
                    wall.WallEndPoint,
                    area.Points[j],
                    wall.Thickness * 0.5f + plusOffset);
                if (!p.Equals(new Vector3()))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsWallPointHoverOnArea(WallSegment wall, Area area,
            float plueOffset = 0.1f)
        {
            float plusOffset = wall.Thickness * 0.5f + plueOffset;
            for (int j = 0; j < area.Points.Count; j++)
            {
                Vector3 areaA = area.Points[j];
                Vector3 areaB = area.Points[(j + 1) % area.Points.Count];
                Vector3 p = Geometric.GetHoverPoint(
                    areaA,
                    areaB,
                    wall.WallStartPoint,
                    plusOffset);
                if (p.Equals(new Vector3()))
                {
                    p = Geometric.GetHoverPoint(
                        areaA,
                        areaB,
                        wall.WallEndPoint,
                        plusOffset);
                    if (p.Equals(new Vector3()))
                    {
                        continue;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 墙体与边界墙体平行，并与边界墙体头尾其中一对x相等(只判断XZ平行墙体)
        /// </summary>
        /// <param name="toCheck"></param>
        /// <param name="wall"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private bool IsPointInWallLine(Vector3 toCheck,
            WallSegment wall, float offset = 0.01f)
        {
            return ((toCheck.IsXSame(wall.WallStartPoint, offset)
                    && toCheck.IsXSame(wall.WallEndPoint, offset))
                || (toCheck.IsZSame(wall.WallStartPoint, offset)
                    && toCheck.IsZSame(wall.WallEndPoint, offset)));
        }



        private List<WallSegment> GenerateForGroup(
            List<Vector3> thisGroup,
            List<WallSegment> wallsRelated)
        {
            //错启用分组了
            Vector3 thisP;
            Vector3 nextP;

            List<WallSegment> res = new List<WallSegment>();

            if (thisGroup.IsEmptyOrNull())
            {
                return res;
            }

            for (int j = 0; j < thisGroup.Count - 1; j++)
            {
                thisP = thisGroup[j];
                nextP = thisGroup[j + 1];
                List<WallSegment> match = wallsRelated
                    .FindBy(a => isWallSegInLine(a, thisP, nextP, 0.01f));
                if (match.IsEmptyOrNull())
                {
                    throw new DataError("DCGFG");
                }

                WallSegment newWall = new WallSegment(
                    match[0].Id + "_" + _tempId, match[0].Type,
                    thisP, nextP, match[0].Thickness, new List<Vector3>());
                newWall.WallAtStartId = wallsRelated.FindBy(
                    a => a.IsConnectTo(newWall.WallStartPoint)).GetIds();
                newWall.WallAtEndId = wallsRelated.FindBy(
                    a => a.IsConnectTo(newWall.WallEndPoint)).GetIds();

                res.Add(newWall);

                _tempId++;
            }

            return res;
        }

        private bool isWallSegInLine(WallSegment wall, Vector3 a, Vector3 b,
            float offset = 0.01f)
        {
            return (wall.IsParallelWith(a, b)
                && ((wall.WallStartPoint.IsXSame(a, offset)
                     || wall.WallStartPoint.IsZSame(a, offset))));
        }

        /// <summary>
        /// 处理0.3.4线路逻辑不需要的数据
        /// </summary>
        public void UpdateEntityOnConnectWall()
        {
            List<EndEntity> temp =
                AllEndEntities.FindBy(a => ConnectWallIdMap.ContainsKey(a.OnWallId));

            foreach (EndEntity endEntity in temp)
            {
                UpdateEntityOnConnectWall(endEntity);
            }
        }

        private void UpdateEntityOnConnectWall(EndEntity entity)
        {
            //根据OnWallId获取其被连接的所有墙体id
            List<string> relatedWallIdList = GetRelatedWallId(entity);
            List<WallSegment> tempList =
                Instance.GetWallsById(relatedWallIdList);

            if (tempList.Count == 1)//如果同一墙则不用处理
            {
                entity.OnWallId = tempList[0].Id;

                if (tempList[0].IsPointOnWallLeft(entity.Position))
                {
                    tempList[0].OnWallLeftEndEntitiesId.AddNoDup(entity.Id);
                }
                else
                {
                    tempList[0].OnWallRightEndEntitiesId.AddNoDup(entity.Id);
                }
                return;
            }

            tempList = tempList.FindBy(a =>
                                a.IsParallelWith(entity.Position, entity.Position + entity.LeftDir));//BaseBox
            if (tempList.Count == 1)
            {
                entity.OnWallId = tempList[0].Id;

                if (tempList[0].IsPointOnWallLeft(entity.Position))
                {
                    tempList[0].OnWallLeftEndEntitiesId.
                        AddNoDup(entity.Id);
                }
                else
                {
                    tempList[0].OnWallRightEndEntitiesId.
                        AddNoDup(entity.Id);
                }
                return;
            }

            tempList = tempList.FindBy(wall =>
                    entity.ForwardDir.IsDirSame(entity.Position.
                        CloneXZ() - Geometric.GetHoverPointOfLine(
                        wall.WallStartPoint,
                        wall.WallEndPoint,
                        entity.Position,
                        999f)));

            if (tempList.Count == 0)
            {
                return;
            }
            // Of collinear walls, the ones the entity stands in front of come first.
            List<WallSegment> inFront = tempList.FindBy(wall => Geometric.IsHover(wall.WallStartPoint, wall.WallEndPoint, entity.Position));
            if (inFront.Count > 0)
            {
                tempList = inFront;
            }

            WallSegment closest = DistanceUtility.
                FindClosestPoint(tempList, entity, (wall, e)
                    => e.Position.XZDistance(Geometric.GetHoverPointOfLine(
                        wall.WallStartPoint, wall.WallEndPoint,
                        e.Position, 999f)));

            entity.OnWallId = closest.Id;
            if (closest.IsPointOnWallLeft(entity.Position))
            {
                closest.OnWallLeftEndEntitiesId.AddNoDup(entity.Id);
            }
            else
            {
                closest.OnWallRightEndEntitiesId.AddNoDup(entity.Id);
            }
        }



        private List<string> GetRelatedWallId(EndEntity entity)
        {
            string id = entity.OnWallId;
            List<string> res = ConnectWallIdMap[id].DeepClone();
            List<string> round = res.FindBy(
                a => ConnectWallIdMap.ContainsKey(a));
            //如果没有环形连接墙体就不会遍历到
            List<string> processed = new List<string> { id };
            round.RemoveList(processed);
            while (!round.IsEmptyOrNull())
            {
                processed.AppendNoDup(round);
                List<string> moreRound = round.GetValueFrom(a =>
                            ConnectWallIdMap[a], true).ChangeIntoSingleList();
                res.AppendNoDup(moreRound);
                round = moreRound.FindBy(
                    a => ConnectWallIdMap.ContainsKey(a));
                round.RemoveList(processed);
            }

            res = res.RemoveBy(a => ConnectWallIdMap.ContainsKey(a));
            return res;
        }

        public void UpdateAreaStruct()
        {
            foreach (Area area in AllAreas)
            {
                area.InAreaStructureEntities = new List<StructureEntity>();
                foreach (WallSegment wall in area.WallSegmentsAround)
                {
                    foreach (StructureEntity structure in wall.OnWallStructures)
                    {
                        area.InAreaStructureEntities.AddNoDup(structure);
                        area.InAreaStructureEntitiesIds.AddNoDup(structure.Id);
                    }
                    if (wall.OnWallLeftArea == area)
                    {
                        area.InAreaEndEntities.AppendNoDup
                                    (wall.OnWallLeftEndEntities);
                        area.InAreaEndEntitiesIds.
                            AppendNoDup(wall.OnWallLeftEndEntitiesId);
                    }

                    if (wall.OnWallRightArea == area)
                    {
                        area.InAreaEndEntities.AppendNoDup
                                    (wall.OnWallRightEndEntities);
                        area.InAreaEndEntitiesIds.AppendNoDup
                                    (wall.OnWallRightEndEntitiesId);
                    }
                }
            }
        }

        /// <summary>
        /// 去除冗余点
        /// </summary>
        public void UpdateAreaPoints()
        {
            foreach (Area a in AllAreas)
            {
                a.Points = a.Points.RemoveMidStrightPoints(1f);
            }
        }

        /// <summary>
        /// 所有带两路开关做环-多开用
        /// </summary>
        public void UpdateSwitchGroupLoop()
        {
            if (Instance.AllEndEntities.IsEmptyOrNull())
            {
                return;
            }

            List<BaseBox> ee = Instance.AllEndEntities.
                FindBy(a => a is BaseBox && ((BaseBox)a).IsSwitch).ToType<EndEntity, BaseBox>();

            if (ee.IsEmptyOrNull())
            {
                return;
            }

            int fi = 0;
            foreach (BaseBox entity in ee)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (!entity.ControlLightGroupId[i].IsEmptyOrNull()
                        && entity.SwitchGroupId[i].IsEmptyOrNull())
                    {
                        entity.SwitchGroupId[i] = "____ALGOTEMP____" + (++fi);
                    }
                }
            }
        }

        /// <summary>
        /// 支持3.1接收的是这个参数 2个灯->2；3个灯->3
        /// </summary>
        public void UpdateLightAndGroundSocketForwardAndDown()
        {
            if (Instance.AllEndEntities.IsEmptyOrNull())
            {
                return;
            }

            List<BaseBox> ee = Instance.AllEndEntities.
                FindBy(a => a is BaseBox && ((BaseBox)a).IsLight).ToType<EndEntity,BaseBox>();
            if (!ee.IsEmptyOrNull())
            {
                foreach (BaseBox e in ee)
                {
                    e.DownDir = Vector3.back;
                    e.ForwardDir = Vector3.down;
                    if(e.IsHidden)
                    {
                        //400271 LampCeiling-LA-2Head-Type03，用的上看这个模型，下球型统一成 chdj_a_29
                        e.ModelCode = "400271";
                        e.MaterialId = "400271";
                    }
                }
            }
            //处理地插接地带地面插
            List<BaseBox> gg = Instance.AllEndEntities.
                FindBy(a => a is BaseBox && ((BaseBox)a).IsGroundHiddenBox())
                .ToType<EndEntity, BaseBox>();
            if (!gg.IsEmptyOrNull())
            {
                foreach (BaseBox e in gg)
                {
                    e.DownDir = Vector3.forward;
                    e.ForwardDir = Vector3.up;
                    e.Power = 500f;

                    e.IsHidden = true;
                }
            }
        }

        public void UpdateNoLoopSwitchAndLight()
        {
            List<BaseBox> eebbs = AllEndEntities.GetAll<BaseBox, EndEntity>();
            List<BaseBox> tobeswitch = eebbs.FindBy(a => a.IsSwitch);
            List<BaseBox> tobelight = eebbs.FindBy(a => a.IsLight);


            foreach (BaseBox p in tobelight)
            {
                if (p.LightGroupId.IsEmptyOrNull())
                {
                    AllEndEntities.Remove(p);
                }
            }

            foreach (BaseBox p in tobeswitch)
            {
                if (p.SwitchGroupId.IsEmptyOrNull()
                   || p.ControlLightGroupId.IsEmptyOrNull())
                {
                    AllEndEntities.Remove(p);
                }
                bool allEmp = true;
                foreach (string li in p.ControlLightGroupId)
                {
                    if (!li.IsEmptyOrNull())
                        allEmp = false;
                }
                if (allEmp)
                {
                    AllEndEntities.Remove(p);
                }
            }
        }

        public Dictionary<EntityBase, List<EntityBase>> CustomSocketMap = new Dictionary<EntityBase, List<EntityBase>>();
        public List<ConnectPoint> CustomLoopPoints = new List<ConnectPoint>();

        public void UpdateCustomGroupIndex()
        {
            Dictionary<int, List<BaseBox>> loopStats =                
                (Instance.AllEndEntities.GetAll<BaseBox, EndEntity>().FindBy(a => a.CustomLoopId != 0))
                .DivideByValue(a => a.CustomLoopId);
            Dictionary<EntityBase, List<EntityBase>> customMap = new Dictionary<EntityBase, List<EntityBase>>();
            
            foreach (KeyValuePair<int, List<BaseBox>> kvPair in loopStats)
            {//每个回路
                List<BaseBox> res = kvPair.Value;
                res.Sort(delegate (BaseBox a, BaseBox b)
                {
                    return a.CustomLoopIndex - b.CustomLoopIndex;
                });
                for (int i = 0; i < res.Count; i++)
                {
                    res[i].CustomLoopIndex = i + 1;//按返回回寄给优先排 (from 1: index 0 means no custom loop)
                }
            }
            Instance.CustomSocketMap = customMap;
        }

        /// <summary>
        /// 将未登记在所在墙体左右两侧的线盒按位置补登到对应一侧
        /// </summary>
        public void UpdateOnWallStartEndEntity()
        {
            List<BaseBox> notOnSide = Instance.AllEndEntities.GetAll<BaseBox, EndEntity>()
                .FindBy(thisEntity => thisEntity.OnWall != null
                    && !thisEntity.OnWall.OnWallLeftEndEntities.Contains(thisEntity)
                    && !thisEntity.OnWall.OnWallRightEndEntities.Contains(thisEntity));
            if (notOnSide.IsEmptyOrNull())
            {
                return;
            }

            foreach (BaseBox entity in notOnSide)
            {
                if (entity.OnWall.IsPointOnWallLeft(entity.Position))
                {
                    entity.OnWall.OnWallLeftEndEntities.Add(entity);
                    entity.OnWall.OnWallLeftEndEntitiesId.Add(entity.Id);
                }
                else
                {
                    entity.OnWall.OnWallRightEndEntities.Add(entity);
                    entity.OnWall.OnWallRightEndEntitiesId.Add(entity.Id);
                }
            }
        }
        #region Lamps&SwitchPass

        public List<ConnectPoint> ConnectPoints = new List<ConnectPoint>(); //增加灯光

        public Dictionary<int, Area> LoopIdAreaMap = new Dictionary<int, Area>(); //<回路Id，该回路所在area>

        public Dictionary<int, BaseBox.LoopType> LoopTypeMap = new Dictionary<int, BaseBox.LoopType>(); //记录回路类型用回路ID做key

        public Dictionary<EntityBase, List<EntityBase>> LightConnectMap = new Dictionary<EntityBase, List<EntityBase>>(); //BaseBox设备连接是一种Map

        public Dictionary<EntityBase, List<EntityBase>> SwitchConenctMap = new Dictionary<EntityBase, List<EntityBase>>();
        public Dictionary<EntityBase, List<EntityBase>> SwitchToLight = new Dictionary<EntityBase, List<EntityBase>>();

        public List<int> NotHaveToConnectLoop = new List<int>();

        #endregion



        #region NoLoopSwitch
        public List<BaseBox> ToBeSocketSwitch = new List<BaseBox>();
        public List<ConnectPoint> PointsOfNotSocketSwitchLight = new List<ConnectPoint>();
        #endregion

        #region NoLoopLight
        public List<ConnectPoint> PointsRelatedGroundSockets = new List<ConnectPoint>();
        public Dictionary<BaseBox, List<BaseBox>> GroundSocketMap = new Dictionary<BaseBox, List<BaseBox>>();
        #endregion
        //WaterPart
        public List<WaterCycPoint> OnColdPoints = new List<WaterCycPoint>();
        public List<WaterCycPoint> OnHotPoints = new List<WaterCycPoint>();

        public List<WaterPath> cycShortPaths = new List<WaterPath>();

        public Dictionary<string, List<EntityBase>> OriAreaWaterEntity = new Dictionary<string, List<EntityBase>>();
    }
}
