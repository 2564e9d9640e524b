using System.Windows;
using RECentral.CONFIG.LANGUAGE;
using VIEW.WINDOW;

namespace RECentral
{
    /// <summary>
    /// The program's start: the first language dictionary (CRecMain then applies the user's
    /// culture), then the main window, handed to CRecMain.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            CLangRes.Signleton.ChangeCulture(CLangRes.Signleton.SupportCultures[0]);

            CRecMainWindow window = new CRecMainWindow();
            CRecMain.Singleton.SetWindowManager(window);
            window.Show();
        }
    }
}
