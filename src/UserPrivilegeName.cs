/*
 * Member names spell Windows user-right and privilege constants, so ToString() yields the exact
 * name string.
 */
namespace BrariVan.Utility.Common
{
    public enum UserPrivilegeName
    {
        /// <summary>
        /// Zero and the default, so an unset value never matches a real right.
        /// </summary>
        SeUnknown,
        /// <summary>
        /// The first four are logon rights, not privileges; values follow declaration order, so
        /// reordering shifts stored numbers.
        /// </summary>
        SeInteractiveLogonRight,
        SeNetworkLogonRight,
        SeBatchLogonRight,
        SeServiceLogonRight,
        SeCreateTokenPrivilege,
        SeAssignPrimaryTokenPrivilege,
        SeLockMemoryPrivilege,
        SeIncreaseQuotaPrivilege,
        SeUnsolicitedInputPrivilege,
        SeMachineAccountPrivilege,
        SeTcbPrivilege,
        SeSecurityPrivilege,
        SeTakeOwnershipPrivilege,
        SeLoadDriverPrivilege,
        SeSystemProfilePrivilege,
        SeSystemtimePrivilege,
        SeProfileSingleProcessPrivilege,
        SeIncreaseBasePriorityPrivilege,
        SeCreatePagefilePrivilege,
        SeCreatePermanentPrivilege,
        SeBackupPrivilege,
        SeRestorePrivilege,
        SeShutdownPrivilege,
        SeDebugPrivilege,
        SeAuditPrivilege,
        SeSystemEnvironmentPrivilege,
        SeChangeNotifyPrivilege,
        SeRemoteShutdownPrivilege
    }
}
