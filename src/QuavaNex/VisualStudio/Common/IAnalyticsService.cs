// The usage analytics service the host may offer.
namespace QuavaNex.VisualStudio.Common.Application.Services
{
    /// <summary>
    /// Records usage events; asked of the host with Package.GetGlobalService, null when the host
    /// has none.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>Records that an event happened, by its name.</summary>
        System.Threading.Tasks.Task SendEventAsync(string eventName);
    }
}
