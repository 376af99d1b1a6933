/*
 * Gathers the program's output into one JSON object and reads it back: result, errors, debug and
 * export data, version, user id and the plane turn radius. Optional parts are written only when
 * present, while version, user id and plane radius are always written. Reading assigns each field
 * only when its key exists, so a new instance keeps its defaults for the rest.
 */
using System;
using LitJson;
using WiringAlgo_2_0.Constant;
using static WiringAlgo_2_0.Constant.Strings;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0._MainProgram
{
    public class ProgramResult : IJsonAble
    {
        public JsonData ResultJsonData;

        public JsonData ErrorJsonData;

        public JsonData DebugJsonData;

        public JsonData ExportJsonData;

        public string CurrentVersion;

        public string UserId;

        /// <summary>
        /// Default radius in millimetres, written under PlaneTurnMaxRInMMKey and replaced on read
        /// when that key is present.
        /// </summary>
        public int PlaneElePipeTurnMaxRInMM = 400;

        public int VertElePipeTurnMaxRInMM = 80;

        public ProgramResult()
        {
            CurrentVersion = Strings.CurrentVersion;
        }

        public JsonData ToJsonData()
        {
            var result = new JsonData();
            result[MainJsonDataKey.VersionKey] = CurrentVersion;

            if (ResultJsonData != null)
            {
                // A result that is neither an object nor an array, such as a bare string or
                // number, is written as an empty string instead.
                if (ResultJsonData.IsObject || ResultJsonData.IsArray)
                {
                    result[MainJsonDataKey.ResultKey] = this.ResultJsonData;
                }
                else
                {
                    result[MainJsonDataKey.ResultKey] = "";
                }
            }

            // Errors are written only as a non-empty array; null, empty or non-array values leave
            // the key out.
            if (ErrorJsonData != null && ErrorJsonData.IsArray && ErrorJsonData.Count != 0)
            {
                result[MainJsonDataKey.ErrorKey] = this.ErrorJsonData;
            }

            // The user id key is always written, falling back to an empty string.
            if (!UserId.IsEmptyOrNull())
            {
                result[MainJsonDataKey.UserIdKey] = this.UserId;
            }
            else
            {
                result[MainJsonDataKey.UserIdKey] = string.Empty;
            }

            if (DebugJsonData != null)
            {
                result[MainJsonDataKey.DebugKey] = this.DebugJsonData;
            }

            if (ExportJsonData != null)
            {
                result[MainJsonDataKey.ExportKey] = this.ExportJsonData;
            }

            result[MainJsonDataKey.PlaneTurnMaxRInMMKey] = PlaneElePipeTurnMaxRInMM;

            return result;
        }

        public void FromJson(string json)
        {
            this.FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {
            if (data.Keys.Contains(MainJsonDataKey.ResultKey))
            {
                ResultJsonData = data[MainJsonDataKey.ResultKey];
            }

            if (data.Keys.Contains(MainJsonDataKey.ErrorKey))
            {
                ErrorJsonData = data[MainJsonDataKey.ErrorKey];
            }

            if (data.Keys.Contains(MainJsonDataKey.VersionKey))
            {
                CurrentVersion = data[MainJsonDataKey.VersionKey].ToString();
            }

            if (data.Keys.Contains(MainJsonDataKey.UserIdKey))
            {
                UserId = data[MainJsonDataKey.UserIdKey].ToString();
            }

            if (data.Keys.Contains(MainJsonDataKey.DebugKey))
            {
                DebugJsonData = data[MainJsonDataKey.DebugKey];
            }

            if (data.Keys.Contains(MainJsonDataKey.ExportKey))
            {
                this.ExportJsonData = data[MainJsonDataKey.ExportKey];
            }

            if (data.Keys.Contains(MainJsonDataKey.PlaneTurnMaxRInMMKey))
            {
                // The value is read as text and then parsed, so a non-integer such as 400.5 makes
                // Convert.ToInt32 throw a FormatException.
                PlaneElePipeTurnMaxRInMM = Convert.ToInt32(data[MainJsonDataKey.PlaneTurnMaxRInMMKey].ToString());
            }
        }
    }
}
