using System.Collections;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    [DebuggerNonUserCode]    
    public static class ListUtility
    {
        /// <summary>
        /// Removes the values in list 2 from list 1.
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static IList SubtractLists(IList list1, IList list2)
        {
            // Items of any type are compared with Equals. Remove takes out one occurrence per
            // item, and list1 itself is changed.
            foreach (object value in list2)
            {
                if (list1.Contains(value))
                    list1.Remove(value);
            }

            return list1;
        }

        /// <summary>
        /// Concatentates two lists together and returns the new combined result
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static IList ConcatenateLists(IList list1, IList list2)
        {
            // list1 is modified in place and returned, not copied.
            foreach (object value in list2)
            {
                list1.Add(value);
            }

            return list1;
        }

        /// <summary>
        /// Checks to see if a specified value is defined in a list and if not adds it.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="value"></param>
        /// <returns>True if the item was added, false if it was already there.</returns>
        public static bool EnsureValueIsInList(IList list, object value)
        {
            // A null list or null value returns false, the same result as when the value is
            // already present.
            if (list != null && value != null && !list.Contains(value))
            {
                list.Add(value);
                return true;
            }
            return false;
        }
    }
}
