/*
 * Declares generic delegate types nested in Delegates, used as callbacks for distance, value
 * lookup, comparison, position, checks and JSON conversion. GetLength receives a whole point list,
 * so the caller decides how a path's length is measured.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace WiringAlgo_2_0.Utility {
    public class Delegates {
        public delegate Tvalue GetValueFromType<Ttype, Tvalue>(Ttype t);
        public delegate float GetValue<T>(T toGet);
        public delegate float GetDistanceBetween<T1, T2>(T1 a, T2 b);
        public delegate bool Compare<T>(T a, T b);
        // maybe more useful func
        public delegate Vector3 GetPostion<T>(T a);
        public delegate float GetLength<T>(List<T> allPoints);
        public delegate bool Check<T>(T a);
        // convert to json data
        public delegate JsonData ToJsonData<T>(T a);
        // convert to object from json data
        public delegate T ToObject<T>(JsonData a);
        public delegate T Getter<T, Tori>(Tori toGet);
        
    }
}
