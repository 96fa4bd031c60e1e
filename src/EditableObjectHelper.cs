using System;
using System.Reflection;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Provides .NET reflection wrapper (caching, etc.) functions for manipulation entity object state information.
    /// </summary>
    [Serializable]
    public partial class EditableObjectHelper : BaseEditableObjectHelper, IDisposable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public EditableObjectHelper(object container) : base(container)
        {
                        
        }

        /// <summary>
        /// Store a copy of the objects current state before it has been modified.
        /// </summary>
        public override void CacheObjectStateBeforeEdit()
        {
            // Get the new value.
            object newValue=null;

            // loop through the fields captured when the object was instansiated.
            foreach(FieldInfo fi in Container.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                // Get the new field value
                newValue = fi.GetValue(Container);

                // add the value to the backup collection.
                BackupValues.Add(fi.Name, newValue);
            }
        }

        /// <summary>
        /// Cancel the editing process, and restore the object to it's last cached state.
        /// </summary>
        public override void ResetToCachedObjectState()
        {
            // object containing the old field value
            object oldValue;
            // GetFields with these flags returns no private fields declared on base classes, so
            // those are neither cached nor restored.
            foreach(string key in BackupValues.Keys)
            {
                // Get the field value from the cached value.
                oldValue = BackupValues[key];

                // Set the value of the field info.
                FieldInfo fieldInfo = Container.GetType().GetField(key, BindingFlags.NonPublic | BindingFlags.Instance);
                // Keys come from the field list taken from the container's type when caching, so
                // the same lookup finds each field again.
                fieldInfo.SetValue(Container, oldValue);
            
            }
        }
    }
}
