namespace QuavaNex.VisualStudio.Rfl.Infrastructure
{
    /// <summary>
    /// Texts of the authoring packages.
    /// </summary>
    public static class Resources
    {
        public static string CanNotCreateWindow
        {
            get { return "Can not create the tool window."; }
        }
    }
}
