/*
 * Outcome codes for the user-permissions tool; Success is zero, so an unassigned value reads as
 * success.
 */
namespace BrariVan.Utility.Common
{
    public enum UserPermissionsToolResultCode
    {
        Success,
        ParameterError,
        AddUserToAdminGroupError,
        GrantRightError,
        InstallationError,
        UACPromptCancelledError,
        StartProcessError,
        InvalidExitCodeError,
    }
}
