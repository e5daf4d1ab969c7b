/*
 * Package and command-set GUIDs as string constants, plus the same command-set value parsed into a
 * Guid.
 */
using System;

namespace DevExpress.Menu.Package
{
    static class GuidList
    {
        public const string guidPkgString = "8b0d07e8-bd3d-4c9a-b065-5378b0bb7c7d";
        public const string guidCmdSetString = "415900F4-4739-4d93-A9C4-9BBA7C65ED3C";
        public static readonly Guid guidCmdSet = new Guid("415900F4-4739-4d93-A9C4-9BBA7C65ED3C");
    };
}
