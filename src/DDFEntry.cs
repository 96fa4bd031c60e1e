using System;
using System.Text;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// This class represent one entry of a Datafile Definition file (DDF).  It is also known
    /// as a Metadata file.  Each DDFEntry provides metadata about one column withing a 
    /// specified table.  Single Table Inheritance (STI) is supported.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public class DDFEntry
    {
        /// <summary>
        /// A DDF line holds one column's metadata as tab-separated fields, which is why tabs are
        /// refused in default values.
        /// </summary>
        private const string TAB_CHAR = "\t";  // This is the file data column delemiter
        private const string BOOL_TRUE = "TRUE";
        private const string BOOL_FALSE = "FALSE";

        // These indexes mapp out each column
        const int INDEX_TABLENAME = 0;
        /// <summary>
        /// Field order in a line is table, column, type, required, default, min, max. ToString
        /// writes fields in the same order.
        /// </summary>
        const int INDEX_COLUMNNAME = 1;
        const int INDEX_DATATYPE = 2;
        const int INDEX_REQUIRED = 3;
        const int INDEX_DEFAULT_VAL = 4;
        const int INDEX_MIN_VAL = 5;
        const int INDEX_MAX_VAL = 6;

        private string _tableName;
        private string _columnName;
        private string _DDFtype;
        private bool _required = false;
        private string _defaultvalue;
        private string _minVal;
        private string _maxVal;

      /// <summary>
      /// Create a new DDFEntry from a specific line within a DDF file. 
      /// </summary>
      /// <param name="sDDFLine">A tab delimited line of a DDF file.</param>
        public DDFEntry( string sDDFLine )
        {
            char[] splitChars;
            splitChars = new char[1];
            splitChars[0] = TAB_CHAR[0];
            // The line needs at least seven tab-separated fields or the indexing below throws
            // IndexOutOfRangeException. Empty fields are kept, so "T\tC\tSTRING\tFALSE\t\t\t"
            // gives an empty default, min and max.
            string[] splits = sDDFLine.Split( splitChars );

            // set the values from the file data
            this.TableName = splits[INDEX_TABLENAME];
            this.ColumnName = splits[INDEX_COLUMNNAME];
            this.DDFtype = splits[INDEX_DATATYPE];
            // Only the exact upper-case text TRUE counts as required. Any other text, including
            // "true", reads as false.
            this.Required = ( splits[INDEX_REQUIRED] == BOOL_TRUE );
            this.Defaultvalue = splits[INDEX_DEFAULT_VAL];
            this.MinVal = splits[INDEX_MIN_VAL];
            this.MaxVal = splits[INDEX_MAX_VAL];
        }

        /// <summary>
        /// Create an instance of DDFEntry
        /// </summary>
        /// <param name="tableName">Name of the table to be build to support this table</param>
        /// <param name="columnName">A particular column within the table.</param>
        /// <param name="ddfType">The metadata datatype for this column</param>
        /// <param name="isRequired">A boolean value where TRUE means this is a required field.</param>
        /// <param name="defaultValue">If value is null or "", there is no default value</param>
        /// <param name="minVal">The minimum value in a length or range sense, null for no constraint</param>
        /// <param name="maxVal">The maximum value in a length or range sense, null for no constraint</param>
        public DDFEntry( string tableName, string columnName, DDFType ddfType, bool isRequired, string defaultValue, int? minVal, int? maxVal )
        {
            ValueUtility.AssertNotEmptyOrNullString("DDF tableName", tableName);
            ValueUtility.AssertNotEmptyOrNullString("DDF columnName", columnName);
            ValueUtility.AssertValuesNotEqual(ddfType, DDFType.Unknown);
            
            // A tab inside the default value would shift every later field when the line is read
            // back.
            if (defaultValue != null && defaultValue.Contains(TAB_CHAR))
            {
                throw new InvalidOperationException("tab character is invalid within a defaultValue.");
            }

            // This constructor upper-cases names and type, but the line constructor keeps whatever
            // case the file has.
            this.TableName = tableName.ToUpper();
            this.ColumnName = columnName.ToUpper();
            this.DDFtype = ddfType.ToString().ToUpper();
            this.Required = isRequired;
            // Null becomes empty and surrounding whitespace is trimmed, so null, "" and "  " all
            // write as an empty field.
            this.Defaultvalue = (defaultValue == null) ? string.Empty : defaultValue.Trim(); // backward compatible
            // A missing bound becomes an empty field. Min 1 with no max gives "1" and "".
            this.MinVal = (minVal != null) ? minVal.ToString() : string.Empty;
            this.MaxVal = (maxVal != null) ? maxVal.ToString() : string.Empty;
        }

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
        public string ColumnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }
        public string DDFtype
        {
            get { return _DDFtype; }
            set { _DDFtype = value; }
        }
        public bool Required
        {
            get { return _required; }
            set { _required = value; }
        }
        /// <summary>
        /// If value is null or "", there is no default value
        /// </summary>
        public string Defaultvalue
        {
            get { return _defaultvalue; }
            set { _defaultvalue = value; }
        }
        /// <summary>
        /// null or "" means no min val
        /// </summary>
        public string MinVal
        {
            get { return _minVal; }
            set { _minVal = value; }
        }
        /// <summary>
        /// null or "" means no max val
        /// </summary>
        public string MaxVal
        {
            get { return _maxVal; }
            set { _maxVal = value; }
        }


        public string Key
        {
            // Table ORDERS and column TOTAL give "ORDERS.TOTAL".
            get { return string.Format("{0}.{1}", TableName, ColumnName); }
        }


        /// <summary>
        /// Renders the value of a DDFEntry into a tab delimited format.
        /// </summary>
        public override string ToString()
        {
            // Each of the seven fields is followed by a tab, so the line ends in a tab. Splitting
            // it again yields an eighth, empty field that the line constructor ignores.
            StringBuilder value = new StringBuilder( this.TableName );

            value.Append( TAB_CHAR );
            value.Append( this.ColumnName );
            value.Append( TAB_CHAR );
            value.Append( this.DDFtype );
            value.Append( TAB_CHAR );
            value.Append( this.Required == true ? BOOL_TRUE : BOOL_FALSE );
            value.Append( TAB_CHAR );
            value.Append( this.Defaultvalue );
            value.Append( TAB_CHAR );
            value.Append( this.MinVal );
            value.Append( TAB_CHAR );
            value.Append( this.MaxVal );
            value.Append( TAB_CHAR );

            return value.ToString();
        }
    }
}
