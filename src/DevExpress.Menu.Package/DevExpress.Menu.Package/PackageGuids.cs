/*
 * Holds the visibility-context and command-set GUIDs as Guid values, each parsed once when the
 * class initializes.
 */
using System;

namespace DevExpress.Menu.Package
{
	static class PackageGuids
	{
		public static readonly Guid UICONTEXT_VisibilityFlag = new Guid("499EBC35-B9AF-4a25-8250-3957DDE92E9C");
		public static readonly Guid guidCmdSet = new Guid("415900F4-4739-4d93-A9C4-9BBA7C65ED3C");
	};
}
