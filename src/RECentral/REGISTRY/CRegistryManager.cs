/*
 * Gives one shared entry point to the program's registry sections: some properties forward to
 * other section classes' static singletons, while the device, scene template, stream and webcam
 * sections are objects this manager creates and holds.
 */
namespace RECentral.REGISTRY
{
    public class CRegistryManager
    {
        /// <summary>
        /// Returns the instance built by the static field initializer, so every caller of this
        /// property shares its section objects.
        /// </summary>
        public static CRegistryManager Signton { get { return m_registryMgr; } }

        public CRegistryProfile RegProfileInfo { get { return CRegistryProfile.Signton; } }

        public CRegistryDevice RegDeviceInfo { get { return m_RegDevInfo; } }

        public CRegistryConfig RegConfig { get { return CRegistryConfig.Singleton; } }

        public CRegistrySettingPage RegSettingPage { get { return CRegistrySettingPage.Signton; } }

        public CRegistryUploadFileProfile RegUploadFileProfileInfo { get { return CRegistryUploadFileProfile.Signton; } }

        public RegistrySearchFile RegSearchFile { get { return RegistrySearchFile.Signton; } }

        public CRegistrySceneTempate RegSceneTemplate { get { return m_RegSceneTemplate; } }

        public CRegistryStreamYoutube RegStreamYoutube { get { return m_RegStreamYoutube; } }

        public CRegistryWebcam RegWebcamInfo { get { return m_RegWebcamInfo; } }
        /// <summary>
        /// Each construction, including any made outside the static field, gets fresh device, scene
        /// template, stream and webcam objects from the field initializers.
        /// </summary>
        public CRegistryManager()
        {

        }

        private CRegistryDevice m_RegDevInfo = new CRegistryDevice();
        private static CRegistryManager m_registryMgr = new CRegistryManager();
        private CRegistrySceneTempate m_RegSceneTemplate = new CRegistrySceneTempate();
        private CRegistryStreamYoutube m_RegStreamYoutube = new CRegistryStreamYoutube();
        private CRegistryWebcam m_RegWebcamInfo = new CRegistryWebcam();
    }
}
