/*
 * Gives callers one shared, lazily created object holding two public maps that relate BaseBox
 * objects to other BaseBox objects.
 */
using WiringAlgo_2_0.Entity;
using System.Collections.Generic;

namespace WiringAlgo_2_0.Utility
{
    public class SwitchLightRelationManager
    {
        private static SwitchLightRelationManager _instance;
        /// <summary>
        /// Each key maps to a list of groups, each group itself a list of BaseBox, unlike
        /// LightControlMap's single flat list per key.
        /// </summary>
        public Dictionary<BaseBox,List<List<BaseBox>>> SwitchControlMap;
        public Dictionary<BaseBox, List<BaseBox>> LightControlMap;
        public static SwitchLightRelationManager Instance
        {
            get
            {
                // The first read creates the object, and later reads return that same one, so
                // every caller shares both maps.
                if (_instance == null)
                {
                    _instance = new SwitchLightRelationManager();
                }
                return _instance;
            }
        }
    }
}
