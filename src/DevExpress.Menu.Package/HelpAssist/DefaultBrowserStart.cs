/*
 * Opens a URL by passing it to Process.Start.
 */
namespace DevExpress.HelpAssist
{
    using System.Diagnostics;

    internal class DefaultBrowserStart : IBrowserStart
    {
        public void Start(string url)
        {
            Process.Start(url);
        }
    }
}
