using System;
using System.Collections.Generic;
using System.Windows;
using InfoTracker;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Progress of a live-edit export. CRecMain fills listExportProfile with the marked ranges and
    /// hands the same list to the export graph, which works through it; a timer shows the share of
    /// ranges done. When CRecMain posts LIVEEDIT_EXPORT_FINISH, live editing starts again and
    /// CRecMain tells the user the export is complete.
    /// </summary>
    public class LiveEditProgressBarViewModel : ViewModel
    {
        private const int EXPORT_TIMER_PERIOD = 500;

        private List<KeyValuePair<TimeSpan, TimeSpan>> m_listExportProfile = new List<KeyValuePair<TimeSpan, TimeSpan>>();
        private System.Threading.Timer m_tExportTimer;
        private object m_lockExportTimer = new object();

        public List<KeyValuePair<TimeSpan, TimeSpan>> listExportProfile
        {
            get { return m_listExportProfile; }
        }

        /// <summary>Number of ranges the export started with.</summary>
        public int nLiveEditProfileTotal { get; set; }

        private int m_nExportValue;
        public int nExportValue
        {
            get { return m_nExportValue; }
            set
            {
                m_nExportValue = value;
                OnPropertyChanged("nExportValue");
                OnPropertyChanged("strExportPercent");
            }
        }

        public string strExportPercent
        {
            get { return string.Format("{0}%", m_nExportValue); }
        }

        private bool m_bIsShowExportProgressBar;
        public bool bIsShowExportProgressBar
        {
            get { return m_bIsShowExportProgressBar; }
            set
            {
                m_bIsShowExportProgressBar = value;
                OnPropertyChanged("bIsShowExportProgressBar");
            }
        }

        public void StartLiveEditExportTimer()
        {
            CAVerDebug.Log("+");
            lock (m_lockExportTimer)
            {
                if (m_tExportTimer == null)
                {
                    CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnExportFinish);
                    m_tExportTimer = new System.Threading.Timer(OnExportTimer, null, EXPORT_TIMER_PERIOD, EXPORT_TIMER_PERIOD);
                }
            }
        }

        /// <summary>
        /// Cancels the export: live editing restarts with the export stopped at once. The bar is
        /// hidden first, so CRecMain does not report a completed export.
        /// </summary>
        public void StopExport()
        {
            CAVerDebug.Log("+");
            StopLiveEditExportTimer();
            bIsShowExportProgressBar = false;
            CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, true);
        }

        private bool StopLiveEditExportTimer()
        {
            lock (m_lockExportTimer)
            {
                if (m_tExportTimer == null)
                {
                    return false;
                }
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnExportFinish);
                m_tExportTimer.Dispose();
                m_tExportTimer = null;
                return true;
            }
        }

        /// <summary>The percentage counts the ranges the graph has taken off the list.</summary>
        private void OnExportTimer(object state)
        {
            int nTotal = nLiveEditProfileTotal;
            if (nTotal > 0)
            {
                nExportValue = Math.Max(0, nTotal - m_listExportProfile.Count) * 100 / nTotal;
            }
        }

        private void OnExportFinish(object sender, EventArgs e)
        {
            if (!StopLiveEditExportTimer())
            {
                return;
            }
            CAVerDebug.Log("Export finished");
            nExportValue = 100;
            // Runs after the completion message that posted this event has been handled.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING)));
        }
    }
}
