/*
 * Tests F1 in a web-site project, which has no code model, so references come through VsWebSite
 * and keywords are resolved by reflection over DevExpress reference files.
 */
using System;
using System.IO;
using DevEnv;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class WebSiteTests {
        const string Docs = "https://docs.devexpress.example/WindowsForms/";

        static VisualStudio StartWebSite(string reference = "DevExpress.XtraGrid.v19.1.dll") {
            VisualStudio visualStudio = PackageHost.Start(reference: reference);
            visualStudio.WebSite = true;
            return visualStudio;
        }

        [Fact]
        public void F1OnMemberResolvesItsParametersByReflection() {
            // Reflection finds SetCellValue in the reference and adds its parameter types to the
            // path.
            Assert.True(StartWebSite().PressF1("DevExpress.XtraGrid.GridControl.SetCellValue"));
            Assert.Equal(Docs + "DevExpress.XtraGrid.GridControl.SetCellValue(System.Int32-System.String-System.Object)" + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        [Fact]
        public void F1OnTypeResolvesTheType() {
            Assert.True(StartWebSite().PressF1("DevExpress.XtraGrid.GridControl"));
            Assert.Equal(Docs + "DevExpress.XtraGrid.GridControl" + PackageHost.Utm, PackageHost.OpenedUrl());
            // The log line shows the element type came from resolution.
            Assert.Contains("Element type resolved: Type", PackageHost.Output.ToString());
        }

        [Fact]
        public void OnlyDevExpressReferencesAreSearched() {
            // The copy's name starts with a GUID, not DevExpress, so it isn't searched: F1 is
            // still handled, but the URL keeps the bare keyword and the log says the element type
            // can't be resolved.
            string reference = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".XtraGrid.v19.1.dll");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevExpress.XtraGrid.v19.1.dll"), reference);
            try {
                Assert.True(StartWebSite(reference).PressF1("DevExpress.XtraGrid.GridControl.SetCellValue"));
                Assert.Equal(Docs + "DevExpress.XtraGrid.GridControl.SetCellValue" + PackageHost.Utm, PackageHost.OpenedUrl());
                Assert.Contains("Can not resolve element type", PackageHost.Output.ToString());
            } finally {
                File.Delete(reference);
            }
        }
    }
}
