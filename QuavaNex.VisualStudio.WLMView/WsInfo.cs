namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// A workspace as the source-code-management layer knows it: its server id and the folder it
    /// is projected to.
    /// </summary>
    public class WsInfo
    {
        public WsInfo(string id, string projectionDirectory, string description)
        {
            Id = id;
            ProjectionDirectory = projectionDirectory;
        }

        public string Id { get; private set; }

        public string ProjectionDirectory { get; private set; }
    }
}
