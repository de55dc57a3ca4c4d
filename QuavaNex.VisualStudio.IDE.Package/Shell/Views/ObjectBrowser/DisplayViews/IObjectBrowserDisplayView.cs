using System;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser.DisplayViews
{
    /// <summary>
    /// A view of the object browser's dictionary library: shows a search's entries, or all of them,
    /// and tells the search it shows.
    /// </summary>
    public interface IObjectBrowserDisplayView
    {
        event EventHandler<SearchEventArgs> Searched;

        void Search(SearchInfo searchInfo);

        void Display();
    }
}
