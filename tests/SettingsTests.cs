/*
 * Checks that settings saved by one main window are read back by the next one's load handler,
 * including the brushes cached from the restored colors. RereadConfiguration runs between the two
 * windows to drop the configuration Mono already read, as a restart would.
 */
using System;
using System.Drawing;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class SettingsTests : FormTest
    {
        [Fact]
        public void SavedSettingsComeBackWhenTheMainWindowLoads()
        {
            MainForm first = Program.LoadedMainForm();
            Settings saved = Program.Field<Settings>(first, "pSettings");
            saved.RecentModulesList.Clear();
            saved.RecentModulesList.Add("/tmp/one.dll");
            saved.RecentModulesList.Add("/tmp/two.dll");
            saved.MaxHistory = 7;
            saved.CallColor = Color.FromArgb(255, 1, 2, 3);
            saved.UseRVAs = false;
            saved.DisplayFontSize = 10.5f;
            saved.MainFormSizeWidth = 640;
            saved.MaxMemoryDump = 512;
            // Values of several kinds are set so that strings, integers, a color, a flag, a float
            // and an unsigned size all go through the save and load
            saved.SaveSettings();
            first.Dispose();
            Program.RereadConfiguration();

            MainForm second = Program.LoadedMainForm();
            Settings restored = Program.Field<Settings>(second, "pSettings");
            Assert.Equal(new object[] { "/tmp/one.dll", "/tmp/two.dll" }, restored.RecentModulesList.ToArray());
            Assert.Equal(7, restored.MaxHistory);
            // Colors are compared by ARGB value, because Color equality also weighs a color's name
            // and kind, not only its channels
            Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), restored.CallColor.ToArgb());
            Assert.False(restored.UseRVAs);
            Assert.Equal(10.5f, restored.DisplayFontSize);
            Assert.Equal(640, restored.MainFormSizeWidth);
            Assert.Equal(512u, restored.MaxMemoryDump);
            // The cached call brush must carry the restored color, not the default one
            Assert.Equal(restored.CallColor.ToArgb(), restored.CachedCallColorBrush.Color.ToArgb());
            Assert.NotNull(restored.CachedDefaultColorBrush);

            // Puts defaults and an empty recent list back before this window goes and the cached
            // configuration is dropped again
            restored.SetDefaults();
            restored.RecentModulesList.Clear();
            second.Dispose();
            Program.RereadConfiguration();
        }
    }
}
