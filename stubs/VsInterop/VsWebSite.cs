// Stand-in for the Visual Studio SDK interop types of VsWebSite.Interop, which the package
// registry doesn't serve: only the members that the package calls.
namespace VsWebSite {
    public interface VSWebSite {
        AssemblyReferences References { get; }
    }
    public interface AssemblyReferences {
        int Count { get; }
        AssemblyReference Item(object index);
    }
    public interface AssemblyReference {
        string FullPath { get; }
        string StrongName { get; }
    }
}
