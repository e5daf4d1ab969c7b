/*
 * Internal enum of product technologies; None comes first, so it is the zero value of any unset
 * field.
 */
namespace DevExpress.HelpAssist{
    enum TechnologyType
    {
        None,
        WPF,
        WindowsForms,
        AspNet,
        XtraReports,
        eXpressAppFramework,
        CoreLibraries,
        CodedUIExtension,
        Dashboard,
        DocumentServer,
        Logify,
        WorkingWithSpreadsheetSDK,
        Win10Apps,
        Xamarin,
        AspNetBootstrap,
        Blazor
    }
}
