using System;
using System.Collections.Generic;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Keeps the field values of a container object so that an edit can be cancelled.
    /// </summary>
    [Serializable]
    public abstract class BaseEditableObjectHelper
    {
        private object _container;
        private Dictionary<string, object> _backupValues = new Dictionary<string, object>();

        protected BaseEditableObjectHelper(object container)
        {
            _container = container;
        }

        /// <summary>
        /// The object whose state is cached and restored.
        /// </summary>
        public object Container
        {
            get { return _container; }
        }

        /// <summary>
        /// The cached field values, keyed by field name.
        /// </summary>
        public Dictionary<string, object> BackupValues
        {
            get { return _backupValues; }
        }

        /// <summary>
        /// Store a copy of the objects current state before it has been modified.
        /// </summary>
        public abstract void CacheObjectStateBeforeEdit();

        /// <summary>
        /// Restore the object to its last cached state.
        /// </summary>
        public abstract void ResetToCachedObjectState();

        /// <summary>
        /// Drops the cached values.
        /// </summary>
        public void Dispose()
        {
            _backupValues.Clear();
        }
    }
}
