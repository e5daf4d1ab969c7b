/*
 * Plain data holder pairing a property name and type name with a flag.
 */
namespace DevExpress.HelpAssist {
    public class BlazorContextInfo {
        public string PropName { get; set; }
        public string TypeName { get; set; }
        public bool IsTypeName { get; set; }
    }
}
