using System.Threading.Tasks;

namespace QuavaNex.VisualStudio.Common.Application.Services
{
    /// <summary>
    /// Records how the extension is used, one named event at a time.
    /// </summary>
    public interface IAnalyticsService
    {
        Task SendEventAsync(string eventName);
    }
}
