/*
 * Contract for spotting possible Blazor help contexts and asynchronously fetching active-type
 * information.
 */
using EnvDTE;
using EnvDTE80;
using System.Threading.Tasks;

namespace DevExpress.HelpAssist {
    public interface IBlazorContextInfoProvider {
        bool IsPossibleDxBlazorContext(HelpContext context);
        Task<BlazorContextInfo> GetActiveTypeNameAsync();
    }
}
