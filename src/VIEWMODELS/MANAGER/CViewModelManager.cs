/*
 * Shares one set of view models through the single instance returned by Signleton. The static
 * readonly field builds that instance once, and the private constructor prevents any other. The
 * pick-up window model exists from the start and can be replaced; the others are created on the
 * first read of their property and then kept.
 */
using VIEWMODELS.VIEWMODEL;
namespace VIEWMODELS.MANAGER
{
    public sealed class CViewModelManager
    {
        private    VIEWMODELS.VIEWMODEL.PickUpWindowViewModel m_vmPickUpWindow = new VIEWMODELS.VIEWMODEL.PickUpWindowViewModel();
        private VIEWMODELS.VIEWMODEL.SettingPageViewModel m_vmSettingPage = null;
        private VIEWMODELS.VIEWMODEL.TopLayerViewModel m_vmTopLayer = null;
         private VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel m_vmProgressBarWindow = null;
	 /// <summary>
	 /// This field has the same type as m_vmProgressBarWindow but is a separate object, so the two
	 /// windows never share state.
	 /// </summary>
	 private VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel m_vmLiveEditExportWindow = null;
        private CViewModelManager() { }
        static readonly CViewModelManager m_vmMgr = new CViewModelManager();
        
        public static CViewModelManager Signleton
        {
            get { return m_vmMgr; }
        }

        ~CViewModelManager()
        {

        }

        internal VIEWMODELS.VIEWMODEL.SettingPageViewModel vmSettingPage
        {
            get
            {
                // The getter does a plain null check with no lock: the first read creates the
                // model and later reads return it. The other lazy getters follow the same pattern.
                if (m_vmSettingPage == null)
                {
                    m_vmSettingPage = new VIEWMODELS.VIEWMODEL.SettingPageViewModel();
                }
                return m_vmSettingPage;
            }
        }

        internal VIEWMODELS.VIEWMODEL.TopLayerViewModel vmTopLayer
        {
            get
            {
                if (m_vmTopLayer == null)
                {
                    m_vmTopLayer = new VIEWMODELS.VIEWMODEL.TopLayerViewModel();
                }
                return m_vmTopLayer;
            }
        }

        internal VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel vmProgressBarWindow
        {
            get
            {
                if (m_vmProgressBarWindow == null)
                {
                    m_vmProgressBarWindow = new VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel();
                }
                return m_vmProgressBarWindow;
            }
        }

	internal VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel vmLiveEditExportWindow
        {
            get
            {
                if (m_vmLiveEditExportWindow == null)
                {
                    m_vmLiveEditExportWindow = new VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel();
                }
                return m_vmLiveEditExportWindow;
            }
        }
        
        public VIEWMODELS.VIEWMODEL.PickUpWindowViewModel vmPickUpWindow
        {
	        get
	        {
		        return m_vmPickUpWindow;
	        }
	        set
	        {
		        // The setter returns early on an equal value and raises no change notification. It
		        // accepts null, after which the getter returns null because nothing recreates the
		        // model.
		        if (m_vmPickUpWindow == value)
		        {
			        return;
		        }

		        m_vmPickUpWindow = value;
	        }
        }


    }
}
