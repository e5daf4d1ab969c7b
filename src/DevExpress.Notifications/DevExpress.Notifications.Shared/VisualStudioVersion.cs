/*
 * Named Visual Studio releases, turned into version numbers by VSVersion.GetVSVersion.
 */
namespace DevExpress.Notifications.VSPackage {
    enum VisualStudioVersion {
        VS2002,
        VS2003,
        VS2005,
        VS2008,
        VS2010,
        VS2012,
        VS2013,
        VS2015,
        VS2017,
        VS2019,

    }
}
