/*
 * Result codes for mailbox access checks; Success is declared first, so it is zero and also the
 * value of any unassigned field.
 */
namespace BrariVan.Utility.Common.Mapi
{
    public enum MapiAccessResultCode
    {
        Success,

        UserAccessError,
        UserAdminRightsError,
        GrantLogonAsServiceError,

        InvalidMailBox,
        InvalidMailServer,

        CreateProfileError,
        DeleteProfileError,
        CheckEmailError,
        EmailAccessError,
        ConnectionError,
        InstallationError,

        MapiStartupProcessError,
        UserPermissionsToolError,
        UserPermissionsToolCancelled,
    }
}
