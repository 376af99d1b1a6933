/*
 * Carries the source JSON and the convert-structure JSON, and performs one conversion by
 * reflection. It loads the named assembly, creates an instance of the named type, and invokes the
 * named method on that instance with the source string. The return value is cast to string.
 */
using System;
using System.Reflection;
using LitJson;

namespace QuickConvert.Json {
    public class JsonToJsonConfig {
        public string OriStructure;
        public string ConvertStructure;

        public JsonData ToJsonData() {
            return JsonMapper.ToObject(ConvertStructure);
        }

        public static string ConvertTo(SingleItemConvertStructure structure, string toConvert) {
            Assembly convertAssembly = Assembly.Load(structure.AssemblyName);
            Type convFuncType = Assembly.Load(structure.AssemblyName).GetType(structure.ConvertFuncType);

            object[] convInput = new object[] { toConvert };
            string result;

            // Static conversion types are refused here, before any instance is created.
            if (structure.IsStaticClass) {
                throw new Exception("Static class is not allowed!");
            }
            else {
                object ins = convertAssembly.CreateInstance(structure.ConvertFuncType, true, BindingFlags.Default, null, null, null, null);

                result = (string)convFuncType.InvokeMember(structure.ConvertFuncName, BindingFlags.InvokeMethod, null, ins, convInput);
            }
            return result;
        }
    }
}
