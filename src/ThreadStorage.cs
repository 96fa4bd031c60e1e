using System;
using System.Threading;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Static class that provides methods for storing variables in thread local storage
    /// (unique to each thread).
    /// </summary>
    [DebuggerNonUserCode]    
    public static class ThreadStorage
    {
        /// <summary>
        /// Sets data in local thread storage under the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetData(string key, object value)
        {
            //Retrieve the thread-safe data slot that stores all named
            //thread local values
            LocalDataStoreSlot dataSlot = Thread.GetNamedDataSlot(key);

            //Results in calling Add but with the current thread context
            Thread.SetData(dataSlot, value);
        }


        /// <summary>
        /// Gets data from thread's local storage under the specified key
        /// </summary>
        /// <param name="key">key to retrieve the object for from local storage</param>
        /// <returns>Returns an object or null if no objects were found</returns>
        public static object GetData(string key)
        {
            //Retrieve the thread-safe data slot that stores all named
            //thread local values
            LocalDataStoreSlot dataSlot = Thread.GetNamedDataSlot(key);
                    
            //Results in calling mThreadStore.Item() but with the
            //current thread as context - thus returning the logic for
            //this thread.
            object obj = Thread.GetData(dataSlot);

            return obj;
        }


        /// <summary>
        /// Procedure to release storage space used by associating key
        /// and value pair to all threads within a given process.
        /// </summary>
        /// <param name="key"></param>
        public static void FreeData(string key)
        {
            // Freeing a slot affects all threads, not just the calling thread.
            Thread.FreeNamedDataSlot(key);
        }

    }
}
