using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Text;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Value Utility class provides extensive test for more complicated values
    /// than simple string testing provided by StringUtility.  
    /// 
    /// The class also includes few additional testing/assertion methods
    /// </summary>
    [DebuggerNonUserCode]    
    public static class ValueUtility
    {
        /// <summary>
        /// Tests whether or not a string value is null or empty. Differs from test of null or String.Empty
        /// in that an additional test is performed for a string that contains only spaces.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsEmptyOrNullString(string text)
        {
            // Whitespace-only strings count as empty, so "   " returns true.
            if (text == null || text.Trim().Length == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Inverse of IsEmptyOrNullString()
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsNotEmptyOrNullString(string text)
        {
            return !IsEmptyOrNullString(text);
        }

        /// <summary>
        /// Handles comparison of value objects.
        /// Handles comparison for null values and with String values
        /// </summary>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <returns></returns>
        public static bool AreValuesEqual(object o1, object o2)
        {
            // Two nulls are treated as equal here, unlike object.Equals on a null reference.
            if (o1 == null && o2 == null)
                return true;
            else if (o1 == null && o2 != null || o1 != null && o2 == null)
                return false;

            /* From MSDN:
             * 'If value is a null reference, the method returns false because a null 
             * reference is by definition unequal to any other object.'
             */
            return o1.Equals(o2);
        }

        public static void AssertValuesNotEqual(object o1, object o2)
        {
            // Since two nulls count as equal, passing two nulls throws.
            if (AreValuesEqual(o1, o2))
                throw new ArgumentException(StringUtility.Format("Invalid argument value '{0}'", o1));
        }

        /// <summary>
        /// Asserts that the value is not a null or empty string
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void AssertNotEmptyOrNullString(string name, string value)
        {
            // This throws ArgumentNullException for whitespace-only strings too, and the
            // exception's parameter name carries the formatted message.
            if (ValueUtility.IsEmptyOrNullString(value))
                throw new ArgumentNullException(
                    StringUtility.Format("Null value specified for string '{0}'", name)
                );            
        }

        /// <summary>
        /// Asserts that the value is not null
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void AssertNotNullObject(string name, object value)
        {
            if (value == null)
                throw new ArgumentNullException(
                    StringUtility.Format("Null value specified for object '{0}'", name)
                );
        }

        /// <summary>
        /// Test's the value to see if it is defined in the source spcified enumType
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEnumValueDefined(Type enumType, object value)
        {
            //If value is null definitely false

            if (value == null || !Enum.IsDefined(enumType, value))
            {
                // A null value returns false before Enum.IsDefined is called, which would
                // otherwise throw on null.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asserts that an enum value of such type is defined
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="value"></param>
        public static void AssertEnumValueDefined(Type enumType, object value)
        {
            if (!IsEnumValueDefined(enumType, value))
                throw new ArgumentException(
                    StringUtility.Format("Value '{0}' not defined in enum '{1}'", value, enumType.ToString())
                );
        }

        /// <summary>
        /// Asserts that the passed in value is within the specified range (inclusive)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lowRangeValue"></param>
        /// <param name="highRangeValue"></param>
        public static void AssertValueIsInRange(int value, int lowRangeValue, int highRangeValue)
        {
            // A reversed range is reported before the value is checked, so a bad range is never
            // mistaken for a bad value.
            if (lowRangeValue > highRangeValue)
                throw new ArgumentException(
                    StringUtility.Format("Low end of range is greater than high end  [{0}-{1}]", lowRangeValue, highRangeValue)
                );

            // Both ends of the range are inclusive.
            if (value < lowRangeValue || value > highRangeValue)
                 throw new ArgumentException(
                    StringUtility.Format("Value '{0}' not in range [{1}-{2}]", value, lowRangeValue, highRangeValue)
                 );
        }



        /// <summary>
        /// Converts a list of values to a CSV formatted string
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string GetValuesAsCSVString(params object[] values)
        {
            StringBuilder sb = new StringBuilder();
            bool isFirst = true;

            // Every value is quoted, and any quotes inside a value are not escaped. Null becomes
            // "[null]", so (1, null) gives "1","[null]".
            foreach (object value in values)
            {
                if (!isFirst)
                    sb.Append(",");
                isFirst = false;

                string valueString = String.Empty;

                if (value == null)
                    valueString = "\"[null]\"";
                else
                    valueString = "\"" + value.ToString() + "\"";

                sb.Append(valueString);
            }

            return sb.ToString();
        }
    }
}
