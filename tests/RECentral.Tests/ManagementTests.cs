using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MgrControllayer;
using VIEWMODELS.VIEWMODEL;
using Xunit;

namespace RECentral.Tests
{
    /// <summary>
    /// The management page's game tags, through the view model's tag code and the media library
    /// the program joins it to. Each test works in a folder of its own under the temp folder.
    /// </summary>
    public class ManagementTests
    {
        [Fact]
        public void GameTagsOfNewFilesAreStoredAndListedByName()
        {
            string strDb = Path.Combine(Path.GetTempPath(), "RECentral.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDb);
            try
            {
                // Named as CRecMain names them: the folder and the name the capture layer was
                // given, without the extension it added.
                File.WriteAllText(Path.Combine(strDb, "2026081512000000.mp4"), "recording");
                File.WriteAllText(Path.Combine(strDb, "2026081512000100.jpg"), "snapshot");
                Assert.True(ManagementPageViewModel.SetGameTagbyFileName(Path.Combine(strDb, "2026081512000000"), "Zelda"));
                Assert.True(ManagementPageViewModel.SetGameTagbyFileName(Path.Combine(strDb, "2026081512000100"), "Mario"));

                object objFiles = null;
                Assert.True(CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_DATABASE_GET_FILE_LIST, ref objFiles, strDb));
                Dictionary<string, string> dicTag = ((List<DbFile>)objFiles).ToDictionary(f => f.FileName, f => ManagementPageViewModel.GetGameTagName(f));
                Assert.Equal("Zelda", dicTag["2026081512000000.mp4"]);
                Assert.Equal("Mario", dicTag["2026081512000100.jpg"]);

                // The multi-select copies the index onto a file of another folder, as the page does.
                string strOther = Path.Combine(strDb, "Other", "2026081512000200.mp4");
                Directory.CreateDirectory(Path.GetDirectoryName(strOther));
                File.WriteAllText(strOther, "recording");
                object objOther = null;
                Assert.True(CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_CUR_FILE, ref objOther, strOther));
                DbFile fileOther = (DbFile)objOther;
                fileOther.GameTagIndex = ((List<DbFile>)objFiles).First(f => f.FileName == "2026081512000000.mp4").GameTagIndex;
                Assert.True(CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.UPDATE_UI_RENAME, fileOther));
                Assert.True(CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_CUR_FILE, ref objOther, strOther));
                Assert.Equal("Zelda", ManagementPageViewModel.GetGameTagName((DbFile)objOther));
            }
            finally
            {
                Directory.Delete(strDb, true);
            }
        }
    }
}
