namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// How much of a workspace a refresh reads again: its local projection (Simple), everything
    /// (Complete), or what synchronizations brought (Syncs).
    /// </summary>
    public enum RefreshMode
    {
        Simple,
        Complete,
        Syncs
    }
}
