/*
 * A named help attribute holding an ordered list of string values; AddValues appends, so repeated
 * calls accumulate values without removing duplicates.
 */
namespace DevExpress.HelpAssist
{
    using System.Collections.Generic;

    public class HelpContextAttribute
    {
        private List<string> values = new List<string>();

        public void AddValues(IEnumerable<string> values)
        {
            this.values.AddRange(values);
        }

        public string Name { get; set; }

        public IEnumerable<string> Values
        {
            get
            {
                return this.values;
            }
        }
    }
}
