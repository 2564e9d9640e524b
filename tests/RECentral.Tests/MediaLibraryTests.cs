using System.Collections.Generic;
using System.IO;
using MgrControllayer;
using RECentral.REGISTRY;
using Xunit;

namespace RECentral.Tests
{
    /// <summary>
    /// The media library's databases, as the settings page and the management page list them.
    /// </summary>
    [Collection("Registry")]
    public class MediaLibraryTests
    {
        [Fact]
        public void TheDatabaseFolderChosenWithBrowseIsListed()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "Test Browse", "RECentral");
            try
            {
                // Browse on the settings page writes the chosen folder this way.
                CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strDir);

                object objDatabases = null;
                Assert.True(CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST, ref objDatabases));
                Assert.Contains(strDir, (List<string>)objDatabases);
            }
            finally
            {
                RegistryAdapter.Delete("MgmtDataBaseDir");
            }
        }
    }
}
