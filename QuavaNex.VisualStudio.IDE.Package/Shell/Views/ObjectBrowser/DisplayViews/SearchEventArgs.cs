/*
 * Wraps a SearchInfo as event data, set once at construction, never null, and readable afterward
 * only through the SearchInfo property.
 */
using System;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser.DisplayViews
{
    public class SearchEventArgs : EventArgs
    {
        private readonly SearchInfo _searchInfo;

        public SearchInfo SearchInfo
        {
            get { return _searchInfo; }
        }

        public SearchEventArgs(SearchInfo searchInfo)
        {
            // Rejecting null here lets handlers read SearchInfo without checking it.
            if (searchInfo == null)
                throw new ArgumentNullException("searchInfo");

            _searchInfo = searchInfo;
        }
    }
}
