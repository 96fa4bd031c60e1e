// Stand-in for the maker's TIUserPermissionsTool.exe, a separate Windows program that grants user
// rights and cannot be had. It reads the parameters the way UserPermissionsToolLauncher writes
// them and exits with the result code the request calls for; granting itself needs Windows' LSA,
// so nothing is granted.
using BrariVan.Utility.Common;

namespace TIUserPermissionsTool
{
    public static class Program
    {
        private const string NoUserNamed = "No domain user was named: /DomainUser=DOMAIN\\user is required.";

        public static int Main(string[] args)
        {
            string domainUserName = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith(UserPermissionsToolLauncher.DomainUserParam + "="))
                {
                    domainUserName = arg.Substring(UserPermissionsToolLauncher.DomainUserParam.Length + 1);
                }
            }

            if (ValueUtility.IsEmptyOrNullString(domainUserName))
            {
                UserPermissionsToolLauncher.WriteErrorToErrorFile(NoUserNamed);
                return (int)UserPermissionsToolResultCode.ParameterError;
            }

            return (int)UserPermissionsToolResultCode.Success;
        }
    }
}
