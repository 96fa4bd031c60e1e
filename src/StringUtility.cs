using System;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Simple string helpers shared by the library.
    /// </summary>
    [DebuggerNonUserCode]
    public static class StringUtility
    {
        private const char DomainUserSeparator = '\\';

        /// <summary>
        /// Formats the text with its arguments. The text is always formatted, so stray braces throw
        /// FormatException even when no arguments are given.
        /// </summary>
        public static string Format(string format, params object[] args)
        {
            return String.Format(format, args);
        }

        /// <summary>
        /// Builds the DOMAIN\user form; without a domain the user name stands alone.
        /// </summary>
        public static string CombineDomainUserName(string domainName, string userName)
        {
            if (ValueUtility.IsEmptyOrNullString(domainName))
            {
                return userName;
            }

            return domainName + DomainUserSeparator + userName;
        }

        /// <summary>
        /// Splits the DOMAIN\user form; a name without a domain gives an empty domain.
        /// </summary>
        public static void SplitDomainUserName(string domainUserName, out string domainName, out string userName)
        {
            domainName = String.Empty;
            userName = domainUserName ?? String.Empty;

            int separatorIndex = userName.IndexOf(DomainUserSeparator);
            if (separatorIndex >= 0)
            {
                domainName = userName.Substring(0, separatorIndex);
                userName = userName.Substring(separatorIndex + 1);
            }
        }
    }
}
