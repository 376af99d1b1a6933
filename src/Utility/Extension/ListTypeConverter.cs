using System.Collections.Generic;
using System.Linq;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class ListTypeConverter
    {
        /// <summary>
        /// A new list with every member cast to TTo; a member of another type throws.
        /// </summary>
        public static List<TTo> ToType<TFrom, TTo>(this List<TFrom> list)
        {
            return list.Select(a => (TTo)(object)a).ToList();
        }
    }
}
