/*
 * Manages Windows account rights through native calls. AddPrivilege resolves an account name to a
 * SID and grants that SID one LSA user right. AddUserToAdministratorsGroup adds a domain user to
 * the local Administrators group through the ADSI WinNT provider. IsLoggedOnUserAdmin scans the
 * groups of the current process token for the built-in Administrators SID. The three public
 * methods do not call one another and share only the class constants and interop declarations, and
 * each frees the unmanaged memory it allocates before returning.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Principal;
using System.DirectoryServices;

namespace BrariVan.Utility.Common
{
    public static class UserRightsUtility
    {
        /// <summary>
        /// Compared with the ErrorCode of the COM exception raised when the account is already a
        /// member of the group, so that case is not treated as a failure.
        /// </summary>
        private const Int32 HrUserAlreadyAdmin = -2147023518;

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa375202(v=vs.85).aspx
        private const int TOKEN_QUERY = 0x00000008;

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa379626%28v=vs.85%29.aspx
        private const UInt32 TOKEN_GROUPS = 2;

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa379649(v=vs.85).aspx
        private const Int32 WinBuiltinAdministratorsSid = 26;

        [DllImport("advapi32.dll", PreserveSig = true)]
        private static extern uint LsaOpenPolicy(
            ref LSA_UNICODE_STRING SystemName,
            ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
            int DesiredAccess,
            out IntPtr PolicyHandle);

        /// <summary>
        /// Returns an NTSTATUS rather than a Win32 code, so AddPrivilege passes the result through
        /// LsaNtStatusToWinError before testing it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaAddAccountRights(
            IntPtr PolicyHandle,
            IntPtr AccountSid,
            LSA_UNICODE_STRING[] UserRights,
            UInt32 CountOfRights);

        [DllImport("advapi32")]
        public static extern void FreeSid(IntPtr pSid);

        /// <summary>
        /// Called twice in AddPrivilege: once with a null SID buffer and zero sizes to learn the
        /// needed lengths, then with buffers of those sizes. SetLastError lets
        /// Marshal.GetLastWin32Error read the failure code afterwards.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupAccountName(
            string lpSystemName,
            string lpAccountName,
            IntPtr psid,
            ref int cbsid,
            StringBuilder domainName,
            ref int cbdomainLength,
            ref int use);

        [DllImport("advapi32.dll")]
        private static extern bool IsValidSid(IntPtr pSid);

        [DllImport("advapi32.dll", PreserveSig = true)]
        private static extern uint LsaClose(
            IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        [DllImport("advapi32.dll", SetLastError = false)]
        private static extern uint LsaNtStatusToWinError(
            uint status);

        [DllImport("kernel32")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32")]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32")]
        private static extern bool OpenProcessToken(IntPtr ProcessHandle, Int32 DesiredAccess, ref IntPtr TokenHandle);

        /// <summary>
        /// Used in the same two-pass way: a call with no buffer only reports the required byte
        /// count in reqLength.
        /// </summary>
        [DllImport("advapi32")]
        private static extern bool GetTokenInformation(IntPtr hToken, UInt32 tokenInfoClass, IntPtr TokenInformation, Int32 tokeInfoLength, ref Int32 reqLength);

        [DllImport("advapi32")]
        private static extern bool IsWellKnownSid(IntPtr pSid, Int32 sidType);

        /// <summary>
        /// Managed copy of one entry in the token's group array. Its sequential layout marshals to
        /// 16 bytes in a 64-bit process (8-byte pointer, 4-byte int, 4 bytes padding) and to 8
        /// bytes in a 32-bit one.
        /// </summary>
        public struct _SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public Int32 Attributes;
        }

        /// <summary>
        /// Access flags for LsaOpenPolicy. AddPrivilege ORs every member together, giving 0x1FFF,
        /// which fits in the Int32 the call takes.
        /// </summary>
        private enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            POLICY_TRUST_ADMIN = 0x00000008L,
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            POLICY_CREATE_SECRET = 0x00000020L,
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            POLICY_SERVER_ADMIN = 0x00000400L,
            POLICY_LOOKUP_NAMES = 0x00000800L,
            POLICY_NOTIFICATION = 0x00001000L
        };

        /// <summary>
        /// AddPrivilege passes this structure with every field zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public LSA_UNICODE_STRING ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// Counted UTF-16 string: Length and MaximumLength are byte counts, and Buffer points to
        /// memory the caller allocates and frees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr Buffer;
        }

        /// <summary>
        /// Adds a Windows privilege right for the given user
        /// </summary>
        /// <param name="domainAccountName">The name of the domain account (the user)</param>
        /// <param name="privilegeName">Name of the privilege such as SeServiceLogonRight</param>
        /// <param name="errorMessage">On an error, a description of the error that occurred</param>
        /// <param name="win32ErrorCode">If there is an error, the Windows Win32 error code</param>
        /// <returns>True if the operation succeeds</returns>
        public static bool AddPrivilege(string domainAccountName, UserPrivilegeName privilegeName, out string errorMessage, out int win32ErrorCode)
        {
            errorMessage = string.Empty;
            win32ErrorCode = 0;

            // create the Security ID for the account name
            IntPtr sid = IntPtr.Zero;
            int sidLengthBytes = 0;
            StringBuilder referencedDomainName = new StringBuilder();

            int referencedDomainNameLength = 0;

            int unknownUse = 0;
            // First pass: sid is IntPtr.Zero and both sizes are zero, so the call only writes the
            // required SID and domain-name sizes into the ref arguments. Its return value is
            // ignored.
            LookupAccountName("", domainAccountName, sid, ref sidLengthBytes, referencedDomainName, ref referencedDomainNameLength, ref unknownUse);
            referencedDomainName = new StringBuilder(referencedDomainNameLength);
            // The SID buffer is unmanaged and is freed at the end of the method whatever the
            // outcome of the steps below.
            sid = Marshal.AllocHGlobal(sidLengthBytes);
            bool successFlag = LookupAccountName("", domainAccountName, sid, ref sidLengthBytes, referencedDomainName, ref referencedDomainNameLength, ref unknownUse);
            if (!successFlag)
            {
                // Only reached when the sized second lookup fails, for example for an unknown
                // account name, and the LSA policy is then never opened.
                win32ErrorCode = Marshal.GetLastWin32Error();
                errorMessage = new Win32Exception(win32ErrorCode).Message;
            }
            else
            {
                // open LSA policy
                LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
                LSA_OBJECT_ATTRIBUTES objectAttributes = new LSA_OBJECT_ATTRIBUTES();
                Int32 desiredAccess = (Int32)(LSA_AccessPolicy.POLICY_VIEW_LOCAL_INFORMATION |
                    LSA_AccessPolicy.POLICY_VIEW_AUDIT_INFORMATION | LSA_AccessPolicy.POLICY_GET_PRIVATE_INFORMATION |
                    LSA_AccessPolicy.POLICY_TRUST_ADMIN | LSA_AccessPolicy.POLICY_CREATE_ACCOUNT |
                    LSA_AccessPolicy.POLICY_CREATE_SECRET | LSA_AccessPolicy.POLICY_CREATE_PRIVILEGE |
                    LSA_AccessPolicy.POLICY_SET_DEFAULT_QUOTA_LIMITS | LSA_AccessPolicy.POLICY_SET_AUDIT_REQUIREMENTS |
                    LSA_AccessPolicy.POLICY_AUDIT_LOG_ADMIN | LSA_AccessPolicy.POLICY_SERVER_ADMIN |
                    LSA_AccessPolicy.POLICY_LOOKUP_NAMES | LSA_AccessPolicy.POLICY_NOTIFICATION);

                IntPtr policyHandle = IntPtr.Zero;

                objectAttributes.Length = 0;
                objectAttributes.RootDirectory = IntPtr.Zero;
                objectAttributes.Attributes = 0;
                objectAttributes.SecurityDescriptor = IntPtr.Zero;
                objectAttributes.SecurityQualityOfService = IntPtr.Zero;

                uint policyStatus = LsaOpenPolicy(ref systemName, ref objectAttributes, desiredAccess, out policyHandle);
                // Converting the NTSTATUS lets one zero test and Win32Exception produce the
                // message. If opening fails, win32ErrorCode keeps this code and the method returns
                // false.
                win32ErrorCode = (int)LsaNtStatusToWinError(policyStatus);
                if (win32ErrorCode != 0)
                {
                    errorMessage = new Win32Exception(win32ErrorCode).Message;
                }
                else
                {

                    // perform the rights
                    LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
                    userRights[0] = new LSA_UNICODE_STRING();
                    // If privilegeName.ToString() gives SeServiceLogonRight (19 characters),
                    // Length is 38 bytes without the terminator and MaximumLength is 40 bytes with
                    // it.
                    userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName.ToString());
                    userRights[0].Length = (UInt16)(privilegeName.ToString().Length * 2);
                    userRights[0].MaximumLength = (UInt16)((privilegeName.ToString().Length + 1) * 2);

                    uint userRightsStatus = LsaAddAccountRights(
                        policyHandle,
                        sid,
                        userRights,
                        1
                        );

                    // The string buffer is released as soon as the call returns, before its status
                    // is examined.
                    Marshal.FreeHGlobal(userRights[0].Buffer);

                    // This overwrites the zero left by the open step, so the method's result
                    // reflects the add call.
                    win32ErrorCode = (int)LsaNtStatusToWinError(userRightsStatus);
                    if (win32ErrorCode != 0)
                    {
                        errorMessage = new Win32Exception(win32ErrorCode).Message;
                    }

                    // Closed only on this branch, because a policy handle exists only when
                    // LsaOpenPolicy succeeded.
                    LsaClose(policyHandle);
                }
            }

            // The SID buffer came from AllocHGlobal, so it is freed the same way on either branch.
            Marshal.FreeHGlobal(sid);

            // True only when the last recorded code is zero; errorMessage stays empty in that
            // case.
            return win32ErrorCode == 0;
        }

        /// <summary>
        /// Adds the specified user to the administrators group
        /// </summary>
        /// <param name="domainName">Domain name</param>
        /// <param name="userName">User name</param>
        public static void AddUserToAdministratorsGroup(string domainName, string userName)
        {
            try
            {
                using (DirectoryEntry localMachineGroup = new DirectoryEntry("WinNT://" + Environment.MachineName + "/Administrators,group"))
                {
                    localMachineGroup.Invoke("Add", new object[] { @"WinNT://" + domainName + "/" + userName + ",user" });
                    localMachineGroup.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                // The COM failure is looked for as the inner exception and its HRESULT is read
                // there. Any other exception, or a COM error with a different code, is rethrown
                // with its original stack.
                COMException comException = ex.InnerException as COMException;
                if (comException == null || comException.ErrorCode != HrUserAlreadyAdmin)
                {
                    throw;
                }
                // else the user is already in the administrators group, so don't throw an error
            }

        }

        public static bool IsLoggedOnUserAdmin()
        {
            bool isAdmin = false;

            // pseudo handle of current process
            IntPtr currentProcess = GetCurrentProcess();
            IntPtr accessToken = IntPtr.Zero;

            // get process token
            OpenProcessToken(currentProcess, TOKEN_QUERY, ref accessToken);

            // obtain length of buffer to be passed to GetTokenInformation
            int dwInfoBufferSize = 0;
            // Sizing call: with a null buffer and zero length it only sets dwInfoBufferSize to the
            // bytes the group list needs.
            GetTokenInformation(accessToken, TOKEN_GROUPS, IntPtr.Zero, dwInfoBufferSize, ref dwInfoBufferSize);

            // allocate memory for the buffer
            var mem = Marshal.AllocHGlobal(dwInfoBufferSize);

            // call the method again to GetTokenInformation
            GetTokenInformation(accessToken, TOKEN_GROUPS, mem, dwInfoBufferSize, ref dwInfoBufferSize);

            // TOKEN_GROUPS starts with the group count, followed by the SID_AND_ATTRIBUTES array,
            // which is aligned to a pointer.
            var groupCount = Marshal.ReadInt32(mem);
            IntPtr pSID = new IntPtr(mem.ToInt64() + IntPtr.Size);

            // loop for all group SIDs
            for (int i = 0; i < groupCount; i++)
            {
                _SID_AND_ATTRIBUTES item = (_SID_AND_ATTRIBUTES)Marshal.PtrToStructure(pSID, typeof(_SID_AND_ATTRIBUTES));

                // determine whether SID is the administrator SID
                if (IsWellKnownSid(item.Sid, WinBuiltinAdministratorsSid))
                {
                    isAdmin = true;
                }

                // Steps by the marshaled entry size. In a 64-bit process with 3 groups, entries
                // are read at mem+8, mem+24 and mem+40.
                pSID = new IntPtr(pSID.ToInt64() + Marshal.SizeOf(typeof(_SID_AND_ATTRIBUTES)));

            }

            // free up memory
            Marshal.FreeHGlobal(mem);
            // The token handle from OpenProcessToken is closed here. The pseudo handle from
            // GetCurrentProcess needs no closing.
            CloseHandle(accessToken);

            return isAdmin;
        }
    }
}
