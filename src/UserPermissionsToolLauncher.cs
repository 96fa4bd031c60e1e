/*
 * Runs an external permissions tool found next to the running executable, passing switches built
 * from a request. It waits for the tool to exit and turns its exit code into a result. Any stale
 * error file in the temp directory is deleted before the tool starts. The file is read only after
 * a non-success exit, and WriteErrorToErrorFile writes that same path.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace BrariVan.Utility.Common
{
    public static class UserPermissionsToolLauncher
    {
        #region Membership
        /// <summary>
        /// The tool must be in the same directory as the running application.
        /// </summary>
        private static readonly String UserPermissionsToolName     = "TIUserPermissionsTool.exe";
        private static readonly String UserPermissionsToolErrorFileName = "TIUserPermissionsTool.err";
        public static readonly String RightToGrantParam   = "/RightToGrant";
        public static readonly String DomainUserParam = "/DomainUser";
        public static readonly String MakeAdminParam = "/MakeAdmin";

        private const string CouldNotReadErrorFile = "Could not read TI User Permissions Tool error file: {0}";
        private const string UnknownExitCodeReturned = "{0} returned an unknown exit code: {1}";
        /// <summary>
        /// The current culture name is appended to this prefix to look up a localised message;
        /// UnknownExitCodeReturned is the fallback format.
        /// </summary>
        private const string UnknownExitCodeReturnedKeyName = "UserPermissionsTool.Error4.Text.";
        /// <summary>
        /// Compared with Win32Exception.NativeErrorCode to recognise a cancelled elevation prompt.
        /// </summary>
        private const int ErrorCancelled = 1223;
        #endregion

        #region Properties
        /// <summary>
        /// A fixed file name in the user's temp directory, so the reader and the writer meet at the
        /// same path.
        /// </summary>
        private static String ErrorFilePath
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), UserPermissionsToolErrorFileName);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A missing tool returns InstallationError before any process starts. A start that throws
        /// returns UACPromptCancelledError or StartProcessError with the exception message.
        /// Otherwise the exit code becomes the result, and for non-success codes the error-file
        /// text is attached.
        /// </summary>
        public static UserPermissionsToolResult Execute(UserPermissionsToolRequest UserPermissionsToolRequest)
        {
            UserPermissionsToolResult result = new UserPermissionsToolResult(UserPermissionsToolResultCode.Success);

            String installPath = Directory.GetParent(Application.ExecutablePath).FullName;
            String userPermissionsToolPath = Path.Combine(installPath, UserPermissionsToolName);
            String commandParams = BuildCommandParameters(UserPermissionsToolRequest);

            if (!File.Exists(userPermissionsToolPath))
            {
                result.ResultCode = UserPermissionsToolResultCode.InstallationError;
                return result;
            }

            if (File.Exists(ErrorFilePath))
            {
                // make sure stale message doesn't exist
                File.Delete(ErrorFilePath);
            }

            Boolean processStarted = false;

            using (Process userPermissionsToolProcess = new Process())
            {
                userPermissionsToolProcess.StartInfo.FileName = userPermissionsToolPath;
                userPermissionsToolProcess.StartInfo.WorkingDirectory = installPath;
                userPermissionsToolProcess.StartInfo.Arguments = commandParams;
                // Starting through the shell lets Windows show an elevation prompt for the tool; a
                // cancelled prompt arrives as the Win32Exception handled below.
                userPermissionsToolProcess.StartInfo.UseShellExecute = true;
                userPermissionsToolProcess.StartInfo.CreateNoWindow = true; 
                
                try
                {
                    processStarted = userPermissionsToolProcess.Start();
                    // There is no timeout, so the caller blocks until the tool exits.
                    userPermissionsToolProcess.WaitForExit();
                }
                catch (Exception exc)
                {
                    // Attempt to run the process without details to pop the UAC dialog 
                    // results in the process failing to start and exitcode being 0x80004004 (Access Denied)
                    // which maps to the win32 exception erorr code 0x800704C7
                    // Looking at the native Elevation of Rights code we see that the exit code when the process is cancelled via UAC 
                    // will be 0x800704C7 (ERROR_CANCELLED)  No other process will ever return this exit code, hence, we can check for it
                    // here in order to determine if the user has clicked the 'No' button on the UAC dialog box. If so, we short circuit
                    // the process, since further robust error handling is not needed. Any other
                    // failure to start is reported as such.
                    Win32Exception win32Exception = exc as Win32Exception;
                    // A native error code of 1223 means the prompt was cancelled; any other
                    // exception, or a non-Win32 exception, becomes StartProcessError.
                    result.ResultCode = (win32Exception != null && win32Exception.NativeErrorCode == ErrorCancelled) ? UserPermissionsToolResultCode.UACPromptCancelledError : UserPermissionsToolResultCode.StartProcessError;
                    result.ErrorMessage = exc.Message;
                    return result;
                }

                if (!processStarted)
                {
                    result.ResultCode = UserPermissionsToolResultCode.StartProcessError;
                }
                else
                {
                    try
                    {
                        // An exit code with no matching enum member is sent to the catch below by
                        // the throw, so it shares that handling.
                        if (!Enum.IsDefined(typeof(UserPermissionsToolResultCode), userPermissionsToolProcess.ExitCode))
                        {
                            throw new InvalidCastException();
                        }
                        result.ResultCode = (UserPermissionsToolResultCode)userPermissionsToolProcess.ExitCode;

                        if (result.ResultCode != UserPermissionsToolResultCode.Success)
                        {
                            // The error file is read only for non-success codes, which is why the
                            // stale copy is deleted before the start.
                            result.ErrorMessage = ReadErrorFromErrorFile();
                        }
                    }
                    catch
                    {
                        // cast to enum failed, so attempt to read message from resources
                        result.ResultCode = UserPermissionsToolResultCode.InvalidExitCodeError;
                        // The resource key ends with the culture name; the resulting format takes
                        // the tool name as {0} and the exit code as {1}.
                        string unknownExitCodeMessage = SystemUtility.GetErrorResourceString(UnknownExitCodeReturnedKeyName + System.Threading.Thread.CurrentThread.CurrentCulture.Name, UnknownExitCodeReturned);
                        unknownExitCodeMessage = String.Format(unknownExitCodeMessage, UserPermissionsToolName, userPermissionsToolProcess.ExitCode.ToString());
                        result.ErrorMessage = unknownExitCodeMessage;
                    }
                }
            }

            return result;
        }
        
        private static String BuildCommandParameters(UserPermissionsToolRequest UserRightsRequest)
        {
            String commandParameters = string.Empty;

            if (ValueUtility.IsNotEmptyOrNullString(UserRightsRequest.DomainUserName))
            {
                commandParameters += " \"" + DomainUserParam + "=" + UserRightsRequest.DomainUserName.Replace("\"", string.Empty) + "\"";
            }

            if (UserRightsRequest.AddUserToAdminGroup)
            {
                commandParameters += " " + MakeAdminParam;
            }

            if (UserRightsRequest.RightToGrant != UserPrivilegeName.SeUnknown)
            {
                commandParameters += " " + RightToGrantParam + "=" + UserRightsRequest.RightToGrant.ToString();
            }

            return commandParameters;
        }

        /// <summary>
        /// Never throws. A missing or unreadable file yields a formatted "could not read" message,
        /// and the result is trimmed.
        /// </summary>
        private static string ReadErrorFromErrorFile()
        {
            string errorMessage = string.Empty;
            try
            {
                errorMessage = File.ReadAllText(ErrorFilePath);
            }
            catch (Exception exc)
            {
                errorMessage = String.Format(CouldNotReadErrorFile, exc.Message);
            }

            return errorMessage.Trim();
        }

        /// <summary>
        /// Write failures are ignored, so calling this cannot change the caller's outcome.
        /// </summary>
        public static void WriteErrorToErrorFile(string errorMessage)
        {
            try
            {
                File.WriteAllText(ErrorFilePath, errorMessage);
            }
            catch
            {
                // swallow exception - unlikely to fail, and don't want to screw up return code on exit if we fail
            }
        }
        #endregion
    }
    #region UserPermissionsToolResult Class

    /// <summary>
    /// Setters are internal, so only this assembly fills in results; ErrorMessage starts empty,
    /// never null.
    /// </summary>
    [Serializable()]
    public class UserPermissionsToolResult
    {
        #region Fields
        private UserPermissionsToolResultCode _resultCode;
        private string _errorMessage = string.Empty; 
        #endregion

        #region Properties
        public UserPermissionsToolResultCode ResultCode
        {
            get
            {
                return _resultCode;
            }
            internal set
            {
                _resultCode = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            internal set
            {
                _errorMessage = value;
            }
        }
        #endregion

        #region Constructors
        internal UserPermissionsToolResult(UserPermissionsToolResultCode resultCode)
        {
            ResultCode = resultCode;
        }

        /// <summary>
        /// Leaves ResultCode at the enum's default value and ErrorMessage empty.
        /// </summary>
        protected UserPermissionsToolResult()
        {
        } 
        #endregion
    }
    #endregion

    #region UserPermissionsToolRequest Class
    /// <summary>
    /// Describes a single tool run: an optional domain user, whether to add that user to the
    /// administrators group, and a right to grant.
    /// </summary>
    public class UserPermissionsToolRequest
    {
        #region Fields
        private Boolean _addUserToAdminGroup = false;
        private String _domainName = String.Empty;
        private String _userName = String.Empty;
        private String _domainUserName = String.Empty;
        /// <summary>
        /// SeUnknown means no right is requested, so BuildCommandParameters omits the /RightToGrant
        /// switch.
        /// </summary>
        private UserPrivilegeName _rightToGrant = UserPrivilegeName.SeUnknown;
        #endregion

        #region Properties
        public Boolean AddUserToAdminGroup
        {
            get
            {
                return _addUserToAdminGroup;
            }
            set
            {
                _addUserToAdminGroup = value;
            }
        }

        private String DomainName
        {
            get
            {
                return _domainName;
            }
            set
            {
                _domainName = value;
            }
        }

        private String UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
        public String DomainUserName
        {
            get
            {
                return _domainUserName;
            }
            set
            {
                _domainUserName = value;
                // Every assignment splits the new value again, so the private domain and user
                // parts always follow the latest DomainUserName.
                StringUtility.SplitDomainUserName(_domainUserName, out _domainName, out _userName);
            }
        }
        public UserPrivilegeName RightToGrant
        {
            get
            {
                return _rightToGrant;
            }
            set
            {
                _rightToGrant = value;
            }
        }
        #endregion
    }
    #endregion
}
