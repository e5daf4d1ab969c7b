/*
 * Tests HelpUrlBuilder alone: GetUrl wraps one keyword in a help context and gives the builder a
 * fake resolution service, and each test checks where the technology folder comes from: the
 * resolved assembly file, the keyword, or an explicit suffix.
 */
using System.Linq;
using DevExpress.HelpAssist;
using DevExpress.HelpAssist.TypeResolution;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class HelpUrlBuilderTests {
        const string Utm = PackageHost.Utm;

        /// <summary>
        /// Returns whatever Info holds and keeps the last name asked, so a null Asked shows the
        /// service was never called.
        /// </summary>
        class Resolution : IHelpTypeResolutionService {
            public ElementTypeInfo Info;
            public string Asked;
            public ElementTypeInfo ResolveElementTypeByFullName(string fullName) {
                Asked = fullName;
                return Info;
            }
        }

        static string GetUrl(string keyword, ElementTypeInfo info, Resolution resolution = null) {
            resolution = resolution ?? new Resolution();
            resolution.Info = info;
            HelpContext context = new HelpContext();
            HelpContextAttribute attribute = new HelpContextAttribute { Name = "keyword" };
            // System.Object comes first, so the expected URLs also show the builder taking the
            // DevExpress keyword over it.
            attribute.AddValues(new[] { "System.Object", keyword });
            context.AddAttribute(attribute);
            return new HelpUrlBuilder(resolution).GetHelpUrl(context);
        }

        [Fact]
        public void TypeTakesItsTechnologyFromTheAssemblyFile() {
            // The file name DevExpress.XtraGrid.v19.1.dll picks WindowsForms, which the
            // DevExpress.Utils keyword alone doesn't name.
            Assert.Equal("https://docs.devexpress.example/WindowsForms/DevExpress.Utils.Grid" + Utm,
                GetUrl("DevExpress.Utils.Grid", ElementTypeInfo.Create(ElementType.Type, "/refs/DevExpress.XtraGrid.v19.1.dll")));
        }

        [Fact]
        public void UnresolvedElementsNeedTheKeywordsTechnology() {
            Assert.Equal("https://docs.devexpress.example/WPF/DevExpress.Xpf.Grid.GridControl" + Utm,
                GetUrl("DevExpress.Xpf.Grid.GridControl", ElementTypeInfo.Create(ElementType.Unknown)));
            // With an Unknown element the keyword must carry the technology: DevExpress.Xpf gives
            // WPF, while DevExpress.Utils gives none and so no URL.
            Assert.Null(GetUrl("DevExpress.Utils.Grid", ElementTypeInfo.Create(ElementType.Unknown)));
        }

        [Fact]
        public void ExplicitTechnologyAndElementTypeSkipResolution() {
            Resolution resolution = new Resolution();
            // The parts after the semicolons give the technology and element type, so Info can be
            // null and the service is never asked.
            Assert.Equal("https://docs.devexpress.example/Dashboard/DevExpress.Utils.Grid" + Utm,
                GetUrl("DevExpress.Utils.Grid;#Dashboard;Type", null, resolution));
            Assert.Null(resolution.Asked);
        }

        [Fact]
        public void TypeNamesGiveMetadataNames() {
            TypeName name;
            // Generic arguments become a backtick and their count, 2 for TItem, TKey; underscores
            // parse, an array argument doesn't, and TryParseNames splits on spaces.
            Assert.True(TypeName.TryParse("DevExpress.Blazor.DxGrid<TItem, TKey>", out name));
            Assert.Equal("DevExpress.Blazor.DxGrid`2", name.GetMetaDataName());
            Assert.True(TypeName.TryParse("DevExpress.Blazor.DxChart_Line<My_Item>", out name));
            Assert.Equal("DevExpress.Blazor.DxChart_Line`1", name.GetMetaDataName());
            Assert.False(TypeName.TryParse("DevExpress.Blazor.DxGrid<int[]>", out name));
            System.Collections.Generic.IEnumerable<TypeName> names;
            Assert.True(TypeName.TryParseNames("System.Object DevExpress.Blazor.DxList<T>", out names));
            Assert.Equal("DevExpress.Blazor.DxList`1", names.Last().GetMetaDataName());
        }
    }
}
