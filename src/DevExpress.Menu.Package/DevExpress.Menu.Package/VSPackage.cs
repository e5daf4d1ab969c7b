using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.IO;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using DevExpress.Diagnostics;
using DevExpress.HelpAssist;
using DevExpress.Notifications.VSPackage;

namespace DevExpress.Menu.Package
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	/// 
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package implements the IVsPackage interface by using the Package base 
	/// class provided as part of the Managed Package Framework (MPF) that simplifies the implementation of packages.
	/// For more information about packages, refer to the Visual Studio SDK documentation (VSSDK).
	/// </summary>
	[
		PackageRegistration(
			UseManagedResourcesOnly = true
		)
	]
	[ProvideMenuResource(1000, 1)]
	[Guid(PackageConstants.guidPkgString)]
	[
		DefaultRegistryRoot(
			"Software\\Microsoft\\VisualStudio\\9.0"
		)
	]
	[
		InstalledProductRegistration(
			false, "#110", "#112", "1.0", IconResourceID = 400
		)
	]
	[
		ProvideLoadKeyAttribute(
			PackageConstants.VisualStudioEdition, PackageConstants.VersionString, PackageConstants.ProductName, PackageConstants.CompanyName,
			PackageConstants.PLKResourceID
		)
	]
	public sealed class VSPackage : Microsoft.VisualStudio.Shell.Package
	{
		/// <summary>
		/// Default constructor of the package.
		/// Inside this method you can place any initialization code that does not require 
		/// any Visual Studio service because at this point the package object is created but 
		/// not sited yet inside Visual Studio environment. The place to do all the other 
		/// initialization is the Initialize method.
		/// </summary>
		public VSPackage() {
		}

		private DXHelpCommandHandler helpCommandHandler;
		private NotificationsAssemblyResolver notificationsAssemblyResolver;
		private DXVSNotificationService notificationService;
		private NotificationsMenuItem notificationsMenuItem;

		/// <summary>
		/// Public so a host can supply its own service provider, DTE provider and browser.
		/// Initialize passes the package itself.
		/// </summary>
		public void StartServices(IServiceProvider serviceProvider, IEnvDTEProvider dteProvider, IBrowserStart browserStart) {
			// The activity log is set up first so the services started below can report into it.
			VisualStudioActivityLog.Initialize(serviceProvider.GetService(typeof(SVsActivityLog)) as IVsActivityLog);
			// Registers the help menu command. Until helpCommandHandler.Start below sets the
			// shared instance, that command finds no handler and shows no help.
			DXHelpCommandHandler.InitializeCommands(serviceProvider);
			helpCommandHandler = new DXHelpCommandHandler();
			helpCommandHandler.ServiceProvider = serviceProvider;
			helpCommandHandler.DteProvider = dteProvider;
			helpCommandHandler.BrowserStart = browserStart;
			helpCommandHandler.OnlineHelpCheck = new DefaultOnlineHelpCheck();
			helpCommandHandler.HelpUrlProvider = new DefaultHelpUrlProvider();
			helpCommandHandler.BlazorContext = new BlazorContextInfoProvider(dteProvider);
			helpCommandHandler.Start();
			// The resolver is given the folder that holds this package's assembly. It is started
			// before the notification service is created.
			notificationsAssemblyResolver = new NotificationsAssemblyResolver(Path.GetDirectoryName(typeof(VSPackage).Assembly.Location));
			notificationsAssemblyResolver.Start();
			notificationService = new DXVSNotificationService();
			notificationService.Start(serviceProvider);
			notificationsMenuItem = new NotificationsMenuItem(serviceProvider);
			notificationsMenuItem.Start();
		}

		/// <summary>
		/// Each field is checked because Dispose can run when StartServices never ran or stopped
		/// partway. The help handler is stopped first and the assembly resolver last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(helpCommandHandler != null)
				helpCommandHandler.Stop();
			if(notificationsMenuItem != null)
				notificationsMenuItem.Stop();
			if(notificationService != null)
				notificationService.Stop();
			if(notificationsAssemblyResolver != null)
				notificationsAssemblyResolver.Stop();
			base.Dispose(disposing);
		}

		/// <summary>
		/// base.Initialize runs first so the package is sited and can act as the service provider.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();
			StartServices(this, new DefaultEnvDTEProvider(), new DefaultBrowserStart());
		}
	}

	public class SelectionEvents : IVsSelectionEvents {
		/// <summary>
		/// Static initializers run in declaration order. RegisterContext assigns SelectionService
		/// before that field's own declaration is reached, so an initializer on SelectionService
		/// would overwrite the value.
		/// </summary>
		private static uint ContextCookie = RegisterContext();

		private static uint RegisterContext() {
			SelectionService = (IVsMonitorSelection)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsShellMonitorSelection));
			uint result;
			Guid p = PackageGuids.UICONTEXT_VisibilityFlag;
			SelectionService.GetCmdUIContextCookie(ref p, out result);
			return result;
		}
		int IVsSelectionEvents.OnCmdUIContextChanged(uint dwCmdUICookie, int fActive) {
			return VSConstants.S_OK;
		}
		int IVsSelectionEvents.OnElementValueChanged(uint elementid, object varValueOld, object varValueNew) {
			return VSConstants.S_OK;
		}
		int IVsSelectionEvents.OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew) {
			int visibilityFlagValue = 0;
			if(System.IO.File.Exists("c:\\test.txt")) visibilityFlagValue = 1;
			SelectionService.SetCmdUIContext(ContextCookie, visibilityFlagValue);
			return VSConstants.S_OK;
		}

		private static IVsMonitorSelection SelectionService;
	}
}
