/*
 * Names a logging category. The name is fixed once constructed; the protected constructor leaves
 * it empty, and ToString returns it as stored, including null if null was passed.
 */
using System;

namespace BrariVan.Utility.Common.Logging
{
    [Serializable]
    public class LoggingCategory
    {
        string _name = string.Empty;

        public string Name
        {
            get
            {
                return _name;
            }
        }



        protected LoggingCategory()
        {
        }

        public LoggingCategory(string categoryName)
        {
            this._name = categoryName;
        }


        public override string ToString()
        {
            return _name;
        }


    }
}
