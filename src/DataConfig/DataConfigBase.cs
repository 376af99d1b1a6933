/*
 * The JSON round trip carries nothing: ToJsonData returns a new empty JsonData, and FromJson
 * parses its text and then ignores it.
 */
using System;
using WiringAlgo_2_0.Entity;
using UnityEngine;

using LitJson;

namespace WiringAlgo_2_0.DataConfig
{
    public class DataConfigBase : IJsonAble
    {
        public JsonData ToJsonData()
        {
            return new JsonData();
        }

        public void FromJson(String json){
            FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {

        }
    }
}
