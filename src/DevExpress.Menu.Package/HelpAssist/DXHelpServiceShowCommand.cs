/*
 * Registers a menu command in the package's command set that shows help for a keyword passed as
 * the command argument. Initialize builds the instance; its constructor adds an OleMenuCommand to
 * the package's OleMenuCommandService when one is available. When the command runs, its handler
 * takes the string argument, if any, passes it to DXHelpCommandHandler.TryShowDXHelp and logs the
 * outcome.
 */
namespace DevExpress.HelpAssist
{
    using DevExpress.Diagnostics;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.ComponentModel.Design;

    internal sealed class DXHelpServiceShowCommand
    {
        /// <summary>
        /// Together with guidCmdSet, this identifies the command.
        /// </summary>
        public const int CommandId = 0x4010;
        private readonly object serviceProvider;

        /// <summary>
        /// Throws on a null provider. When the service is not an OleMenuCommandService, nothing is
        /// registered. A failure in AddCommand is logged instead of thrown, so Initialize still
        /// sets Instance.
        /// </summary>
        private DXHelpServiceShowCommand(object serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.serviceProvider = serviceProvider;
            OleMenuCommandService service = ((IServiceProvider) serviceProvider).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (service != null)
            {
                CommandID rgcmdid = new CommandID(DevExpress.Menu.Package.GuidList.guidCmdSet, CommandId);
                // ParametersDescription declares that the command accepts an argument, which then
                // arrives as InValue.
                OleMenuCommand mi = new OleMenuCommand(new EventHandler(this.ShowHelpCommandHandler), rgcmdid) {
                    ParametersDescription = "HelpKeyword"
                };
                try
                {
                    service.AddCommand(mi);
                }
                catch (Exception exception)
                {
                    Log.SendException(exception);
                }
            }
        }

        public static void Initialize(object serviceProvider)
        {
            // Each call replaces Instance and registers the command again.
            Instance = new DXHelpServiceShowCommand(serviceProvider);
        }

        /// <summary>
        /// With no OleMenuCmdEventArgs or a non-string InValue, the keyword is null, and help is
        /// shown for the current context with no keyword added.
        /// </summary>
        private void ShowHelpCommandHandler(object sender, EventArgs e)
        {
            try
            {
                string inValue = null;
                OleMenuCmdEventArgs args = e as OleMenuCmdEventArgs;
                if (args != null)
                {
                    inValue = args.InValue as string;
                }
                Log.SendInfo("DXHelpServiceShowCommand");
                if (!DXHelpCommandHandler.TryShowDXHelp(inValue))
                {
                    Log.SendInfo("Can not show help");
                }
                else
                {
                    Log.SendInfo("Help shown");
                }
            }
            catch (Exception exception)
            {
                Log.SendException(exception);
            }
        }

        /// <summary>
        /// Keeps the command object, and with it the handler's target, referenced.
        /// </summary>
        public static DXHelpServiceShowCommand Instance { get; private set; }
    }
}
