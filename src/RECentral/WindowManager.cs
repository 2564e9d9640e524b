using System.Windows;

namespace RECentral
{
    /// <summary>
    /// Holds the program's main window, handed over by CRecMain.SetWindowManager.
    /// </summary>
    public class WindowManager
    {
        private static WindowManager m_objInstance = new WindowManager();

        public static WindowManager Singleton
        {
            get { return m_objInstance; }
        }

        public Window MainWindow { get; set; }
    }
}
