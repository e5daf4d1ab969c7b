/*
 * Holds named attributes, each with ordered string values, that describe where help was requested.
 * Lookup by name ignores case and returns the first match, so duplicate names are kept but only
 * the earliest one is found. The keyword helpers read one value by position from the attribute
 * named "Keyword" and compare it with case taken into account.
 */
namespace DevExpress.HelpAssist
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Linq;

    public class HelpContext
    {
        private List<HelpContextAttribute> attributes = new List<HelpContextAttribute>();
        private const string StrKeyword = "Keyword";

        /// <summary>
        /// A null attribute is ignored.
        /// </summary>
        public void AddAttribute(HelpContextAttribute attribute)
        {
            if (attribute != null)
            {
                this.attributes.Add(attribute);
            }
        }

        /// <summary>
        /// A null collection is ignored.
        /// </summary>
        public void AddAttributes(IEnumerable<HelpContextAttribute> attributes)
        {
            if (attributes != null)
            {
                this.attributes.AddRange(attributes);
            }
        }

        public HelpContextAttribute GetAttribute(string name)
        {
            return this.attributes.Find(x => string.Compare(x.Name, name, true) == 0);
        }

        /// <summary>
        /// Returns null for a missing attribute or an index out of range. For example, with values
        /// ["a", "b"], index 1 gives "b" and index 2 gives null.
        /// </summary>
        public string GetAttributeValue(string name, int valueIndex)
        {
            HelpContextAttribute attribute = this.GetAttribute(name);
            if (((attribute == null) || (attribute.Values == null)) || ((valueIndex < 0) || (valueIndex >= attribute.Values.Count())))
            {
                return null;
            }
            return attribute.Values.ElementAt(valueIndex);
        }

        public bool KeywordValueEquals(int index, string value)
        {
            string attributeValue = this.GetAttributeValue(StrKeyword, index);
            // False when the value is missing; otherwise a case-sensitive comparison.
            return ((attributeValue != null) && (string.Compare(attributeValue, value, false) == 0));
        }

        public bool KeywordValueStartsWith(int index, string value)
        {
            string attributeValue = this.GetAttributeValue(StrKeyword, index);
            // False when the value is missing; otherwise a prefix check using the current culture.
            return ((attributeValue != null) && attributeValue.StartsWith(value));
        }

        /// <summary>
        /// Attributes appear in the order they were added.
        /// </summary>
        public IEnumerable<HelpContextAttribute> Attributes
        {
            get
            {
                return this.attributes;
            }
        }
    }
}
