// Stand-in for the usage-analytics service of the publisher (a remote collector that cannot be had
// here). Built into the extension; the BrimeVik package registers it when it starts. It records
// each event in the extension's log instead of sending it.
using System.Threading.Tasks;
using ElveLia;
using QuavaNex.VisualStudio.Common.Application.Services;

namespace QuavaNex.VisualStudio.Stubs
{
    public class AnalyticsService : IAnalyticsService
    {
        public Task SendEventAsync(string eventName)
        {
            Log.HistoryLog("analytics", eventName);
            return Task.FromResult(0);
        }
    }
}
