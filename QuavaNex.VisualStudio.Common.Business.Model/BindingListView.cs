using System.Collections.Generic;
using System.ComponentModel;

namespace QuavaNex.VisualStudio.Common.Business.Model
{
    /// <summary>
    /// A list that a BindingSource shows, over the items it is given.
    /// </summary>
    public class BindingListView<T> : BindingList<T>
    {
        public BindingListView(List<T> list)
            : base(list)
        {
        }
    }
}
