/*
 * Declares a lookup of a Type by full name in an assembly path.
 */
using System;

namespace DevExpress.HelpAssist.TypeResolution
{
    public interface IReflectionTypeFinder
    {
        Type GetType(string assemblyFullPath, string typeFullName);
    }
}
