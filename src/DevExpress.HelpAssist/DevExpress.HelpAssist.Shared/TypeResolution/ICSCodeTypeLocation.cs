using System;
using System.Runtime.InteropServices;

namespace DevExpress.HelpAssist.TypeResolution {
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("72551468-315b-47c6-92e2-d20b3b92dc94")]
    interface ICSCodeTypeLocation {
        string ExternalLocation { get; }
        //... only add members used to avoid mismatch wiht real interface
    }

}
