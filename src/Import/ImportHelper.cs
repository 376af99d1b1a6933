/*
 * Converts server JSON for a floor plan into the text values a data container reads. GetData,
 * InitDataContainerFromJson and the GetAll* methods run JSON-to-JSON conversions whose templates
 * are read from files under a shared path prefix. The list methods convert each item separately
 * and collect the results in one JSON array. The many Get* accessors each parse one object's JSON
 * text and pull out a single field, turning millimetre values and slash- or bar-separated text
 * into metres, vector strings or JSON id arrays. All of them share the static path prefix and one
 * lazily created converter, so SetHead must run before any conversion that should use a different
 * prefix.
 */
using LitJson;
using QuickConvert;
using QuickConvert.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Import.FromServer;
using WiringAlgo_2_0.Utility.Extension;
using Door = WiringAlgo_2_0.Entity.Door;
using UnityEngine;


namespace WiringAlgo_2_0.Import
{
    /// <summary>
    /// Methods take JSON text and return text. An empty string commonly stands for "no value",
    /// while a few list accessors return "[]" instead.
    /// </summary>
    public class ImportHelper
    {
        /// <summary>
        /// Shared instance. Because head and the converter are static, every instance, this one
        /// included, sees the same prefix and converter.
        /// </summary>
        public static readonly ImportHelper Instance = new ImportHelper();


        /// <summary>
        /// Directory prefix for template files. GetPathOf appends the template name directly, so a
        /// value given to SetHead needs its own trailing separator.
        /// </summary>
        private static string head = "C:/Users/user/Documents/algoexe\\J2JConvertConfigs\\";
        /// <summary>
        /// Extension appended to every template name.
        /// </summary>
        private static string tile = ".json";
        /// <summary>
        /// Backing field for the converter property; it is null until the first conversion.
        /// </summary>
        private static Converter _converter;



        /// <summary>
        /// Applies the "ToInput" template to the given text. The template file is read again on
        /// every call, so a missing file makes File.ReadAllText throw here.
        /// </summary>
        public string  InitDataContainerFromJson(string json)
        {
            var readTxt = File.ReadAllText(GetPathOf("ToInput"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt,
                OriStructure = json
            };
            return converter.JsonToJson(model);
        }

        /// <summary>
        /// Created on first access and then reused by every conversion in this class.
        /// </summary>
        static Converter converter
        {
            get
            {
                if (_converter == null)
                {
                    _converter = new Converter();
                }
                return _converter;
            }
        }



        public void SetHead(string str)
        {
            // Null or empty input is ignored, so the previous prefix stays in force.
            if (!string.IsNullOrEmpty(str))
            {
                head = str;
            }
        }

        /// <summary>
        /// Example: with prefix P, "single/ToArea" gives P + "single/ToArea.json"; subfolders are
        /// just part of the name.
        /// </summary>
        string GetPathOf(string toGet)
        {
            return head + toGet + tile;
        }

        /// <summary>
        /// Wraps the JsonData SaveGet extension so callers always get a JsonData back and can call
        /// ToString without a null check.
        /// </summary>
        JsonData SaveGet(JsonData data, string key)
        {
            // A missing key and an explicit JSON null value are both mapped to the empty text.
            var res = data.SaveGet(key);
            if (res != null)
            {
                return res;
            }
            // An empty text stands in for a missing value. It is not a number, so callers that
            // convert the result to a number still throw on absent keys.
            return new JsonData("");
        }

        /// <summary>
        /// Same flow as InitDataContainerFromJson, but with the "ToData" template.
        /// </summary>
        public string GetData(string oriJson)
        {
            var readTxt = File.ReadAllText(GetPathOf("ToData"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt,
                OriStructure = oriJson
            };

            return converter.JsonToJson(model);
        }

        /// <summary>
        /// The template is read once per call, and one config object is reused with only
        /// OriStructure replaced for each item.
        /// </summary>
        public string GetAllAreas(string oriJson)
        {
            var retVal = new JsonData();

            var readTxt = File.ReadAllText(GetPathOf("single/ToArea"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt
            };
            var oriData = JsonMapper.ToObject(oriJson);

            // Each list item is converted on its own with the same template, and the results are
            // collected into one JSON array. An empty list leaves retVal an empty JsonData, so the
            // result may not be "[]"; a missing list gives the empty text, which cannot be iterated.
            foreach (JsonData i in SaveGet(oriData,"modelAreaList"))
            {
                // Each item is serialized back to text because the converter takes JSON strings,
                // not parsed data.
                model.OriStructure = i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }

            return retVal.ToJson();
        }

        /// <summary>
        /// Collects water entities and both current lists into one array, in that order. Water
        /// items use the ToWaterEntity template; weak-current and strong-current items share the
        /// ToBaseBox template.
        /// </summary>
        public string GetAllEndEntities(string oriJson)
        {
            var retVal = new JsonData();

            var readTxt = File.ReadAllText(GetPathOf("single/ToWaterEntity"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt
            };
            var oriData = JsonMapper.ToObject(oriJson);

            foreach (JsonData i in SaveGet(oriData,"modelWaterList"))
            {
                model.OriStructure = i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }
            // The config is replaced here so the two box lists below are converted with the box
            // template, not the water one.
            readTxt = File.ReadAllText(GetPathOf("single/ToBaseBox"));
            model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt
            };
            foreach (JsonData i in SaveGet(oriData,"modelWeakCurrentList"))
            {
                model.OriStructure = i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }
            foreach (JsonData i in SaveGet(oriData, "modelStrongCurrentList"))
            {
                model.OriStructure = i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }


            return retVal.ToJson();
        }

        /// <summary>
        /// Converts every structure item except those whose code text starts with "9".
        /// </summary>
        public string GetAllStructureEntities(string oriJson)
        {


            var data = JsonMapper.ToObject(oriJson);
            var structList = SaveGet(data,"modelStructureList");

            var readTxt = File.ReadAllText(GetPathOf("single/ToStructure"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt
            };
            var retVal = new JsonData();
            foreach (JsonData oriJson_i in structList)
            {
                // The test is on the text form, so a numeric 901 and a string "901" are both
                // skipped. "code" is read with the indexer, without the SaveGet fallback.
                if (oriJson_i["code"].ToString().StartsWith("9"))
                {
                    continue;
                }
                model.OriStructure = oriJson_i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }
            return retVal.ToJson();
        }

        /// <summary>
        /// Same per-item conversion as GetAllAreas, using the wall-segment template over
        /// modelWallList.
        /// </summary>
        public string GetAllWalls(string oriJson)
        {
            var retVal = new JsonData();

            var readTxt = File.ReadAllText(GetPathOf("single/ToWallSeg"));
            var model = new JsonToJsonConfig
            {
                ConvertStructure = readTxt
            };
            var oriData = JsonMapper.ToObject(oriJson);

            foreach (JsonData i in SaveGet(oriData,"modelWallList"))
            {
                model.OriStructure = i.ToJson();
                var cur = JsonMapper.ToObject(converter.JsonToJson(model));
                retVal.Add(cur);
            }

            return retVal.ToJson();
        }

        /// <summary>
        /// Extracts the water circulation points, which arrive as JSON text nested inside
        /// plan.waterCycPoints.
        /// </summary>
        public string GetWaterCycPoints(string oriJson)
        {
            var retVal = new JsonData {};
            var data = JsonMapper.ToObject(oriJson);
            var plan = SaveGet(data,"plan");
            // Three forms count as absent: no key, a JSON null, and a value whose text is "null"
            // in any letter case. Each returns the empty string.
            if (!plan.Keys.Contains("waterCycPoints") || plan["waterCycPoints"] == null || plan["waterCycPoints"].ToString().ToLower() == "null")
            {
                return "";
            }
            var cycDataJson = SaveGet(plan,"waterCycPoints");
            var str = cycDataJson.ToString();
            // An empty value, or a JSON string holding just two quote characters, is also treated
            // as absent.
            if (str == "" || str == "\"\"")
            {
                return "";
            }
            // The value is itself JSON text, so it is parsed a second time and its own
            // "waterCycPoints" member is returned. For example, a plan value of
            // {"waterCycPoints":[...]} written as a string yields the inner array as JSON.
            cycDataJson = JsonMapper.ToObject(str);
            cycDataJson = SaveGet(cycDataJson,"waterCycPoints");

            return cycDataJson.ToJson();
        }

        /// <summary>
        /// Reads clientId directly, with no fallback for a missing key.
        /// </summary>
        public string GetId(string objJson)
        {
            var data = JsonMapper.ToObject(objJson);
            return data["clientId"].ToString();
        }

        /// <summary>
        /// Maps the numeric coverage code to the name of the entity class for that object, or to
        /// the empty string when no case picks a class.
        /// </summary>
        public string GetEntityType(string objJson)
        {
            var data = JsonMapper.ToObject(objJson);
            // Coverage must be integer text; Convert.ToInt32 throws on anything else.
            var typeValue = Convert.ToInt32(data["coverage"].ToString());
            string cur = string.Empty;
            Type curType = null;


            switch (typeValue)
            {
                case (int)Tag.BRIDGE:
                    curType = typeof(Bridge);
                    break;
                case (int)Tag.DOOR:
                    curType = typeof(Door);
                    break;
                // Several water cases also call WaterCounter, so this method has a side effect:
                // calling it twice for the same object calls the counter twice. Hot-water supply
                // and combined hot/cold consumers use AddDoubleInner, single consumers use
                // AddInner, and cold supply calls no counter.
                case (int)Tag.RE_SHUI_GONGSHUIKOU:
                    WaterCounter.Instance.AddDoubleInner();
                    curType = typeof(HotWaterSupplyer_NotDivided);
                    break;
                case (int)Tag.LENG_SHUI_GONGSHUIKOU:
                    curType = typeof(ColdWaterSupplyer);
                    break;
                case (int)Tag.LENG_SHUI_XIAOHAOKOU:
                    WaterCounter.Instance.AddInner();
                    curType = typeof(ColdWaterConsumer);
                    break;
                case (int)Tag.RE_SHUI_XIAOHAOKOU:
                    WaterCounter.Instance.AddInner();
                    curType = typeof(HotWaterConsumer);
                    break;
                case (int)Tag.LENG_RE_SHUI_XIAOHAOKOU:
                    WaterCounter.Instance.AddDoubleInner();
                    curType = typeof(DoubleConsumer);
                    break;

                // Sockets, lights, switches, the breaker, and the weak-current panels and boxes
                // all map to BaseBox. GetEleTypeList and GetWeakTypes tell them apart.
                case (int)Tag.SHUANGPAI_QIANGDIANXIANG:
                case (int)Tag.DICHA_SOCKET:
                case (int)Tag.THREE_KONG_SOCKET:
                case (int)Tag.FIVE_KONGDAIKAI_SOCKET:
                case (int)Tag.FIVE_KONG_SOCKET:
                case (int)Tag.FIVE_KONGUSB_SOCKET:
                case (int)Tag.THREE_KONGKAI_SOCKET:
                case (int)Tag.SEVNE_KONG_SOCKET:

                case (int)Tag.XIDING_LIGHT:
                case (int)Tag.DIAO_LIGHT:
                case (int)Tag.BI_LIGHT:
                case (int)Tag.TONG_LIGHT:

                case (int)Tag.ONE_LIAN_SWITCH:
                case (int)Tag.TWO_LIAN_SWITCH:
                case (int)Tag.THREE_LIAN_SWITCH:
                case (int)Tag.FOUR_LIAN_SWITCH:
                case (int)Tag.断路器:

                case (int)Tag.WEAK_DIANXIANG:
                case (int)Tag.CALL_PANEL:
                case (int)Tag.NETWORK_PANEL:
                case (int)Tag.TV_PANEL:
                case (int)Tag.NETWORK_CALL_PANEL:
                case (int)Tag.NETWORK_NETWORK_PANEL:
                case (int)Tag.NETWORK_TV_PANEL:
                    curType = typeof(BaseBox);
                    break;
                case (int)Tag.QIANZHIGUOLVQI_YOU:
                case (int)Tag.QIANZHIGUOLVQI_ZUO:
                    curType = typeof(WaterPrefilter);
                    break;
                // Windows, like unknown codes, leave curType null and so yield the empty string.
                case (int)Tag.WINDOW:
                    break;
                default:
                    break;
            }
            if (curType != null)
            {
                cur = curType.Name;
            }
            return cur;
        }

        /// <summary>
        /// Prefers customName when the key exists and its text is not empty; otherwise returns
        /// name, read without fallback.
        /// </summary>
        public string GetEntityName(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            if (data.Keys.Contains("customName") && !(data["customName"].ToString()).IsEmptyOrNull())
            {
                return data["customName"].ToString();
            }
            return data["name"].ToString();

        }

        public string GetWallType(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var retVal = SaveGet(data,"wallStyle");

            // Parsing to int and back normalizes the style text, e.g. "03" becomes "3".
            return Convert.ToInt32(retVal.ToString()).ToString();
        }

        public string GetWallStartPoint(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // middleStartPoint holds "x/y/z" in millimetres, e.g. "1200/0/3400", converted by the
            // shared vector helper.
            var v3InMMJson = SaveGet(data, "middleStartPoint").ToString();
            return V3inMMFromServerToV3InMForDataContainer(v3InMMJson);
        }

        public string GetWallEndPoint(string oriJson)
        {
            JsonData data = JsonMapper.ToObject(oriJson);
            var v3InMMJson = SaveGet(data, "middleEndPoint").ToString();
            return V3inMMFromServerToV3InMForDataContainer(v3InMMJson);
        }

        public string GetWallThick(string oriJson)
        {
            JsonData data = JsonMapper.ToObject(oriJson);
            // Converts thickness from millimetres to metres as a double: 240 gives "0.24". The
            // field is read with the indexer, without the SaveGet fallback.
            var mm = Convert.ToDouble(data["thickness"].ToString());
            return (mm / 1000).ToString();
        }

        /// <summary>
        /// Reads the same wallStyle field as GetWallType and returns the same normalized value.
        /// </summary>
        public string GetMaxTranslotInM(string oriJson)
        {
            JsonData data = JsonMapper.ToObject(oriJson);
            var wallStyle = SaveGet(data,"wallStyle").ToString();

            return Convert.ToInt32(wallStyle).ToString();
        }



        /// <summary>
        /// "points" is a '|'-separated list of "x/y/z" millimetre triples; "0/0/0|3600/0/0" gives
        /// two vectors, each passed through ToM.
        /// </summary>
        public string GetWallBtnPoints(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var listString = SaveGet(data,"points").ToString();
            var divided = StringToDivided(listString, '|');

            var v3s = new List<Vector3>();

            foreach (var divItem in divided)
            {
                v3s.Add(IntListToV3(divItem).ToM());
            }
            if (v3s.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return v3s.Vector3ListToString();
        }

        /// <summary>
        /// wallRelevance holds groups separated by '|', with ids separated by '/'; "a/b|c" gives
        /// ["a","b"] and ["c"]. The group at Index.WallStartIndex is returned as JSON.
        /// </summary>
        public string GetWallAtStartIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"wallRelevance").ToString();
            var allRelevance = StringToDividedString(relJsonString);

            // Indexing throws if the text has fewer groups than this index needs.
            var startSeries = allRelevance[Index.WallStartIndex];

            if (startSeries.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return startSeries.ToJsonData((string a) => a).ToJson();
        }

        public string GetWallAtEndIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"wallRelevance").ToString();
            var allRelevance = StringToDividedString(relJsonString);
            var endSeries = allRelevance[Index.WallEndIndex];

            if (endSeries.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return endSeries.ToJsonData((string a) => a).ToJson();
        }

        /// <summary>
        /// Every group of areaRelevance is passed to AppendNoDup into one list before the first
        /// non-empty id is chosen.
        /// </summary>
        public string GetInAreaId(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"areaRelevance").ToString();
            var allRelevance = StringToDividedString(relJsonString);
            var allAreaIds = new List<string>();

            foreach (var eachArea in allRelevance)
            {
                allAreaIds.AppendNoDup(eachArea);
            }

            // A wall holds one area id: the first one named.
            return allAreaIds.Find(a => !a.IsEmptyOrNull()) ?? string.Empty;
        }

        public string GetLeftAreaId(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"areaRelevance").ToString();
            var allRelevance = StringToDividedString(relJsonString);

            // Only the first id of the group at Index.WallLeftIndex is used; an empty group gives
            // the empty string.
            var wallLeftSeries = allRelevance[Index.WallLeftIndex];

            return wallLeftSeries.IsEmptyOrNull() ? string.Empty : wallLeftSeries[0];
        }

        public string GetRightAreaId(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"areaRelevance").ToString();
            var allRelevance = StringToDividedString(relJsonString);

            // Mirrors GetLeftAreaId with the group at Index.WallRightIndex.
            var wallRightSeries = allRelevance[Index.WallRightIndex];

            return wallRightSeries.IsEmptyOrNull() ? string.Empty : wallRightSeries[0];
        }

        /// <summary>
        /// modelIdsOnWall uses '^' between groups and '|' between ids, unlike the '|' and '/' of
        /// the relevance fields.
        /// </summary>
        public string GetOnWallStructureIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"modelIdsOnWall").ToString();
            var allRelevance = StringToDividedString(relJsonString, '^', '|');
            var retVal = new List<string>();

            foreach (var eachGroup in allRelevance)
            {
                retVal.AppendNoDup(eachGroup);
            }

            // List.Remove drops only the first empty entry, such as one produced by an empty group
            // or a doubled separator.
            retVal.Remove(string.Empty);

            if (retVal.Count == 0)
            {
                return string.Empty;
            }

            return retVal.ToJsonData((string a) => a).ToJson();
        }

        /// <summary>
        /// Unlike GetOnWallStructureIds, no empty entries are removed and no empty check is made
        /// before serializing the group.
        /// </summary>
        public string GetOnWallLeftEndEntitiesIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"modelIdsOnWall").ToString();
            var allRelevance = StringToDividedString(relJsonString, '^', '|');

            var leftSeries = allRelevance[Index.WallLeftIndex];

            return leftSeries.ToJsonData((string a) => a).ToJson();
        }

        public string GetOnWallRightEndEntitiesIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = SaveGet(data,"modelIdsOnWall").ToString();
            var allRelevance = StringToDividedString(relJsonString, '^', '|');

            var rightSeries = allRelevance[Index.WallRightIndex];

            return rightSeries.ToJsonData((string a) => a).ToJson();
        }

        /// <summary>
        /// Uses the extension directly, so a missing key shows up as null. Both that case and empty
        /// text return the empty string.
        /// </summary>
        public string GetExpMap(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            JsonData toGet;
            if ((toGet = data.SaveGet("expMap")) == null || toGet.ToString().IsEmptyOrNull())
            {
                return string.Empty;
            }
            return toGet.ToString();
        }

        /// <summary>
        /// Read directly with the indexer, so the key must exist.
        /// </summary>
        public string GetIsConnectWall(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            return data["isConnectionWall"].ToString();//有争议
        }

        /// <summary>
        /// Merges every group of wallRelevance, start and end alike, into one id list. The field is
        /// read with the indexer, so a missing key is not mapped to empty text.
        /// </summary>
        public string GetConnectWallIds(string oriJson)//有争议
        {
            var data = JsonMapper.ToObject(oriJson);
            var relJsonString = data["wallRelevance"].ToString();
            var allRelevance = StringToDividedString(relJsonString);
            var allWallIds = new List<string>();

            foreach (var eachGroup in allRelevance)
            {
                allWallIds.AppendNoDup(eachGroup);
            }

            if (allWallIds.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return allWallIds.ToJsonData((string a) => a).ToJson();
        }

        public string GetType(string oriJson)
        {
            var areaType = GetWhatArea(oriJson);

            // Returns "1" for living-room or living-and-dining areas and "0" otherwise; e.g. a
            // missing areaType becomes "0" and gives "0".
            return (IsAreaLiving(Convert.ToInt32(areaType)) ? 1 : 0).ToString();
        }

        public string GetWhatArea(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var retVal = SaveGet(data,"areaType").ToString();

            // A missing or null areaType becomes "0", so GetType can always parse it.
            if (retVal.IsEmptyOrNull())
            {
                retVal = "0";
            }
            return retVal;
        }

        bool IsAreaLiving(int toCheck)
        {
            return toCheck == (int)WhatArea.LivingRoom ||  toCheck == (int)WhatArea.LivingRoomAndDiningRoom;
        }

        /// <summary>
        /// Same parsing as GetWallBtnPoints, applied to the area outline in pointSurround.
        /// </summary>
        public string GetPoints(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var listString = SaveGet(data,"pointSurround").ToString();
            var divided = StringToDivided(listString, '|');

            var v3s = new List<Vector3>();

            foreach (var divItem in divided)
            {
                v3s.Add(IntListToV3(divItem).ToM());
            }

            if (v3s.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return v3s.Vector3ListToString();
        }

        /// <summary>
        /// Splits modelIdList on '|' and drops empty and literal "null" tokens, so "a|null|b|"
        /// becomes ["a","b"]. An empty result returns the empty string.
        /// </summary>
        public string GetInAreaEndEntityIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var clientIdListString = SaveGet(data, "modelIdList").ToString();
            var stringList = StringToStringList(clientIdListString, '|');
            stringList.RemoveAll(a => a.IsEmptyOrNull());
            if (stringList.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return stringList.ToJsonData((string a) => a).ToJson();
        }

        public string GetInAreaStructureEntityIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var clientIdListString = SaveGet(data, "modelIdList").ToString();
            // "modelIdList" lists every model of the area, split on '|' as for the end-entity ids.
            var stringList = StringToStringList(clientIdListString, '|');

            stringList.RemoveAll(a => a.IsEmptyOrNull());
            if (stringList.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return stringList.ToJsonData((string a) => a).ToJson();
        }

        /// <summary>
        /// Same split and cleanup as the area id lists, applied to wallIds.
        /// </summary>
        public string GetWallSegmentsAroundIds(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var clientIdListString = SaveGet(data, "wallIds").ToString();
            var stringList = StringToStringList(clientIdListString, '|');
            stringList.RemoveAll(a => a.IsEmptyOrNull());
            if (stringList.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return stringList.ToJsonData((string a) => a).ToJson();
        }

        public string GetTileYHeight(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // netHeight must be integer millimetres: 2800 gives "2.8", while text with a decimal
            // point makes Convert.ToInt32 throw.
            var yInMM = Convert.ToInt32(SaveGet(data, "netHeight").ToString());

            return (yInMM / 1000F).ToString();
        }

        public string GetGroundYHeight(string oriJson)
        {
            // The input is ignored; the ground height is always zero.
            return (0f).ToString();
        }

        public string GetPostition(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // modelPosition is a millimetre "x/y/z" triple, converted like the wall points.
            var v3InMMJson = SaveGet(data,"modelPosition").ToString();
            return V3inMMFromServerToV3InMForDataContainer(v3InMMJson);
        }

        /// <summary>
        /// The model position is the bottom of the opening; its centre lies half the height above.
        /// </summary>
        public string GetCenter(string oriJson)
        {
            var center = GetPostition(oriJson).StringToVector3();
            // Parses the JSON a second time for the height. Example: position y 0.9 with a height
            // of 2000 mm ("2") moves y to 1.9.
            center.y += Convert.ToSingle(GetModelHeight(oriJson)) * 0.5f;
            return center.Vector3ToString();
        }

        public string GetOnWall(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            return SaveGet(data, "modelOnThisWallId").ToString();
        }

        /// <summary>
        /// Takes the first area id from modelBelongsAreasId, split on '/'. An empty value yields
        /// "", while a value of only "null" leaves the list empty and indexing throws.
        /// </summary>
        public string GetInArea(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var areaIdWithSlash = SaveGet(data,"modelBelongsAreasId").ToString();
            var areaIdList = StringToStringList(areaIdWithSlash);

            return areaIdList[0];
        }

        public string GetForwardDir(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var dirWithSlash = SaveGet(data,"modelForward").ToString();
            // Direction components are integers and are not passed through ToM, unlike positions,
            // so "0/0/-1" stays as given.
            var v = IntListToV3(StringToIntList(dirWithSlash));

            return v.Vector3ToString();
        }

        public string GetDownDir(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var dirWithSlash = SaveGet(data,"modelDown").ToString();
            var v = IntListToV3(StringToIntList(dirWithSlash));

            return v.Vector3ToString();
        }

        public string GetPipeInterfacePoint(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // Reads the same modelPosition as GetPostition, so the pipe interface point equals the
            // model position.
            var clientSideinfo = SaveGet(data, "modelPosition").ToString();
            return V3inMMFromServerToV3InMForDataContainer(clientSideinfo);
        }

        public string GetModelWidth(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // The model width comes from the "length" field, millimetres to metres: 800 gives
            // "0.8".
            var widthInMM = Convert.ToSingle(SaveGet(data,"length").ToString());

            return (widthInMM / 1000F).ToString();
        }

        public string GetModelHeight(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var heightInMM = Convert.ToSingle(SaveGet(data, "height").ToString());

            return (heightInMM / 1000F).ToString();
        }

        public string GetSpecialMark(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // An explicit JSON null, like a missing key, returns the empty string.
            if (data.Keys.Contains("specialMark") && data["specialMark"]!=null)
            {
                return SaveGet(data, "specialMark").ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns BaseBox.EleType values as ints, with at most one entry. Codes outside the
        /// switch, water types included, give an empty list rather than the empty string that
        /// GetWeakTypes returns.
        /// </summary>
        public string GetEleTypeList(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var typeValue = Convert.ToInt32(data["coverage"].ToString());
            var eleTypes = new List<BaseBox.EleType>();

            switch (typeValue)
            {
                case (int)Tag.ONE_LIAN_SWITCH:
                case (int)Tag.TWO_LIAN_SWITCH:
                case (int)Tag.THREE_LIAN_SWITCH:
                case (int)Tag.FOUR_LIAN_SWITCH:
                    eleTypes.Add(BaseBox.EleType.Switch);
                    break;
                case (int)Tag.THREE_KONG_SOCKET:
                case (int)Tag.FIVE_KONGDAIKAI_SOCKET:
                case (int)Tag.FIVE_KONG_SOCKET:
                case (int)Tag.FIVE_KONGUSB_SOCKET:
                case (int)Tag.THREE_KONGKAI_SOCKET:
                case (int)Tag.SEVNE_KONG_SOCKET:
                // The breaker counts as a wall socket here; in GetEntityType it shares BaseBox
                // with every socket.
                case (int)Tag.断路器:
                    eleTypes.Add(BaseBox.EleType.ForceWallSocket);
                    break;
                case (int)Tag.DICHA_SOCKET:
                    eleTypes.Add(BaseBox.EleType.ForcePlaneSocket);
                    break;
                case (int)Tag.XIDING_LIGHT:
                case (int)Tag.DIAO_LIGHT:
                case (int)Tag.BI_LIGHT:
                case (int)Tag.TONG_LIGHT:
                    eleTypes.Add(BaseBox.EleType.Light);
                    break;
                case (int)Tag.SHUANGPAI_QIANGDIANXIANG:
                    eleTypes.Add(BaseBox.EleType.ForceBox);
                    break;
                case (int)Tag.CALL_PANEL:
                case (int)Tag.NETWORK_PANEL:
                case (int)Tag.TV_PANEL:
                case (int)Tag.NETWORK_CALL_PANEL:
                case (int)Tag.NETWORK_NETWORK_PANEL:
                case (int)Tag.NETWORK_TV_PANEL:
                    eleTypes.Add(BaseBox.EleType.WeakWallSocket);
                    break;
                case (int)Tag.WEAK_DIANXIANG:
                    eleTypes.Add(BaseBox.EleType.WeakBox);
                    break;
                default:
                    break;
            }
            return eleTypes.ToJsonData((BaseBox.EleType a) => (int)a).ToJson();
        }

        public string GetLoopType(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // loopType defaults to "0" when the key is missing, null, or the text "null".
            if (!data.Keys.Contains("loopType") || data["loopType"] == null || data["loopType"].ToString() == "null")
            {
                return 0 + "";
            }
            return data["loopType"].ToString();
        }

        public string GetIsHidden(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            if (!data.Keys.Contains("undercoverBox") || data["undercoverBox"]==null|| data["undercoverBox"].ToString() == "null")
            {
                // The flag defaults to false + "", which is "False", the capitalized form of
                // bool.ToString.
                return false + "";
            }
            return data["undercoverBox"].ToString();
        }

        public string GetDontCount(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            if (!data.Keys.Contains("noStatisticsPanelAndBox") || data["noStatisticsPanelAndBox"] == null || data["noStatisticsPanelAndBox"].ToString() == "null")
            {
                return false + "";
            }
            return data["noStatisticsPanelAndBox"].ToString();
        }

        public string GetLightDontUsePVC(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            if (!data.Keys.Contains("uhmwpe") || data["uhmwpe"] == null || data["uhmwpe"].ToString() == "null")
            {
                return false + "";
            }
            return data["uhmwpe"].ToString();
        }

        /// <summary>
        /// Maps panel codes to weak-current kinds as ints. A double-network panel lists Net twice,
        /// and the list keeps both entries; other codes return the empty string.
        /// </summary>
        public string GetWeakTypes(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            var typeValue = Convert.ToInt32(data["coverage"].ToString());
            var weakTypes = new List<BaseBox.WeakType>();

            switch (typeValue)
            {
                case (int)Tag.CALL_PANEL:
                    weakTypes = new List<BaseBox.WeakType>{ BaseBox.WeakType.Phone };
                    break;
                case (int)Tag.TV_PANEL:
                    weakTypes = new List<BaseBox.WeakType>{ BaseBox.WeakType.TV };
                    break;
                case (int)Tag.NETWORK_PANEL:
                    weakTypes = new List<BaseBox.WeakType>{ BaseBox.WeakType.Net };
                    break;
                case (int)Tag.NETWORK_CALL_PANEL:
                    weakTypes = new List<BaseBox.WeakType>
                    { BaseBox.WeakType.Phone, BaseBox.WeakType.Net };
                    break;
                case (int)Tag.NETWORK_TV_PANEL:
                    weakTypes = new List<BaseBox.WeakType>
                    { BaseBox.WeakType.TV, BaseBox.WeakType.Net };
                    break;
                case (int)Tag.NETWORK_NETWORK_PANEL:
                    weakTypes = new List<BaseBox.WeakType>
                    { BaseBox.WeakType.Net, BaseBox.WeakType.Net };
                    break;

                default:

                    break;
            }


            if (weakTypes.IsEmptyOrNull())
            {
                return string.Empty;
            }

            return weakTypes.ToJsonData((BaseBox.WeakType a) => (int)a).ToJson();
        }
        public string GetForcePower(string oriJson)
        {

            var data = JsonMapper.ToObject(oriJson);
            // Only a missing key gives "0". A key holding JSON null goes through SaveGet and
            // yields the empty text instead.
            if (!data.Keys.Contains("associatedApparatus"))
            {
                return 0 + "";
            }

            return SaveGet(data,"associatedApparatus").ToString();
        }

        public string GetModelCode(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            // Same field as GetMaterialId; both return materialCode.
            return SaveGet(data,"materialCode").ToString();
        }
        public string GetMaterialId(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            return SaveGet(data, "materialCode").ToString();
        }

        public string GetModelName(string oriJson)
        {
            var data = JsonMapper.ToObject(oriJson);
            return SaveGet(data,"name").ToString();
        }

        public string GetCanPipeGoThrough(string input)
        {
            // The input is ignored; this always returns "true".
            return "true";
        }

        public string GetBridgeStartPoint(string input)
        {
            // Uses the extension SaveGet directly, without the private wrapper's empty-text
            // fallback.
            var v3inmmJson = JsonMapper.ToObject(input).SaveGet("modelStartPoint").ToString();
            return V3inMMFromServerToV3InMForDataContainer(v3inmmJson);
        }
        public string GetBridgeEndPoint(string input)
        {
            var v3inmmJson = JsonMapper.ToObject(input).SaveGet("modelEndPoint").ToString();
            return V3inMMFromServerToV3InMForDataContainer(v3inmmJson);
        }


        public string GetCoverProtectedAgainstSplashingWater(string input)
        {
            // The pattern test fails when the extension returns null, which gives the empty
            // string.
            return JsonMapper.ToObject(input).SaveGet("coverProtectedAgainstSplashingWater") is JsonData tRes ? tRes.ToString() : string.Empty;
        }

        public string GetLightGroupId(string input)
        {
            return JsonMapper.ToObject(input).SaveGet("lampGroupId") is JsonData tRes ? tRes.ToString() : string.Empty;
        }

        public string GetControlLightGroupId(string input)
        {
            // ctrlGroupId holds ids separated by spaces: "g1 g2" gives ["g1","g2"], and "null"
            // tokens are dropped. A missing key gives "[]".
            return JsonMapper.ToObject(input).SaveGet("ctrlGroupId") is JsonData tRes ? StringToStringList(tRes.ToString(), ' ')
                .ToJsonData((string a) => a).ToJson() : "[]";
        }

        public string GetSwitchGroup(string input)
        {
            return JsonMapper.ToObject(input).SaveGet("switchGroupId") is JsonData tRes ? StringToStringList(tRes.ToString(), ' ')
                .ToJsonData((string a) => a).ToJson() : "[]";
        }

        public string GetInDir(string input)
        {
            // Reads "code" rather than "coverage" as the type methods do. Left and right prefilter
            // codes get in-wall left or right, and every other code gets in-plane.
            var code = Convert.ToInt32(JsonMapper.ToObject(input)["code"].ToString());
            if (code == (int)Tag.QIANZHIGUOLVQI_ZUO)
            {
                return ((int)WaterEntityBase.InternalDirType.InWall_left).ToString();
            }
            else if (code == (int)Tag.QIANZHIGUOLVQI_YOU)
            {
                return ((int)WaterEntityBase.InternalDirType.InWall_right).ToString();
            }
            else
                return ((int)WaterEntityBase.InternalDirType.InPlane).ToString();

        }

        public string GetPipeR(string input)
        {
            var data = JsonMapper.ToObject(input);
            // Caliber text passes through unchanged; a missing key, null, or "null" gives "25".
            return (data.Keys.Contains("caliber") && data["caliber"] != null && data["caliber"].ToString() != "null")
                ? data["caliber"].ToString() : "25";
        }

        public string GetCustomLoopId(string input)
        {
            var data = JsonMapper.ToObject(input);
            string key = "cusLoopGroupId";
            // A missing or null group id defaults to "0", as does the index in GetCustomLoopIndex.
            return (data.Keys.Contains(key)&&data[key] != null && data[key].ToString() !="null")? data[key].ToString() : 0 + "";
        }

        public string GetCustomLoopIndex(string input)
        {
            var data = JsonMapper.ToObject(input);
            string key = "inLoopGroupIndex";

            return (data.Keys.Contains(key) && data[key] != null && data[key].ToString() != "null") ? data[key].ToString() : 0 + "";
        }



        /**************************************
         * 私有方法（核心类型变换的方法）
         **************************************/
        string V3inMMFromServerToV3InMForDataContainer(string v3Json)
        {
            // Example: "1200/0/3400" becomes ints, then Vector3(1200,0,3400), then is passed
            // through ToM and written back with Vector3ToString.
            return IntListToV3(StringToIntList(v3Json)).ToM().Vector3ToString();
        }

        List<int> StringToIntList(string toGet, char sp = '/')
        {
            // Tokens equal to "null" are skipped but empty tokens are not, so "" or "1//2" make
            // Convert.ToInt32 throw; "100/null/200" gives [100,200].
            var toRet = toGet.Split(sp);
            var retVal = new List<int>();
            foreach (var j in toRet)
            {
                if (j != "null")
                    retVal.Add(Convert.ToInt32(j));
            }
            return retVal;
        }

        List<List<int>> StringToDivided(string toGet, char firSp = '|', char secSp = '/')
        {
            var retVal = new List<List<int>>();
            // Splits on the first separator, then each part into ints: "0/0/0|1000/0/0" gives
            // [[0,0,0],[1000,0,0]]. An empty string still yields one part, which throws.
            var toRet = toGet.Split(firSp);
            foreach (var i in toRet)
            {
                retVal.Add(StringToIntList( i, secSp));
            }
            return retVal;
        }

        Vector3 IntListToV3(List<int> intList)
        {
            // Needs at least three values; extras are ignored, and fewer throw
            // ArgumentOutOfRangeException.
            return new Vector3(intList[0], intList[1], intList[2]);
        }

        List<string> StringToStringList(string toGet, char sp = '/')
        {
            // Keeps empty tokens, so "" yields [""]; callers that need clean lists remove them
            // afterwards.
            var toRet = toGet.Split(sp);
            var retVal = new List<string>();
            foreach (string j in toRet)
            {
                if (j != "null")
                    retVal.Add(j);
            }
            return retVal;
        }

        List<List<string>> StringToDividedString(string toGet, char firSp = '|', char secSp = '/')
        {
            var retVal = new List<List<string>>();
            // "a/b||c" gives [["a","b"],[""],["c"]]: an empty group survives as one empty id.
            var toRet = toGet.Split(firSp);
            foreach (string i in toRet)
            {
                retVal.Add(StringToStringList(i, secSp));
            }
            return retVal;
        }





    }



}
