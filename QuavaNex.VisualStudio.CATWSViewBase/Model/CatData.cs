namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A data file of a framework.
    /// </summary>
    public class CatData : CatWsViewObject
    {
        public CatData(string path, string name, CatWsViewObject parent) : base(path, name, parent)
        {
        }
    }
}
