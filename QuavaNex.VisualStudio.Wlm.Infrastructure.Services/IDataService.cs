namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// The data service of the WLM workspaces, through the WLM command-line client.
    /// </summary>
    public interface IDataService
    {
    }
}
