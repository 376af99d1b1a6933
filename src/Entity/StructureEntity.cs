/*
 * Builds a structure entity from JSON: it reads a class name from the data, creates that class by
 * reflection, then lets the new instance fill itself through FromJsonData.
 */
using LitJson;
using System;
using UnityEngine;
using UnityGeometryHelper;

namespace WiringAlgo_2_0.Entity
{
    /// <summary>
    /// can be connect with this
    /// </summary>
    public class StructureEntity : EntityBase
    {
        public static StructureEntity GenerateEntityFromJsonData(JsonData data)
        {
            var typeString = data[entityTypeKey].ToString();
            var e = CreateInstance<StructureEntity>(typeString);
            e.FromJsonData(data);

            return e;
        }

        private static T CreateInstance<T>(string className)
        {
            Type type = Type.GetType(typeof(EndEntity).Namespace + "." + className);
            // Passing true lets Activator use non-public constructors, such as the internal
            // parameterless one.
            return (T)Activator.CreateInstance(type, true);
        }

        internal StructureEntity() : base() { }

        internal StructureEntity(JsonData data) : base(data) { }

        public StructureEntity(string id) : base(id) { }
    }
}
