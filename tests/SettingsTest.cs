/*
 * Writes the last project identifier, one map's scroll position and a sorted project list through
 * ConfigHelper. It then checks the raw user.ini text under the application-data folder, and has
 * IniReader.exe, started under mono as a separate process, print the same values back. It also
 * checks the default position of an unknown map and reads the project list back.
 */
using System;
using System.Diagnostics;
using System.IO;
using Business.BusinessModel;
using Common;
using Xunit;

namespace Tests
{
    public class SettingsTest
    {
        [Fact]
        public void SettingsAreReadBackByAnotherProcess()
        {
            // Fresh GUIDs keep the asserted keys and values from matching anything an earlier run
            // left in user.ini.
            string spaceId = Guid.NewGuid().ToString(), mapId = Guid.NewGuid().ToString();
            ConfigHelper.UpdateLastDralaTorId(spaceId);
            ConfigHelper.UpdatePageScrollPos(mapId, 120, 45);

            string ini = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DralaTorAPP", "DralaTor", "user.ini"));
            Assert.Contains("lastSpaceModelId=" + spaceId, ini);
            Assert.Contains(mapId + "=120,45", ini);
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IniReader.exe") + "\" " + mapId) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process reader = Process.Start(start))
            {
                string output = reader.StandardOutput.ReadToEnd();
                reader.WaitForExit();
                // The comparison is exact, so the child's whole standard output must be this text
                // with no trailing newline.
                Assert.Equal(spaceId + ";{X=120,Y=45}", output);
            }
            // A map with no stored position starts at the top left.
            Assert.Equal(new System.Drawing.Point(0, 0), ConfigHelper.GetPageScrollPos(new MapModel { identifier = "no such map" }));
            // A list of many projects (over 500 characters) is read back whole.
            var ids = new System.Collections.Generic.List<string>();
            // Twenty GUIDs of 36 characters each come to 720 characters before separators, well
            // over the 500 the comment above names.
            for (int i = 0; i < 20; i++) ids.Add(Guid.NewGuid().ToString());
            ConfigHelper.UpdateSortedProjectIdList(ids);
            Assert.Equal(ids, ConfigHelper.GetSortedProjectIdList());
        }
    }
}
