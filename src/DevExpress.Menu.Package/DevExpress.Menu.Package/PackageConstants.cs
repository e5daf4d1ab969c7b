/*
 * Compile-time constants, usable as arguments to the package's registration attributes because
 * attribute arguments must be constants.
 */
namespace DevExpress.Menu.Package
{
	class PackageConstants
	{
		public const string VisualStudioEdition = "Standard";
		public const string VersionString = "2.0"; //don't add revision number here
		public const string ProductName = "DevExpress Menu";
		public const string CompanyName = "Sample Tools Co.";
		public const int PLKResourceID = 1;
		public const string guidPkgString = "8b0d07e8-bd3d-4c9a-b065-5378b0bb7c7d";
		/// <summary>
		/// Holds the same GUID text as PackageGuids.guidCmdSet, so changing one without the other
		/// makes them disagree.
		/// </summary>
		public const string guidCmdSetString = "415900F4-4739-4d93-A9C4-9BBA7C65ED3C";
		public const string guidVisibilityFlagString = "499EBC35-B9AF-4a25-8250-3957DDE92E9C";
		public const uint cmdidTest = 0x100;
	};
}
