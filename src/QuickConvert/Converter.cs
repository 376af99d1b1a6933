/*
 * Builds a JSON object with the same keys as config.ConvertStructure. Each key's settings name a
 * conversion method, which JsonToJsonConfig.ConvertTo runs on config.OriStructure. The string
 * result is stored either raw or parsed as JSON.
 */
using System;
using LitJson;

namespace QuickConvert {
    public class Converter {
        public string JsonToJson(Json.JsonToJsonConfig config) {

            JsonData JsonConvertPair = JsonMapper.ToObject(config.ConvertStructure);

            // An array is rejected because the output fields are taken from the keys of an object.
            if (JsonConvertPair.IsArray) {
                throw new Exception("Not allowed!");
            }

            var convertKeys = JsonConvertPair.Keys;

            JsonData result = new JsonData();

            foreach (string key in convertKeys) {
                SingleItemConvertStructure structure = JsonMapper.ToObject<SingleItemConvertStructure>(JsonConvertPair[key].ToJson());
                string conv = Json.JsonToJsonConfig.ConvertTo(structure, config.OriStructure);
                if (structure.SaveRawStrig) {
                    result[key] = conv;
                }
                else {
                    JsonData obj = JsonMapper.ToObject(conv);
                    result[key] = obj;
                    // A parsed result that is neither an object nor an array is replaced by an
                    // empty string.
                    if (!obj.IsObject && !obj.IsArray) {
                        result[key] = "";
                    }
                }
            }

            return result.ToJson();
        }
    }
}
