/*
 * Checks that the Windows helpers report missing helper programs as InstallationError result codes
 * instead of exceptions. Also covers how a mail-profile name is picked when the preferred ones are
 * taken, and that security copies quietly skip null registry arguments and a missing source
 * folder.
 */
using System.IO;
using BrariVan.Utility.Common.Mapi;
using Xunit;

namespace BrariVan.Utility.Common.Tests
{
    public class WindowsTests
    {
        [Fact]
        public void LauncherWithoutTheToolBesideTheProgramReportsAnInstallationError()
        {
            // The launcher looks for its tool beside the running program, where the test output
            // has none.
            UserPermissionsToolResult result = UserPermissionsToolLauncher.Execute(new UserPermissionsToolRequest { DomainUserName = "CORP\\svc", RightToGrant = UserPrivilegeName.SeServiceLogonRight });

            Assert.Equal(UserPermissionsToolResultCode.InstallationError, result.ResultCode);
        }

        [Fact]
        public void MapiAccessManagerWithoutTheTesterReportsAnInstallationError()
        {
            // Pointing the common-files folder at the temp folder, which holds no tester, sends
            // every entry point down the installation-error path. VerifyUser returns the code
            // directly rather than a result object.
            MapiAccessManager.CommonFilesFolderPath = Path.GetTempPath();

            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.VerifyProfile("mail", "box", "CORP", "svc", "pw", null).ResultCode);
            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.VerifyProfileAndGrantAccess("mail", "box", "CORP", "svc", "pw", null).ResultCode);
            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.CreateProfile("mail", "box", "CORP", "svc", "pw", "p").ResultCode);
            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.CreateProfileAndGrantAccess("mail", "box", "CORP", "svc", "pw", "p").ResultCode);
            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.GetProfiles("CORP", "svc", "pw").ResultCode);
            Assert.Equal(MapiAccessResultCode.InstallationError, MapiAccessManager.VerifyUser("CORP", "svc", "pw"));
        }

        [Fact]
        public void BuildExchangeProfileNamePicksAnUnusedGeneratedName()
        {
            // A whitespace-only profile name counts as unset, so a name is generated.
            using (MapiAccess mapiAccess = new MapiAccess("mail", "box", "CORP", "svc", "pw", " ", Path.GetTempPath()))
            {
                Assert.Equal("BRARIVANMAILMONITOR", mapiAccess.BuildExchangeProfileName());
                mapiAccess.ProfileNames.Add("BRARIVANMAILMONITOR");
                mapiAccess.ProfileNames.Add("BRARIVANMAILMONITOR1");
                mapiAccess.ProfileNames.Add("brarivanmailmonitor2");
                // The lowercase entry does not block the uppercase name, so the taken-name check
                // is case-sensitive and suffix 2 is chosen.
                Assert.Equal("BRARIVANMAILMONITOR2", mapiAccess.BuildExchangeProfileName());

                mapiAccess.ProfileName = "Mine";
                // An explicitly set profile name is returned unchanged.
                Assert.Equal("Mine", mapiAccess.BuildExchangeProfileName());
                Assert.NotEqual(System.IntPtr.Zero, mapiAccess.Handle);
            }
        }

        [Fact]
        public void SecurityCopiesSkipMissingKeysAndFolders()
        {
            // Null arguments are a no-op rather than an error.
            RegistryUtility.CopyRegistrySecurity(null, null);
            DirectoryInfo missing = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "missing-" + System.Guid.NewGuid()));
            // A missing source folder is skipped, and the call does not create it.
            FileSystemUtility.CopyFolderSecurity(missing, new DirectoryInfo(Path.GetTempPath()));
            Assert.False(missing.Exists);
        }
    }
}
