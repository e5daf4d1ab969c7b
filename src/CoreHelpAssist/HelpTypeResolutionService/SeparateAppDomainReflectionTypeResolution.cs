/*
 * Runs one resolution in a temporary application domain that has this assembly loaded, creating
 * the ReflectionTypeResolution there and calling it through a proxy. The nested finally blocks
 * unhook its resolve events and then stop the domain, even when the lookup throws.
 */
using System.Reflection;

namespace DevExpress.HelpAssist.TypeResolution {
    class SeparateAppDomainReflectionTypeResolution {
        private AppDomainHelper appDomain;
        public ElementTypeInfo ResolveElementTypeByFullName(ITypeResolution context, string fullName) {
            try {
                // A new domain is created for every call, and the field is overwritten each time.
                appDomain = new AppDomainHelper();
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                appDomain.Start("HelpAssemblyResolver", new Assembly[] { curAssembly });
                ReflectionTypeResolution slave = appDomain.CreateInstanceAndUnwrap<ReflectionTypeResolution>();
                try {
                    slave.Start();
                    return slave.ResolveElementTypeByFullName(context, fullName);
                } finally {
                    slave.Stop();
                }
            } finally {
                appDomain.Stop();
            }
        }
    }
}
