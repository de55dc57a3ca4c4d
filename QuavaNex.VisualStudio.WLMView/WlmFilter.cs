using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// A filter of the flat view on one attribute of the work items.
    /// </summary>
    public abstract class WlmFilter
    {
        protected WlmFilter(WlmFilterName name)
        {
            Name = name;
        }

        public WlmFilterName Name { get; private set; }
    }
}
