/*
 * Supplies the RFL authoring UI for the PLM integrator (SCM) mode from a message service and an
 * authoring service, both required at construction and exposed to subclasses. One instance serves
 * as the SCM and the shell IAuthoringUIService, as an explorer UI service and as a choice item
 * titled "RFL for SCM". Its explorer view is a WLM explorer control created from the authoring
 * service on first request and kept for later reads.
 */
using System;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using QuavaNex.VisualStudio.Common.Application.Services;

using QuavaNex.VisualStudio.IDE.Application.Shell.Services;

using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Business.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults;

using QuavaNex.VisualStudio.Scm.Application.Services;

namespace BrimeVik.Services
{
    /// <summary>
    /// Provides a user interface required by IAuthoringService.
    /// </summary>
    public class ScmRflUIService : QuavaNex.VisualStudio.Scm.Application.Services.IAuthoringUIService, QuavaNex.VisualStudio.Rfl.Application.Shell.Services.IAuthoringUIService, IExplorerUIService, IChoiceItem
    {
        /// <summary>
        /// These are assigned only in the constructor, which rejects null, so both are always set
        /// once the object exists.
        /// </summary>
        private readonly IMessageService _messageService;
        private readonly IAuthoringService _authoringService;


        protected IMessageService MessageService { get { return _messageService; } }
        protected IAuthoringService AuthoringService { get { return _authoringService; } }


        // Required by IRflService and IVSSService concrete class
        public ScmRflUIService(IMessageService messageService, IAuthoringService authoringService)
        {
            // Null arguments throw ArgumentNullException before any field is set, so ExplorerView
            // never builds a control on a null service.
            if (messageService == null)
                throw new ArgumentNullException("messageService");
            if (authoringService == null)
                throw new ArgumentNullException("authoringService");

            _messageService = messageService;
            _authoringService = authoringService;
        }


        #region IChoiceItem Members

        public string Title
        {
            // This fixed label separates this provider from LocalRflUIService, whose title is
            // "Standalone RFL".
            get { return "RFL for SCM"; }
        }

        public string Description
        {
            get { return String.Empty; }
        }

        public string ImageName
        {
            get { return String.Empty; }
        }

        #endregion IChoiceItem Members


        #region IAuthoringUIService Members

        /// <remarks>
        /// Allow to avoid a project dependency cycle in the MSBuild dependency graph.
        /// BEWARE : it required System.Windows.Forms dependency (VISIBILITY WITH RFL WEB ?)
        /// </remarks>
        private object _explorerView;

        public object ExplorerView
        {
            get
            {
                // The control is created on the first read only and cached in _explorerView, and
                // later reads return that same instance. Its first constructor argument is passed
                // as null.
                if (_explorerView == null)
                    _explorerView = new QuavaNex.VisualStudio.WLMView.WlmExplorerContentControl(null, AuthoringService); // same as an explorer instance

                return _explorerView;
            }
        }

        #endregion
    }
}
