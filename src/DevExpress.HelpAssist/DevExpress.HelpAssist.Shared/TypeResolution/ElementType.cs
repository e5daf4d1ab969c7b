/*
 * Kinds of code element; Unknown is first, so it is the zero value.
 */
namespace DevExpress.HelpAssist.TypeResolution {
    public enum ElementType {
        Unknown,
        Type,
        Member,
        Enum,
        EnumElement,
        Ctor,
        Namespace
    }
}
