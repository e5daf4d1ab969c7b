/*
 * Tests F1 in Razor pages: each test gets a fresh temporary folder with the same page saved as
 * Index.razor and as Form1.cs, opens one of them at a line and column, presses F1 and reads the
 * opened URL from PackageHost.Output.
 */
using System;
using System.IO;
using DevEnv;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class BlazorTests : IDisposable {
        const string Docs = "https://docs.devexpress.example/Blazor/";
        const string Page = "@page \"/\"\n<div class=\"grid\">\n<DxGrid Data=\"@forecasts\"\n        ShowFilterRow=\"true\">\n</DxGrid>\n</div>\n<DxChart_Line Data=\"@forecasts\" />\n";
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public BlazorTests() {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Index.razor"), Page);
            // Form1.cs holds Razor text too, so only its extension sends it down the C# path in
            // the last test.
            File.WriteAllText(Path.Combine(folder, "Form1.cs"), Page);
        }
        public void Dispose() {
            Directory.Delete(folder, true);
        }
        VisualStudio Open(string fileName, int line, int column) {
            VisualStudio visualStudio = PackageHost.Start();
            visualStudio.OpenDocument(Path.Combine(folder, fileName), line, column);
            return visualStudio;
        }

        [Fact]
        public void F1OnComponentTagOpensItsHelp() {
            Assert.True(Open("Index.razor", 3, 3).PressF1());
            Assert.Equal(Docs + "DevExpress.Blazor.DxGrid" + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        [Theory]
        [InlineData(3, 10, "DevExpress.Blazor.DxGrid.Data")]
        [InlineData(4, 12, "DevExpress.Blazor.DxGrid.ShowFilterRow")]
        [InlineData(7, 16, "DevExpress.Blazor.DxChart_Line.Data")]
        [InlineData(3, 16, null)]
        [InlineData(2, 3, null)]
        public void F1InComponentTagFindsAttributeNamesOnly(int line, int column, string path) {
            Assert.True(Open("Index.razor", line, column).PressF1());
            Assert.Equal(path == null ? null : Docs + path + PackageHost.Utm, PackageHost.OpenedUrl());
        }

        [Fact]
        public void DevExpressKeywordOrCSharpDocumentTakesTheOrdinaryPath() {
            Assert.True(Open("Index.razor", 3, 3).PressF1("DevExpress.XtraGrid.GridControl"));
            Assert.Equal("https://docs.devexpress.example/WindowsForms/DevExpress.XtraGrid.GridControl" + PackageHost.Utm, PackageHost.OpenedUrl());
            Assert.False(Open("Form1.cs", 3, 3).PressF1());
            Assert.Null(PackageHost.OpenedUrl());
        }
    }
}
