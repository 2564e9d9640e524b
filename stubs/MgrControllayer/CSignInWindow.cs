// Stand-in for the sign-in web page that the vendor's sharing SDK (MgrControllayer) opens for
// the OAuth flow: a small dialog asking for the site's account and password. Its texts come from
// the program's language dictionary (LAB_OAUTH_SIGNIN_TITLE, LAB_OAUTH_ACCOUNT,
// LAB_OAUTH_PASSWORD, LAB_OK, LAB_CANCEL).
using System;
using System.Windows;
using System.Windows.Controls;

namespace MgrControllayer
{
    internal static class CSignInWindow
    {
        private static string Text(string strKey)
        {
            return Application.Current.TryFindResource(strKey) as string ?? strKey;
        }

        /// <summary>True when the user confirmed a non-empty account and password.</summary>
        public static bool Ask(string strSite, out string strAccount, out string strPassword)
        {
            string strAcc = "", strPwd = "";
            bool bOk = false;
            if (Application.Current == null)
            {
                strAccount = strPassword = "";
                return false;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                TextBox tbAccount = new TextBox { Margin = new Thickness(0, 2, 0, 8) };
                PasswordBox pbPassword = new PasswordBox { Margin = new Thickness(0, 2, 0, 8) };
                Button btnOk = new Button { Content = Text("LAB_OK"), IsDefault = true, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
                Button btnCancel = new Button { Content = Text("LAB_CANCEL"), IsCancel = true, MinWidth = 80 };
                StackPanel spButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
                spButtons.Children.Add(btnOk);
                spButtons.Children.Add(btnCancel);
                StackPanel spRoot = new StackPanel { Margin = new Thickness(12) };
                spRoot.Children.Add(new TextBlock { Text = Text("LAB_OAUTH_ACCOUNT") });
                spRoot.Children.Add(tbAccount);
                spRoot.Children.Add(new TextBlock { Text = Text("LAB_OAUTH_PASSWORD") });
                spRoot.Children.Add(pbPassword);
                spRoot.Children.Add(spButtons);
                Window window = new Window
                {
                    Title = String.Format(Text("LAB_OAUTH_SIGNIN_TITLE"), strSite),
                    Content = spRoot,
                    Width = 320,
                    SizeToContent = SizeToContent.Height,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                };
                if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
                {
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                btnOk.Click += (s, e) => { window.DialogResult = true; };
                tbAccount.Focus();
                bOk = window.ShowDialog() == true;
                strAcc = tbAccount.Text.Trim();
                strPwd = pbPassword.Password;
            }));
            strAccount = strAcc;
            strPassword = strPwd;
            return bOk && strAcc.Length > 0 && strPwd.Length > 0;
        }
    }
}
