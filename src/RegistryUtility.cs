/*
 * Wraps two registry tasks. Key existence is tested through direct advapi32 calls, so the 64-bit
 * registry view can be requested. Access rules are copied between two open RegistryKey objects
 * using the managed access-control API.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Utility.Common
{
    public static class RegistryUtility
    {
        /// <summary>
        /// These are the predefined root handles passed as hKey to RegOpenKeyEx.
        /// </summary>
        public static UIntPtr HKEY_CLASSES_ROOT = new UIntPtr(0x80000000u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_USERS = new UIntPtr(0x80000003u);

        private const int KEY_WOW64_64KEY = 0x0100;
        private const int KEY_WOW64_32KEY = 0x0200;
        private const int READ_CONTROL = 0x00020000;

        private const int KEY_QUERY_VALUE = 0x0001;
        private const int KEY_ENUMERATE_SUB_KEYS = 0x0008;
        private const int KEY_NOTIFY = 0x0010;
        private const int STANDARD_RIGHTS_READ = READ_CONTROL;
        /// <summary>
        /// Combined, this is the read access requested when opening a key to test for it.
        /// </summary>
        private const int KEY_READ = STANDARD_RIGHTS_READ |
                                      KEY_QUERY_VALUE |
                                      KEY_ENUMERATE_SUB_KEYS |
                                      KEY_NOTIFY;
        
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int sam, out IntPtr phkResult);
       
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint RegCloseKey(IntPtr hKey);

        /// <summary>
        /// Returns true only when RegOpenKeyEx returns 0. Every other status, including access
        /// denied, is reported as false rather than thrown.
        /// </summary>
        public static bool RegistryKeyExists(UIntPtr RootKey, string KeyName)
        { 
            IntPtr keyHandle = IntPtr.Zero;

            int sam = KEY_READ; 
            
            // Only check 64 bit if we are on 64 bit OS - otherwise writing will throw an error
            // 32 bit key will be created for us
            if (SystemUtility.IsWow64Process())
            {
                // Under WOW64 this flag makes a 32-bit process look in the 64-bit view instead of
                // the redirected 32-bit one.
                sam |= KEY_WOW64_64KEY;
            }

            try
            {
                uint result = System.UInt32.MaxValue;
                result = RegOpenKeyEx(RootKey, KeyName, 0, sam, out keyHandle);

                if (result == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // A key opened successfully is always closed, even though the method returns
                // before reaching here.
                if (keyHandle != IntPtr.Zero)
                {
                    RegCloseKey(keyHandle);
                }
            }
        }

        /// <summary>
        /// If either key is null, nothing happens. The destination's security is changed only by
        /// the final SetAccessControl call.
        /// </summary>
        public static void CopyRegistrySecurity(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            if (sourceKey == null || destinationKey == null)
            {
                return;
            }

            RegistrySecurity rs = sourceKey.GetAccessControl(AccessControlSections.All);
            // Both explicit and inherited rules are read, with identities as NTAccount.
            // SetAccessRule replaces any destination rule for the same identity and access type,
            // and the copies are added as explicit rules.
            AuthorizationRuleCollection rules = rs.GetAccessRules(true, true, typeof(NTAccount));
            RegistrySecurity destKeySecurity = destinationKey.GetAccessControl();

            foreach (RegistryAccessRule rule in rules)
            {
                destKeySecurity.SetAccessRule(rule);
            }

            destinationKey.SetAccessControl(destKeySecurity);
        }
    }
}
