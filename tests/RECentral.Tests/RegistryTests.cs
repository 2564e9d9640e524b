using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using Microsoft.Win32;
using RECentral.REGISTRY;
using Xunit;

namespace RECentral.Tests
{
    [CollectionDefinition("Registry", DisableParallelization = true)]
    public class RegistryCollection
    {
    }

    /// <summary>
    /// The settings the program keeps under HKCU\SOFTWARE\DorteRo\RECentralV2, through its own
    /// registry classes. Each test works on names of its own and deletes what it wrote; the
    /// collection keeps them from running beside other tests that share the program's key.
    /// </summary>
    [Collection("Registry")]
    public class RegistryTests
    {
        private const string ROOT = @"SOFTWARE\DorteRo\RECentralV2";
        private CRegistryManager Reg { get { return CRegistryManager.Signton; } }

        [Fact]
        public void AppSettingOfAnotherTypeReadsAsTheDefault()
        {
            try
            {
                Reg.RegConfig.Write(REG_CONFIG.SAVE_FOLDER, @"D:\Videos");
                Assert.Equal(0, Reg.RegConfig.Read<int>(REG_CONFIG.SAVE_FOLDER));
            }
            finally
            {
                RegistryAdapter.Delete("SaveFolder");
            }
        }

        [Fact]
        public void WindowGeometryIsStoredWithADecimalPointUnderAnyCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Reg.RegConfig.Write(REG_CONFIG.WND_LEFT, 12.5);
                // The main window reads it back with the invariant culture.
                Assert.Equal("12.5", Reg.RegConfig.Read<string>(REG_CONFIG.WND_LEFT));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                RegistryAdapter.Delete("WndLeft");
            }
        }

        [Fact]
        public void DeviceSettingsAreSeededWithDefaultsAndSaved()
        {
            const string DEVICE = @"Test\Capture A";
            string strPath = ROOT + @"\Device\TestCapture A";
            try
            {
                CREG_DEVICE_INFO info = Reg.RegDeviceInfo.GetRegDeviceInfo(DEVICE);
                Assert.Equal("DorteRo", info.strDefaultVideoName);
                // The defaults are stored on the first read, under the name without backslashes.
                Assert.Equal("DorteRo", RegistryAdapter.Read<string>(Registry.CurrentUser, strPath, "RecDefVideoName"));
                Assert.Equal((int)info.eQuality, RegistryAdapter.Read<int?>(Registry.CurrentUser, strPath, "RecQuality"));

                Reg.RegDeviceInfo.SaveRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, AVT_DEVICE_QUALITY.DEVICE_QUALITY_LOW);
                Reg.RegDeviceInfo.SaveRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, true);
                Reg.RegDeviceInfo.SaveRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, "USB Mic");
                Reg.RegDeviceInfo.SaveRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC);
                Reg.RegDeviceInfo.SaveRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME, 70);

                info = Reg.RegDeviceInfo.GetRegDeviceInfo(DEVICE);
                Assert.Equal(AVT_DEVICE_QUALITY.DEVICE_QUALITY_LOW, info.eQuality);
                Assert.True(info.bMicEnable);
                Assert.Equal("USB Mic", info.strMicName);
                Assert.Equal(AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC, info.eAudioInput);
                Assert.Equal(70u, Reg.RegDeviceInfo.GetRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME));
                Assert.Null(Reg.RegDeviceInfo.GetRegDeviceInfo(DEVICE, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME));
            }
            finally
            {
                RegistryAdapter.DeleteTree(Registry.CurrentUser, strPath);
            }
        }

        [Fact]
        public void WebcamKeyingIsSavedPerWebcam()
        {
            const string WEBCAM = @"Test\Webcam";
            try
            {
                Reg.RegWebcamInfo.SaveRegDeviceInfo(WEBCAM, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE, 2);
                Reg.RegWebcamInfo.SaveRegDeviceInfo(WEBCAM, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV, 0x00FF00);

                Assert.Equal(2u, Reg.RegWebcamInfo.GetRegDeviceInfo<uint>(WEBCAM, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE));
                Assert.Equal(0x00FF00u, Reg.RegWebcamInfo.GetRegDeviceInfo<uint>(WEBCAM, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV));
                // Nothing stored: 0, except the SmartCam quality, which falls back to 1.
                Assert.Equal(0u, Reg.RegWebcamInfo.GetRegDeviceInfo<uint>("Test Other", REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE));
                Assert.Equal(1u, Reg.RegWebcamInfo.GetRegDeviceInfo<uint>(WEBCAM, REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY));
            }
            finally
            {
                RegistryAdapter.DeleteTree(@"Device\TestWebcam");
            }
        }

        [Fact]
        public void SceneTemplateRootIsKeptAndADeletedSceneLeavesNoKeys()
        {
            const int ST_INDEX = 91;
            CRegistrySceneTempate scene = Reg.RegSceneTemplate;
            try
            {
                scene.SaveSceneTemplateRootInfo(new CRegSceneTemplateRootInfo { ActiveSceneTemplate = "Interview", EnableSceneTemplate = false });
                scene.SaveSceneTemplateInfo(ST_INDEX, new CRegSceneTemplateInfo { STIndex = ST_INDEX, STName = "Interview" });
                scene.SaveSceneTemplateChildInfo(ST_INDEX, 0, new CRegSceneTemplateChildInfo { PIPType = PIP_TYPE.MEDIA_PHOTO, DisplayName = "logo.png" });

                Assert.True(scene.CheckSceneTemplateRootIsExist());
                CRegSceneTemplateRootInfo root = scene.GetSceneTemplateRootInfo();
                Assert.Equal("Interview", root.ActiveSceneTemplate);
                Assert.False(root.EnableSceneTemplate);

                scene.DeleteSceneTemplateInfo(ST_INDEX);
                Assert.DoesNotContain("91", scene.GetSceneTemplateList());
                Assert.Empty(scene.GetSceneTemplateChildList("91"));
            }
            finally
            {
                scene.DeleteSceneTemplateInfo(ST_INDEX);
                RegistryAdapter.Delete("Scene", "ActiveSceneTemplate");
                RegistryAdapter.Delete("Scene", "EnableSceneTemplate");
            }
        }

        [Fact]
        public void YoutubeStreamMetadataStartsWithDefaultsAndKeepsSavedValues()
        {
            const string DEVICE = "Test YouTube";
            CRegistryStreamYoutube youtube = Reg.RegStreamYoutube;
            try
            {
                CRegStreamYoutubeInfo info = youtube.GetU2beInfo(DEVICE, "Live");
                Assert.Equal("DorteRo", info.Title);
                Assert.Equal(20, info.Category);
                Assert.Equal(1, info.bIsEnableDvr);

                info.Title = "Match day";
                info.Tags = "sport";
                youtube.SaveU2beInfo(DEVICE, "Live", info);
                youtube.SaveU2beInfo(DEVICE, "Live", STREAMYOUTUBEATTRIBUTE.CATEGORY, (int)YOUTUBE_CATEGORY_ID.SPORTS);
                youtube.SaveU2beInfo(DEVICE, "Live", STREAMYOUTUBEATTRIBUTE.PRIVACY, YOUTUBE_PRIVACY_TYPE.PUBLIC);

                info = youtube.GetU2beInfo(DEVICE, "Live");
                Assert.Equal("Match day", info.Title);
                Assert.Equal("sport", info.Tags);
                Assert.Equal((int)YOUTUBE_CATEGORY_ID.SPORTS, info.Category);
                Assert.Equal((int)YOUTUBE_PRIVACY_TYPE.PUBLIC, info.Privacy);
                Assert.Null(youtube.GetU2beInfo("", "Live"));
                Assert.Null(youtube.GetU2beInfo(null, "Live"));
            }
            finally
            {
                RegistryAdapter.DeleteTree(@"Device\Test YouTube");
            }
        }

        [Fact]
        public void YoutubeLiveProfileSettingsAreReadOnceThenDropped()
        {
            try
            {
                Reg.RegStreamYoutube.GetU2beInfo("Test Once", "Youtube Live");
                Assert.Empty(RegistryAdapter.ListSubKey(@"Device\Test Once\Stream"));
            }
            finally
            {
                RegistryAdapter.DeleteTree(@"Device\Test Once");
            }
        }

        [Fact]
        public void UploadSignOutDropsTheLoginButKeepsTheSettings()
        {
            const string YOUTUBE = @"\UploadFileProfile\Youtube";
            CRegistryUploadFileProfile upload = Reg.RegUploadFileProfileInfo;
            try
            {
                upload.GetYoutubeProfile();
                RegistryAdapter.Write(YOUTUBE, "Title", "My clip");
                RegistryAdapter.Write(YOUTUBE, "AccessToken", "token");
                RegistryAdapter.Write(YOUTUBE, "ScreenName", "me");
                RegistryAdapter.Write(YOUTUBE, "RefreshToken", "refresh");

                Assert.True(upload.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE));
                Assert.Null(RegistryAdapter.Read<string>(YOUTUBE, "RefreshToken"));
                CREG_YOUTUBE_PROFILE profile = upload.GetYoutubeProfile();
                Assert.Equal("", profile.strAccessToken);
                Assert.Equal("", profile.strScreenName);
                Assert.Equal("My clip", profile.strTitle);

                // Signed out already (the read above seeded empty values): removing them succeeds
                // again; with the values gone it reports false.
                Assert.True(upload.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE));
                Assert.False(upload.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE));
                Assert.False(upload.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.TWITTER));
            }
            finally
            {
                RegistryAdapter.DeleteTree("UploadFileProfile");
            }
        }

        [Fact]
        public void SettingsPageReadsBackCultureAndHotkeys()
        {
            CRegistrySettingPage page = Reg.RegSettingPage;
            try
            {
                CREG_USER_HOTKEY hotkey = page.GetHotKeyInfo();
                Assert.Equal("Ctrl+A", hotkey.strRecordVideoHotkey);
                Assert.Equal("Ctrl+D", hotkey.strRealtimeEditHotkey);
                Assert.True(hotkey.bSnapshotHotkeyIsEnable);
                Assert.Equal("en-US", page.GetCultureInfo().strCulture);

                // Written the way the settings page writes them.
                Reg.RegConfig.Write(@"\Setting\HotKey", "RecordVideoHotkey", "Ctrl+Shift+R");
                Reg.RegConfig.Write(@"\Setting\HotKey", "RecordVideoHotkeyIsEnable", false);
                Reg.RegConfig.Write(@"\Setting\Culture", "UserCulture", "de-DE");
                Reg.RegConfig.Write(@"\Setting\Mic", "SaveasMP3", true);
                Reg.RegConfig.Write(@"\Setting", "UserCurtabindex", 3);

                hotkey = page.GetHotKeyInfo();
                Assert.Equal("Ctrl+Shift+R", hotkey.strRecordVideoHotkey);
                Assert.False(hotkey.bRecordVideoHotkeyIsEnable);
                Assert.Equal("Ctrl+B", hotkey.strRecordVoiceHotkey);
                Assert.Equal("Ctrl+A", page.GetDefaultHotKeyInfo().strRecordVideoHotkey);
                Assert.Equal("de-DE", page.GetCultureInfo().strCulture);
                Assert.True(page.GetSaveMp3Info());
                Assert.Equal(3, page.GetCurTab().nCurTab);

                page.SetCultureInfo(new CREG_USER_CULTURE());
                Assert.Equal("en-US", page.GetCultureInfo().strCulture);
            }
            finally
            {
                RegistryAdapter.DeleteTree("Setting");
            }
        }

        [Fact]
        public void StreamProfilesAreSavedListedAndRemoved()
        {
            const string DEVICE = "Test Streamer";
            CRegistryProfile profiles = Reg.RegProfileInfo;
            CRegistryProfile.CATEGORY STREAM = CRegistryProfile.CATEGORY.STREAM;
            try
            {
                profiles.SaveProfileInfo(DEVICE, new CREG_USER_PROFILE
                {
                    strProfileName = "Live 1", nFPS = 60, nVideoBitrate = 6000,
                    eResolution = AVT_PROFILE_RESOULTION.AVT_PROFILE_RESOLUTION_1280X720,
                    eStreamService = STREAM_SERVICE.YOUTUBE, strUserID = "user", strAccessToken = "token", strChannelName = "channel"
                }, STREAM);
                profiles.SaveProfileAttributeInfo(DEVICE, "Live 1", CRegistryProfile.PROFILEATTRIBUTE.ENCODER, 1u, STREAM);
                profiles.SetAsExportProfile(DEVICE, "Live 1", true, STREAM);

                // Mono lists subkey names in lower case.
                Assert.Contains("live 1", profiles.GetProfileNameList(DEVICE, STREAM).Select(s => s.ToLowerInvariant()));
                Assert.Empty(profiles.GetProfileNameList(DEVICE, CRegistryProfile.CATEGORY.RECORD));
                CREG_USER_PROFILE profile = profiles.GetProfileInfo(DEVICE, "Live 1", STREAM);
                Assert.Equal(60, profile.nFPS);
                Assert.Equal(AVT_PROFILE_RESOULTION.AVT_PROFILE_RESOLUTION_1280X720, profile.eResolution);
                Assert.Equal(STREAM_SERVICE.YOUTUBE, profile.eStreamService);
                Assert.Equal((AVER_ENCODE_TYPE)1, profile.eEncoder);
                Assert.Equal("channel", (string)profiles.GetProfileAttributeInfo(DEVICE, "Live 1", CRegistryProfile.PROFILEATTRIBUTE.CHANNEL_NAME, STREAM));
                Assert.Equal(1ul, Convert.ToUInt64(profiles.GetProfileAttributeInfo(DEVICE, "Live 1", CRegistryProfile.PROFILEATTRIBUTE.ENCODER, STREAM)));
                Assert.True(profiles.IsExportProfile(DEVICE, "Live 1", STREAM));
                Assert.Null(profiles.GetProfileInfo(DEVICE, "Live 1", CRegistryProfile.CATEGORY.RECORD));

                profiles.RemoveRegOauthKey(DEVICE, profile, STREAM);
                Assert.Equal("", profiles.GetProfileInfo(DEVICE, "Live 1", STREAM).strAccessToken);
                Assert.Equal("user", profiles.GetProfileInfo(DEVICE, "Live 1", STREAM).strUserID);

                Assert.True(profiles.RemoveProfileInfo(DEVICE, "Live 1", STREAM));
                Assert.Null(profiles.GetProfileInfo(DEVICE, "Live 1", STREAM));
                Assert.False(profiles.IsExportProfile(DEVICE, "Live 1", STREAM));
                Assert.False(profiles.RemoveProfileInfo(DEVICE, "Live 1", STREAM));
            }
            finally
            {
                RegistryAdapter.DeleteTree(@"Device\Test Streamer");
            }
        }
    }
}
