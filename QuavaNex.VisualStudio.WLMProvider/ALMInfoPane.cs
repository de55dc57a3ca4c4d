/*
 * Tool window pane that shows a control obtained from the workspace UI service. Initialize looks
 * the service up and takes its View as the pane's content, and the Window property hands that
 * content to the shell. A private property lazily creates, shows and caches a dedicated Output
 * window pane for logging.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuavaNex.VisualStudio.Wlm.Application;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.WLMProvider
{
	#region class InfoPane

	/// <summary>
	/// Get view of the ALM Objects in petal view
    /// Id match with the P&& designation
	/// </summary>
	[Guid("14C49BB9-4E2F-48FB-BF74-7D968F8A164C")]
	public class ALMInfoPane :  ToolWindowPane
	{
		#region Fields
		private Views.AlmInfoPaneControl _control;
		private IVsOutputWindowPane _outputWindowPane = null;
		#endregion

		#region Constructors

		public ALMInfoPane()
		{
			BitmapResourceID = 301;
			BitmapIndex = 1;
			Caption = "FENDELOR ALM Helper";
		}
		#endregion

		#region Overrides of ToolWindowPane

		protected override void Initialize()
		{
			base.Initialize();

			// get the WLM service  
			var workspaceUIService = this.GetService(typeof(IWorkspaceUIService)) as ISourceCodeManagementUIService;
			// The service is requested as IWorkspaceUIService but read through
			// ISourceCodeManagementUIService; if it is absent or lacks that interface, the as-cast
			// yields null and initialization throws here.
			if (workspaceUIService == null)
			{
				throw new ArgumentNullException("workspaceUIService");
			}
			try
			{
				// A View of any other type throws InvalidCastException, which is only traced, so
				// _control stays null and Window returns null.
				_control = (Views.AlmInfoPaneControl)workspaceUIService.View;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.Message);
			}
		}

		public override IWin32Window Window
		{
			get { return _control; }
		}


		/// <summary>
		/// Wlm output pane to log messages specific to WLM provider.
		/// </summary>
		private IVsOutputWindowPane OutputWindowPane
		{
			get
			{
				// The pane is cached after the first call, so creation and lookup happen once.
				if (_outputWindowPane != null) return _outputWindowPane;
				IVsUIShell vsUIShell = (IVsUIShell)GetService(typeof(SVsUIShell));

				Guid windowID = new Guid(EnvDTE.Constants.vsWindowKindOutput);
				IVsWindowFrame windowFrame = null;
				// FTW_fForceCreate creates the Output window if it is not open yet, and
				// ThrowOnFailure turns a failing HRESULT into an exception.
				ErrorHandler.ThrowOnFailure(vsUIShell.FindToolWindow((uint)(__VSFINDTOOLWIN.FTW_fForceCreate), ref windowID, out windowFrame));
				if (windowFrame != null) windowFrame.Show();

				var outWindow = (IVsOutputWindow)GetService(typeof(SVsOutputWindow));

				Guid generalPaneGuid = new Guid("{839F0165-972E-48DE-9FF1-5D97D1E7B744}");
				// The pane is visible and is not cleared when a solution closes; the same fixed
				// GUID is used next to fetch it back.
				ErrorHandler.ThrowOnFailure(outWindow.CreatePane(ref generalPaneGuid, "ALM controller", 1 /*visible*/, 0 /*clearWithSolution*/));
				ErrorHandler.ThrowOnFailure(outWindow.GetPane(ref generalPaneGuid, out _outputWindowPane));
				return _outputWindowPane;
			}
		}

		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
		}

		#endregion
	}
	#endregion
}
