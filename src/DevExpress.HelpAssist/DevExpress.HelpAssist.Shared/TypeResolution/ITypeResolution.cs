/*
 * Contract that looks up a System.Type from a full name string.
 */
using System;

namespace DevExpress.HelpAssist.TypeResolution
{
    public interface ITypeResolution
    {
        Type FindType(string fullName); 
    }
}
