using System;
using System.IO;
using DevEnv;
using DevExpress.Diagnostics;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class F1Tests {
        const string Docs = "https://docs.devexpress.example/WindowsForms/";

        [Fact]
        public void F1OnDevExpressTypeOpensItsOnlineHelp() {
            VisualStudio visualStudio = PackageHost.Start();
            Assert.True(visualStudio.PressF1("DevExpress.XtraGrid.GridControl"));
            Assert.Equal(Docs + "DevExpress.XtraGrid.GridControl" + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        /// <summary>
        /// A method gains its parameter types, joined by hyphens in parentheses; #ctor becomes
        /// -ctor; an enum value stays as it is; and an inherited method keeps the derived type's
        /// name.
        /// </summary>
        [Theory]
        [InlineData("DevExpress.XtraGrid.GridSplitContainer.SetCellValue", "DevExpress.XtraGrid.GridSplitContainer.SetCellValue(System.Int32-System.String-System.Object)")]
        [InlineData("DevExpress.XtraGrid.GridControl.#ctor", "DevExpress.XtraGrid.GridControl.-ctor")]
        [InlineData("DevExpress.XtraGrid.GridMultiSelectMode.CellSelect", "DevExpress.XtraGrid.GridMultiSelectMode.CellSelect")]
        public void F1OnMembersOpensTheirPaths(string keyword, string path) {
            Assert.True(PackageHost.Start().PressF1(keyword));
            Assert.Equal(Docs + path + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        [Fact]
        public void F1OnOtherApiLeavesVisualStudiosHelp() {
            // False means F1 is left to Visual Studio's own help, so nothing is opened.
            Assert.False(PackageHost.Start().PressF1("System.Windows.Forms.Form"));
            Assert.Null(PackageHost.OpenedUrl());
        }

        [Theory]
        [InlineData("offline", false)]
        [InlineData("online", true)]
        public void VisualStudio2010ReadsTheHelpModeFromHelpClientConfig(string helpMode, bool handled) {
            // XDG_DATA_HOME points at a temporary folder holding
            // Microsoft\HelpLibrary\HelpClient.cfg; finally restores the old value and deletes the
            // folder, so later tests see the real environment.
            string dataHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string config = Path.Combine(dataHome, Path.Combine(@"Microsoft\HelpLibrary", "HelpClient.cfg"));
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            File.WriteAllText(config, "<configuration><appSettings><add key=\"helpmode\" value=\"" + helpMode + "\"/></appSettings></configuration>");
            string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try {
                Assert.Equal(handled, PackageHost.Start("10.0").PressF1("DevExpress.XtraGrid.GridControl"));
                Assert.Equal(handled, PackageHost.OpenedUrl() != null);
            } finally {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
                Directory.Delete(dataHome, true);
            }
        }

        [Fact]
        public void HelpCommandTakesItsKeywordOverTheContexts() {
            VisualStudio visualStudio = PackageHost.Start();
            visualStudio.Keywords = new[] { "DevExpress.XtraGrid.GridControl" };
            // Command 0x4010 with an argument uses that keyword instead of the context keywords;
            // with null it falls back to them.
            visualStudio.RunCommand(0x4010, "DevExpress.XtraGrid.GridMultiSelectMode");
            Assert.Equal(Docs + "DevExpress.XtraGrid.GridMultiSelectMode" + PackageHost.Utm, PackageHost.OpenedUrl());
            // A fresh Start gives a fresh Output, and OpenedUrl returns the first Browser line, so
            // reusing the old Output would report the first URL again.
            visualStudio = PackageHost.Start();
            visualStudio.Keywords = new[] { "DevExpress.XtraGrid.GridControl" };
            visualStudio.RunCommand(0x4010, null);
            Assert.Equal(Docs + "DevExpress.XtraGrid.GridControl" + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        [Fact]
        public void LogReachesTheActivityLog() {
            PackageHost.Start();
            // Messages are formatted first, so "Opened {0}" with "help" reads "Opened help", and
            // an exception is logged as an error by its message.
            Log.SendInfo("Opened {0}", "help");
            Log.SendException(new InvalidOperationException("Help failed"));
            string output = PackageHost.Output.ToString();
            Assert.Contains("ActivityLog ALE_INFORMATION DevExpressMenu: Opened help", output);
            Assert.Contains("ActivityLog ALE_ERROR DevExpressMenu: Help failed", output);
        }
    }
}
