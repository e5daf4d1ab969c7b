/*
 * Intercepts the Visual Studio F1 Help command and opens help in a browser. Start makes this
 * object the static current instance and subscribes a static BeforeExecute handler to DTE command
 * events. That handler forwards the event to the current instance, which checks for the standard
 * F1 command and cancels the default help only when it has handled the request itself.
 * HandleF1HelpCommand gets the DTE object, checks that online help is enabled, loads a
 * HelpContext, can add a DXHelpKeyword attribute, and passes the context to ShowHelp. ShowHelp
 * either resolves a Blazor type name asynchronously or builds the URL at once through
 * HelpUrlProvider and passes it to BrowserStart. The collaborator properties must be assigned
 * before Start; TryShowDXHelp is the static entry point used by other commands.
 */
namespace DevExpress.HelpAssist
{
    using DevExpress.Diagnostics;
    using DevExpress.Diagnostics.Events;
    using DevExpress.HelpAssist.TypeResolution;
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    internal class DXHelpCommandHandler
    {
        /// <summary>
        /// Command set GUID that IsF1HelpCommand pairs with the F1Help command ID.
        /// </summary>
        private const string StandardCommandSet97 = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}";
        /// <summary>
        /// Kept so that StopCommandEvents can remove the handler from the same object it was added
        /// to.
        /// </summary>
        private CommandEvents commandEvents;
        /// <summary>
        /// Current handler: set by Start, cleared by Stop, and read by the static event handler and
        /// by TryShowDXHelp.
        /// </summary>
        private static DXHelpCommandHandler mInstance;
        /// <summary>
        /// Name of the attribute that AddDXHelpKeyword adds to a context.
        /// </summary>
        private const string StrDXHelpKeyword = "DXHelpKeyword";

        /// <summary>
        /// Returns null when no DteProvider has been assigned.
        /// </summary>
        private DTE2 GetApplicationObject()
        {
            IEnvDTEProvider dteProvider = this.DteProvider;
            if (dteProvider == null)
            {
                return null;
            }
            return dteProvider.GetDTEObject();
        }

        /// <summary>
        /// Loads the context a second time when the language context was updated, so that the
        /// attributes reflect the update. Any exception is logged and yields an empty HelpContext,
        /// so callers never receive null from here.
        /// </summary>
        private HelpContext GetHelpContext(DTE2 dte)
        {
            try
            {
                ContextAttributes contextAttributes = dte.ContextAttributes;
                HelpContext context = HelpContextLoader.Load(contextAttributes);
                if (ServiceProvider is IServiceProvider)
                {
                    VsServices services = new VsServices((IServiceProvider) ServiceProvider);
                    if (services.TryUpdateVsLanguageContext())
                    {
                        context = HelpContextLoader.Load(contextAttributes);
                    }
                }
                return context;
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                return new HelpContext();
            }
        }

        private string GetHelpUrl(DTE2 dte, HelpContext context)
        {
            return this.HelpUrlProvider.GetHelpUrl(dte, context);
        }

        private void LogException(Exception ex)
        {
            Log.SendException(ex);
        }

        /// <summary>
        /// This method must be static and non-public, because SubscribeDteEvent finds it by name
        /// with those binding flags. When no instance is current, nothing happens and Visual Studio
        /// runs its default command.
        /// </summary>
        private static void CommandEventsBeforeExecute(string guid, int id, object customIn, object customOut, ref bool cancelDefault)
        {
            if (Instance != null)
                Instance.ehCommandEventsBeforeExecute(guid, id, customIn, customOut, ref cancelDefault);
        }

        /// <summary>
        /// cancelDefault becomes true only when the command is F1 and it was handled here;
        /// otherwise Visual Studio shows its own help.
        /// </summary>
        private void ehCommandEventsBeforeExecute(string guid, int id, object customIn, object customOut, ref bool cancelDefault)
        {
            if (this.IsF1HelpCommand(guid, id) && this.HandleF1HelpCommand())
            {
                cancelDefault = true;
            }
        }

        /// <summary>
        /// Returns null when the info is null, its type name is empty, or parsing fails. When
        /// IsTypeName is false, the text may hold several names and the last parsed one is used
        /// with PropName appended. For example, a last name with metadata name "Grid" and PropName
        /// "Data" gives "Grid.Data". When IsTypeName is true, one name is parsed and PropName is
        /// ignored.
        /// </summary>
        private string GetBlazorHelpKeyword(BlazorContextInfo blazorContextInfo)
        {
            string typeName;
            if ((blazorContextInfo == null) || string.IsNullOrEmpty(blazorContextInfo.TypeName))
            {
                return null;
            }
            if (!blazorContextInfo.IsTypeName)
            {
                typeName = blazorContextInfo.TypeName;
                IEnumerable<TypeName> names;
                if (TypeName.TryParseNames(typeName, out names))
                {
                    TypeName lastName = names.LastOrDefault();
                    if (lastName == null)
                    {
                        return null;
                    }
                    string helpKeyword = lastName.GetMetaDataName();
                    if (!string.IsNullOrEmpty(blazorContextInfo.PropName))
                    {
                        helpKeyword = helpKeyword + "." + blazorContextInfo.PropName;
                    }
                    return helpKeyword;
                }
                // This is reached only when TryParseNames fails; the method then falls through to
                // return null.
                Log.SendInfo("Can not parse type name: " + typeName);
            }
            else
            {
                typeName = blazorContextInfo.TypeName;
                TypeName name;
                if (!TypeName.TryParse(typeName, out name))
                {
                    Log.SendInfo("Can not parse type name: " + typeName);
                    return null;
                }
                return name.GetMetaDataName();
            }
            return null;
        }

        /// <summary>
        /// ShowHelp does not await this task, so every exception has to be caught and logged here.
        /// </summary>
        private async System.Threading.Tasks.Task StartBrowserAsyncForDxBlazorContext(DTE2 dte, HelpContext context)
        {
            IBlazorContextInfoProvider blazorContext = BlazorContext;
            try
            {
                string helpKeyword = this.GetBlazorHelpKeyword(await blazorContext.GetActiveTypeNameAsync());
                if (string.IsNullOrEmpty(helpKeyword))
                {
                    Log.SendInfo("Can not determine Blazor help keyword");
                    return;
                }
                // The result of StartBrowser is discarded, because ShowHelp has already reported
                // success.
                this.StartBrowser(dte, this.AddDXHelpKeyword(context, helpKeyword));
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }
        }

        private bool IsF1HelpCommand(string guid, int id)
        {
            return ((guid == StandardCommandSet97) && (id == (int)VSConstants.VSStd97CmdID.F1Help));
        }

        /// <summary>
        /// Returns false when no Blazor provider has been assigned, which sends every request down
        /// the plain URL path.
        /// </summary>
        private bool IsPossibleDxBlazorContext(HelpContext context)
        {
            if (BlazorContext == null)
            {
                return false;
            }
            return BlazorContext.IsPossibleDxBlazorContext(context);
        }

        /// <summary>
        /// Registers only the menu command; it creates no handler and does not start one.
        /// </summary>
        public static void InitializeCommands(object serviceProvider)
        {
            DXHelpServiceShowCommand.Initialize(serviceProvider);
        }

        /// <summary>
        /// Changes the given context in place and returns it. A null context or an empty keyword
        /// returns the context unchanged. Adding a second keyword creates a second attribute with
        /// the same name, and HelpContext.GetAttribute finds only the first of them.
        /// </summary>
        internal HelpContext AddDXHelpKeyword(HelpContext context, string helpKeyword)
        {
            if ((context == null) || string.IsNullOrEmpty(helpKeyword))
            {
                return context;
            }
            HelpContextAttribute attribute = new HelpContextAttribute();
            attribute.Name = StrDXHelpKeyword;
            attribute.AddValues(new string[] { helpKeyword });
            context.AddAttribute(attribute);
            return context;
        }

        internal EnvDTE.CommandEvents GetCommandEvents()
        {
            return commandEvents;
        }

        internal bool HandleF1HelpCommand()
        {
            return this.HandleF1HelpCommand(null);
        }

        /// <summary>
        /// Returns true only when ShowHelp succeeds. It returns false when there is no DTE object,
        /// online help is disabled, nothing could be shown, or an exception was caught; in each of
        /// these cases the default F1 help runs.
        /// </summary>
        internal bool HandleF1HelpCommand(string helpKeyword)
        {
            string message;
            try
            {
                Log.SendInfo("Processing help command");
                DTE2 applicationObject = this.GetApplicationObject();
                if (applicationObject == null)
                {
                    Log.SendInfo("Can not obtain dte object");
                    return false;
                }
                if (this.UseOnlineHelp(applicationObject))
                {
                    // HelpUrlProvider and OnlineHelpCheck are used without a null check, so an
                    // unassigned one throws inside this try, and the exception is logged before
                    // false is returned.
                    HelpContext context = this.GetHelpContext(applicationObject);
                    if (!string.IsNullOrEmpty(helpKeyword))
                    {
                        context = this.AddDXHelpKeyword(context, helpKeyword);
                    }
                    if (this.ShowHelp(context))
                    {
                        Log.SendInfo("Help command was processed");
                        return true;
                    }
                    return false;
                }
                // The message is logged after the try block, and false is returned.
                message = "Online help is not enabled";
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                return false;
            }
            Log.SendInfo(message);
            return false;
        }

        /// <summary>
        /// A null context returns false.
        /// </summary>
        private bool ShowHelp(HelpContext context)
        {
            if (context == null)
            {
                return false;
            }
            try
            {
                DTE2 applicationObject = this.GetApplicationObject();
                if (this.IsPossibleDxBlazorContext(context))
                {
                    // Returns true before the asynchronous lookup finishes, so the default F1 help
                    // is cancelled even if no Blazor keyword is found later.
                    this.StartBrowserAsyncForDxBlazorContext(applicationObject, context);
                    return true;
                }
                return this.StartBrowser(applicationObject, context);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }
            return false;
        }

        /// <summary>
        /// An empty URL returns false before anything is tracked. When a URL is found, true is
        /// returned even if BrowserStart is unassigned and no browser opens.
        /// </summary>
        private bool StartBrowser(DTE2 applicationObject, HelpContext context)
        {
            string helpUrl = this.GetHelpUrl(applicationObject, context);
            if (string.IsNullOrEmpty(helpUrl))
            {
                Log.SendInfo("Can not determine help url");
                return false;
            }
            EventTracker.Send("HandleF1Help");
            Log.SendInfo("Help url: {0}", helpUrl);
            if (this.BrowserStart != null)
            {
                this.BrowserStart.Start(helpUrl);
            }
            return true;
        }

        /// <summary>
        /// Returns false when no handler has been started.
        /// </summary>
        public static bool TryShowDXHelp(string helpKeyword)
        {
            if (Instance == null)
            {
                return false;
            }
            return Instance.HandleF1HelpCommand(helpKeyword);
        }

        private bool UseOnlineHelp(DTE2 dte)
        {
            return this.OnlineHelpCheck.CanUseOnlineHelp(dte);
        }

        public IBlazorContextInfoProvider BlazorContext { get; set; }

        public IBrowserStart BrowserStart { get; set; }

        public IEnvDTEProvider DteProvider { get; set; }

        public static DXHelpCommandHandler Instance
        {
            get
            {
                return mInstance;
            }
        }

        public IVSOnlineHelpCheck OnlineHelpCheck { get; set; }

        public IHelpUrlProvider HelpUrlProvider { get; set; }

        /// <summary>
        /// Typed as object and checked with "is" at run time before it is used as an
        /// IServiceProvider.
        /// </summary>
        public object ServiceProvider { get; set; }

        private void StartCommandEvents()
        {
            DTE2 applicationObject = this.GetApplicationObject();
            if ((applicationObject != null) && (applicationObject.Events != null))
            {
                // An empty GUID with ID 0 requests events for all commands; IsF1HelpCommand then
                // filters them down to F1.
                this.commandEvents = applicationObject.Events.CommandEvents["{00000000-0000-0000-0000-000000000000}", 0];
                if (this.commandEvents != null)
                {
                    // The handler is found by this name string, so the string must match the
                    // static method's name.
                    this.SubscribeDteEvent("CommandEventsBeforeExecute", typeof(EnvDTE._dispCommandEvents_Event), "BeforeExecute");
                }
            }
        }

        /// <summary>
        /// After this, commandEvents is null, so a second call does nothing.
        /// </summary>
        private void StopCommandEvents()
        {
            if (this.commandEvents != null)
            {
                this.UnsubscribeDteEvent("CommandEventsBeforeExecute", typeof(EnvDTE._dispCommandEvents_Event), "BeforeExecute");
                this.commandEvents = null;
            }
        }

        /// <summary>
        /// If the named method is missing, GetMethod returns null and CreateDelegate throws, so
        /// renaming the handler breaks subscription.
        /// </summary>
        private void SubscribeDteEvent(string eventHandlerName, Type eventOwnerType, string eventName)
        {
            MethodInfo method = GetType().GetMethod(eventHandlerName, BindingFlags.Static | BindingFlags.NonPublic);
            EventInfo eventInfo = eventOwnerType.GetEvent(eventName);
            Delegate handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, method);
            eventInfo.AddEventHandler(this.commandEvents, handler);
        }

        /// <summary>
        /// Stops the previous instance first, so only one subscription is live at a time.
        /// </summary>
        public void Start()
        {
            if (mInstance != null)
            {
                mInstance.Stop();
            }
            mInstance = this;
            this.StartCommandEvents();
        }

        /// <summary>
        /// Does nothing when no instance is current. Afterwards the static handler and
        /// TryShowDXHelp see no instance.
        /// </summary>
        public void Stop()
        {
            if (mInstance != null)
            {
                this.StopCommandEvents();
                mInstance = null;
            }
        }

        /// <summary>
        /// A fresh delegate is built for the same static method. Delegates to one static method
        /// compare equal, so RemoveEventHandler removes the delegate that was added earlier.
        /// </summary>
        private void UnsubscribeDteEvent(string eventHandlerName, Type eventOwnerType, string eventName)
        {
            MethodInfo method = GetType().GetMethod(eventHandlerName, BindingFlags.Static | BindingFlags.NonPublic);
            EventInfo eventInfo = eventOwnerType.GetEvent(eventName);
            Delegate handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, method);
            eventInfo.RemoveEventHandler(this.commandEvents, handler);
        }
    }
}
