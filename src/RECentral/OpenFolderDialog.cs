/*
 * Wraps the folder browser nested inside the design-time folder name editor, which this class
 * subclasses so it can reach that type. The title given at construction becomes the prompt text
 * for the parameterless ShowDialog. Path reads the directory the browser holds after a dialog
 * call, and Dispose releases the browser.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace RECentral
{
    public class OpenFolderDialog : FolderNameEditor, IDisposable
    {
        private System.Windows.Forms.Design.FolderNameEditor.FolderBrowser fDialog = new 
            System.Windows.Forms.Design.FolderNameEditor.FolderBrowser();

        private string m_strTitle = String.Empty;

        public OpenFolderDialog(string strTitle)
        {
            m_strTitle = strTitle;
        } // for OpenFolderDialog

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            return ShowDialog(m_strTitle);
        } // for ShowDialog

        /// <summary>
        /// Description is set on every call, so a later parameterless call puts the stored title
        /// back.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog(string description)
        {
            fDialog.Description = description;

            return fDialog.ShowDialog();
        } // for ShowDialog

        public string Path
        {
            get { return fDialog.DirectoryPath; }
        } // for Path

        public void Dispose()
        {
            fDialog.Dispose();
        } // for Dispose
    } // for OpenFolderDialog
}
