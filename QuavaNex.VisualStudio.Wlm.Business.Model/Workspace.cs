namespace QuavaNex.VisualStudio.Wlm.Business.Model
{
    /// <summary>
    /// A WLM workspace: Path is its projection directory.
    /// </summary>
    public class Workspace
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
    }
}
