using System;

namespace DevExpress.HelpAssist.TypeResolution
{
    public interface IReflectionTypeFiner
    {
        Type GetType(string assemblyFullPath, string typeFullName);
    }
}
