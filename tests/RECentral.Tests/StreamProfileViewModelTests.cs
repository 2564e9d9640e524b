using System.Linq;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using Microsoft.Win32;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using Xunit;

namespace RECentral.Tests
{
    public class StreamProfileViewModelTests
    {
        private const string DEVICE = "StreamProfileTestDevice";

        // After an import the list takes in the profiles it lacks, once each (names compared
        // without case; Mono lists registry subkeys in lower case).
        [Fact]
        public void ProfileListTakesInNewRegistryProfilesOnce()
        {
            try
            {
                CRegistryProfile reg = CRegistryManager.Signton.RegProfileInfo;
                reg.SaveProfileInfo(DEVICE, new CREG_USER_PROFILE { strProfileName = "air-a" }, CRegistryProfile.CATEGORY.STREAM);
                StreamProfileViewModel vm = new StreamProfileViewModel(DEVICE, false);
                vm.UpdateStreamProfileList(DEVICE);
                Assert.Equal(new[] { "air-a" }, vm.obcProfile.Select(item => item.Content.ToString()));

                reg.SaveProfileInfo(DEVICE, new CREG_USER_PROFILE { strProfileName = "air-b" }, CRegistryProfile.CATEGORY.STREAM);
                vm.UpdateStreamProfileList(DEVICE);
                vm.UpdateStreamProfileList(DEVICE);
                Assert.Equal(new[] { "air-a", "air-b" }, vm.obcProfile.Select(item => item.Content.ToString()).OrderBy(s => s));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\DorteRo\RECentralV2\Device\" + DEVICE, false);
            }
        }

        // A preset quality level gives the control layer's preset even while no profile is selected.
        [Fact]
        public void PresetQualityNeedsNoSelectedProfile()
        {
            StreamProfileViewModel vm = new StreamProfileViewModel("Capture Device", false);
            vm.eStreamQuality = STREAM_QUALITY_REQ_LEVEL.HIGH;
            vm.strUserAccount = "caster";
            CREG_USER_PROFILE profile = vm.GetCurProfile(false);
            Assert.Equal(60, profile.nFPS);
            Assert.Equal("caster", profile.strUserID);
        }
    }
}
