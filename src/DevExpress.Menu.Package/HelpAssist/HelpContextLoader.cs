/*
 * Copies Visual Studio's DTE context attributes into a HelpContext. Load refreshes the collection
 * and then adds the high-priority attributes before the regular ones. Because of that order, a
 * name present in both sets resolves to the high-priority attribute under HelpContext's
 * first-match lookup. Each attribute's values are copied as strings into a new
 * HelpContextAttribute. An error after the first Refresh is logged, and the context is returned
 * with whatever attributes had already been added.
 */
namespace DevExpress.HelpAssist
{
    using DevExpress.Diagnostics;
    using EnvDTE;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;

    internal class HelpContextLoader
    {
        /// <summary>
        /// Returns null for a null input. Each value is cast to string, so a value of any other
        /// type throws, and that exception reaches Load's catch.
        /// </summary>
        private static HelpContextAttribute LoadAttribute(EnvDTE.ContextAttribute contextAttribute)
        {
            if (contextAttribute == null)
            {
                return null;
            }
            List<string> values = new List<string>();
            foreach (string value in (ICollection) contextAttribute.Values)
            {
                values.Add(value);
            }
            HelpContextAttribute attribute = new HelpContextAttribute();
            attribute.Name = contextAttribute.Name;
            attribute.AddValues(values);
            return attribute;
        }

        /// <summary>
        /// Returns null for a null collection and skips null items. The list is built completely
        /// before anything is added, so a failure partway through adds nothing from this set.
        /// </summary>
        private static IEnumerable<HelpContextAttribute> LoadAttributes(EnvDTE.ContextAttributes contextAttributes)
        {
            if (contextAttributes == null)
            {
                return null;
            }
            List<HelpContextAttribute> list = new List<HelpContextAttribute>();
            foreach (EnvDTE.ContextAttribute attribute in contextAttributes)
            {
                HelpContextAttribute item = LoadAttribute(attribute);
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Does nothing when either argument is null.
        /// </summary>
        private static void LoadAttributes(HelpContext context, EnvDTE.ContextAttributes contextAttributes)
        {
            if ((context != null) && (contextAttributes != null))
            {
                IEnumerable<HelpContextAttribute> attributes = LoadAttributes(contextAttributes);
                context.AddAttributes(attributes);
            }
        }

        /// <summary>
        /// A null input gives an empty context.
        /// </summary>
        public static HelpContext Load(EnvDTE.ContextAttributes contextAttributes)
        {
            HelpContext context = new HelpContext();
            if (contextAttributes == null)
            {
                return context;
            }
            // Brings the collection up to date before it is read. This call is outside the try
            // block, so its exceptions reach the caller.
            contextAttributes.Refresh();
            try
            {
                // High-priority attributes are loaded first so that name lookup finds them ahead
                // of the regular set.
                EnvDTE.ContextAttributes highPriorityAttributes = contextAttributes.HighPriorityAttributes;
                if (highPriorityAttributes != null)
                {
                    highPriorityAttributes.Refresh();
                    LoadAttributes(context, highPriorityAttributes);
                }
                LoadAttributes(context, contextAttributes);
            }
            catch (Exception exception)
            {
                Log.SendException(exception);
            }
            return context;
        }
    }
}
