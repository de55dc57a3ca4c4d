using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMProvider
{
	// Interface with ALM
	public class AlmProviderStorage
	{
		// File status equivalent to scc status
		public enum SourceControlStatus
		{
			Uncontrolled  = 0,
			CheckedIn     = 1,
			CheckedOut    = 2,
			PrivateCheckout = 3,
			Deleted  = 4,
			Directory = 5,
		};

		private readonly string _projectFile;
		private readonly Dictionary<string, SourceControlStatus> _dico = new Dictionary<string, SourceControlStatus>();
		private int _workspacepathLength = -1;

		public AlmProviderStorage(string projectFile)
		{
			if(projectFile == null)
				throw new ArgumentNullException("projectFile");
			_projectFile = projectFile;
			ReadStorageFile();
		}

		private void ReadStorageFile()
		{
			// Fills the shared dictionary only when empty, so every later storage reuses one load.
			if (ALMEngineServices.Instance._ALMDico.Count == 0)
				ALMEngineServices.Instance.RefreshLsOutDictionary();

			string workspace = CatToolServices.Instance.CurrentWorkspacePath;
			// The extra one skips the path separator after the workspace root, so Substring yields
			// a workspace-relative name.
			_workspacepathLength = workspace.Length + 1;
		}
		
		public void UpdateElementStatus(string modifiedelem)
		{
			ALMEngineServices.Instance.UpdateElementStatus(modifiedelem);
		}

		public bool IsControlled()
		{
			return true;
		}
		
		public void AddFilesToStorage(IList<string> files)
		{
			IList<string> list = new List<string>();

			foreach(string file in files)
			{
				// Assumes every file lies under the workspace; a shorter path throws
				// ArgumentOutOfRangeException.
				string adelefile = file.Substring(_workspacepathLength);
				if(ALMEngineUI.ALMmkelem_UI(adelefile))
					list.Add(adelefile);
			}

			// The batch update runs only if at least one element was accepted by the UI step.
			if(list.Count>0)
				ALMEngineServices.Instance.AddFilesToStorage(list);
		}

		/// <summary>
		/// Checks that a file has been successfully renamed in ALM.
		/// </summary>
		/// <param name="strOldName">original filename</param>
		/// <param name="strNewName">new filename</param>
		public bool RenameFileInStorage(string strOldName, string strNewName)
		{
			if(strOldName == null)
				throw new ArgumentNullException("strOldName");
			if(strNewName == null)
				throw new ArgumentNullException("strNewName");
			bool isRenamed = false;

			// get file names in adele format
			string oldfile = strOldName.Substring(_workspacepathLength);
			string newfile = strNewName.Substring(_workspacepathLength);

			// Update in ALM
			if(!String.IsNullOrEmpty(ALMEngineUI.ALMmv_UI(strOldName, strNewName)))
			{ // modify ALM dictionary
				if (_dico != null)
				{
					oldfile = oldfile.Trim();
					newfile = newfile.Trim();
					// Add throws if the new name is already a key, and the indexer throws if the
					// old name is absent; both happen before Remove, so a failure leaves the old
					// entry in place.
					ALMEngineServices.Instance._ALMDico.Add(newfile, ALMEngineServices.Instance._ALMDico[oldfile]);
					ALMEngineServices.Instance._ALMDico.Remove(oldfile);
				}
				isRenamed = true;
			}

			return isRenamed;
		}

		/// <summary>
		/// returns filename in adele format (args: filename is dos format)
		/// </summary>
		private string GetAdeleName(string filename)
		{
			if(filename == null)
				throw new ArgumentNullException("filename");
			// Names no longer than the workspace prefix are returned unchanged instead of
			// throwing.
			if ((_workspacepathLength>0)&&(_workspacepathLength<filename.Length))
				return filename.Substring(_workspacepathLength);
			else
				return filename;
		}
		
		/// <summary>
		/// Gets the ALM checkout status of the file
		/// </summary>
		/// <param name="filename">file for which management mode is requested</param>
		public ALMSourceControlStatus GetFileStatus(string filename)
		{
			if(filename == null)
				throw new ArgumentNullException("filename");
			// gets file name in adele format
			filename = GetAdeleName(filename);
			// get file status
            filename = filename.Trim();
            // Names absent from the dictionary count as uncontrolled rather than raising a lookup
            // error.
            return !ALMEngineServices.Instance._ALMDico.ContainsKey(filename) ? ALMSourceControlStatus.scsUncontrolled : ALMEngineServices.Instance._ALMDico[filename];
		}

		// Removes a file from the ALM storage
		public void RemoveFile(string filename)
		{
			if(filename == null)
				throw new ArgumentNullException("filename");
			string adelefile = filename.Substring(_workspacepathLength);
			// The dictionary entry is dropped only after the remove command succeeds.
			if (!ALMEngineUI.ALMrm_UI(filename, false))
				return;
			
			if (ALMEngineServices.Instance._ALMDico != null)
				ALMEngineServices.Instance._ALMDico.Remove(adelefile.Trim());
		}
	}
}
