using System;
using LitJson;

namespace QuickConvert {

    public class SingleItemConvertStructure {
        /// <summary>
        /// Function Assembly Name
        /// </summary>
        public string AssemblyName;

        /// <summary>
        /// Function from Type
        /// </summary>
        public string ConvertFuncType;

        /// <summary>
        /// Function's name
        /// </summary>
        public string ConvertFuncName;

        /// <summary>
        /// uses a static class
        /// </summary>
        public bool IsStaticClass;

        /// <summary>
        /// dont use jsondata, use raw string
        /// </summary>
        public bool SaveRawStrig;
    }
}
