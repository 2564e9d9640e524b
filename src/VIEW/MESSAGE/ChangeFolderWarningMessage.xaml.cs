/*
 * Shows a dialog that lets the user pick a folder from a list the caller fills through
 * ViewModel.Paths, or add one by browsing. OK stores the selection in the view model, raises
 * OnFileSelected with it and closes the dialog with a true result. The constructor flags can hide
 * the list or the buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// Asks for another folder (e.g. when the export folder lacks space): the known paths in a
    /// list, a browse button to add one; OK closes with true and reports the chosen folder.
    /// </summary>
    public partial class ChangeFolderWarningMessage : Window
    {
        /// <summary>
        /// Created with the window and set as its DataContext, so the bindings and the caller share
        /// this one instance.
        /// </summary>
        private ChangeFolderWarningMessageViewModel m_ViewModel = new ChangeFolderWarningMessageViewModel();

        /// <summary>
        /// Raised from OnOKClick before the dialog closes; the path is empty when nothing was
        /// selected.
        /// </summary>
        public event EventHandler<FileChangedEventArgs> OnFileSelected;

        /// <param name="_bShowPaths">false hides the path list</param>
        /// <param name="_bShowButtons">false hides the browse, OK and cancel buttons</param>
        public ChangeFolderWarningMessage(bool _bShowPaths, bool _bShowButtons)
        {
            InitializeComponent();
            DataContext = m_ViewModel;
            cbxPaths.Visibility = _bShowPaths ? Visibility.Visible : Visibility.Collapsed;
            spButtons.Visibility = _bShowButtons ? Visibility.Visible : Visibility.Collapsed;
        }

        public ChangeFolderWarningMessageViewModel ViewModel
        {
            get { return m_ViewModel; }
        }

        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            // TryFindResource gives null instead of throwing when the title resource is missing,
            // and the using block disposes the folder dialog.
            using (RECentral.OpenFolderDialog folder = new RECentral.OpenFolderDialog(TryFindResource("LAB_FOLDER_BROWSER_TITLE") as string))
            {
                if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The browsed path is added and selected even if the list already holds it, so
                    // the same folder can appear twice.
                    ComboBoxItemString item = new ComboBoxItemString(folder.Path);
                    m_ViewModel.Paths.Add(item);
                    // The selection is set by instance, since ComboBoxItemString keeps reference
                    // equality.
                    cbxPaths.SelectedItem = item;
                }
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            ComboBoxItemString item = cbxPaths.SelectedItem as ComboBoxItemString;
            // No selection gives an empty string, which is still reported and still closes the
            // dialog with true.
            m_ViewModel.strSelectedPath = (item != null) ? item.strContent : string.Empty;
            if (OnFileSelected != null)
            {
                OnFileSelected(this, new FileChangedEventArgs(m_ViewModel.strSelectedPath));
            }
            // Setting DialogResult closes the window, and WPF allows it only when the window was
            // opened with ShowDialog.
            DialogResult = true;
        }
    }

    public class ChangeFolderWarningMessageViewModel : ViewModel
    {
        private string m_strHeader = string.Empty;
        private ObservableCollection<ComboBoxItemString> m_obcPaths = new ObservableCollection<ComboBoxItemString>();

        public string strHeader
        {
            get { return m_strHeader; }
            set
            {
                m_strHeader = value;
                OnPropertyChanged("strHeader");
            }
        }

        public ObservableCollection<ComboBoxItemString> Paths
        {
            get { return m_obcPaths; }
        }

        /// <summary>
        /// A plain auto-property that raises no change notice; it is set only on OK, so read it
        /// after the dialog returns.
        /// </summary>
        public string strSelectedPath { get; set; }
    }

    /// <summary>
    /// A plain string entry of a combo box.
    /// </summary>
    public class ComboBoxItemString
    {
        public ComboBoxItemString(string _strContent)
        {
            strContent = _strContent;
        }

        public string strContent { get; private set; }

        /// <summary>
        /// The combo box shows this text for each entry.
        /// </summary>
        public override string ToString()
        {
            return strContent;
        }
    }

    public class FileChangedEventArgs : EventArgs
    {
        public FileChangedEventArgs(string _strPath)
        {
            strPath = _strPath;
        }

        public string strPath { get; private set; }
    }
}
