// Part of the game's own code that the module calls: resizing a reused list in place.
using System.Collections.Generic;

namespace SeltaVel.Core.Collections
{
    public static class ListResize
    {
        /// <summary>
        /// Cuts the list to the size or fills it up with the value. With setAll, the elements kept
        /// are set to the value too, as for normals that are summed afresh.
        /// </summary>
        public static void Resize<T>(this List<T> list, int size, bool setAll, T value)
        {
            if (list.Count > size)
            {
                list.RemoveRange(size, list.Count - size);
            }
            if (setAll)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = value;
                }
            }
            while (list.Count < size)
            {
                list.Add(value);
            }
        }
    }
}
