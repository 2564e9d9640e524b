using System.Linq;
using Controllayer.REGISTRY.STRUCTURE;
using Microsoft.Win32;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using Xunit;

namespace RECentral.Tests
{
    /// <summary>
    /// Runs the view model against the real HKCU key of its own test device; each test deletes that
    /// whole device key in finally, so both start from the same two profiles.
    /// </summary>
    public class ProfileInfoViewModelTests
    {
        private const string DEVICE = "ProfileInfoTestDevice";

        // Lower-case profile names: Mono lists registry subkeys in lower case.
        private static ProfileInfoViewModel MakeViewModel(string _strCurProfile)
        {
            CRegistryProfile reg = CRegistryManager.Signton.RegProfileInfo;
            reg.SaveProfileInfo(DEVICE, new CREG_USER_PROFILE { strProfileName = "rec-a", nFPS = 30, nVideoBitrate = 6000, nAudioBitrate = 128 }, CRegistryProfile.CATEGORY.RECORD);
            reg.SaveProfileInfo(DEVICE, new CREG_USER_PROFILE { strProfileName = "rec-b", nFPS = 60, nVideoBitrate = 12000, nAudioBitrate = 192 }, CRegistryProfile.CATEGORY.RECORD);
            ProfileInfoViewModel vm = new ProfileInfoViewModel(DEVICE);
            vm.InitProfileEx(DEVICE, _strCurProfile);
            return vm;
        }

        private static void DeleteDeviceKey()
        {
            // Passing false makes a missing key no error, so cleanup also works when the test
            // failed before anything was written.
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\DorteRo\RECentralV2\Device\" + DEVICE, false);
        }

        [Fact]
        public void ListsAndChoosesTheDevicesRecordProfiles()
        {
            try
            {
                ProfileInfoViewModel vm = MakeViewModel("rec-b");

                Assert.Equal(new[] { "rec-a", "rec-b" }, vm.obcComboBoxProfile.Select(item => item.Content.ToString()).OrderBy(s => s));
                Assert.Equal("rec-b", vm.cbbxProfile.Content);
                CREG_USER_PROFILE cur = vm.GetCurProfile();
                Assert.Equal(60, cur.nFPS);
                Assert.Equal(12000, cur.nVideoBitrate);
                Assert.Equal(192, cur.nAudioBitrate);

                // Choosing another item is expected to store its name as the device's record
                // profile.
                vm.cbbxProfile = vm.obcComboBoxProfile.First(item => item.Content.ToString() == "rec-a");
                Assert.Equal(30, vm.GetCurProfile().nFPS);
                Assert.Equal("rec-a", CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(DEVICE).strRecordProfile);
            }
            finally
            {
                DeleteDeviceKey();
            }
        }

        [Fact]
        public void RemovingTheChosenProfileChoosesTheOneLeft()
        {
            try
            {
                ProfileInfoViewModel vm = MakeViewModel("rec-a");

                // With two profiles, removing the chosen one must leave the other chosen and only
                // that one stored.
                Assert.True(vm.RemoveProfileEx(vm.cbbxProfile));

                Assert.Equal("rec-b", vm.cbbxProfile.Content);
                Assert.Equal(new[] { "rec-b" }, CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(DEVICE, CRegistryProfile.CATEGORY.RECORD));
            }
            finally
            {
                DeleteDeviceKey();
            }
        }
    }
}
