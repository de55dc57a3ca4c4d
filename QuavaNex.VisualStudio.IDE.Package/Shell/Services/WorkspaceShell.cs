/*
 * Wraps the DTE and IVsShell services and keeps a dictionary of named service providers, one of
 * which can be marked current. LoadPackageExtensions reads package GUIDs from registry subkey
 * names and asks the shell to load each one. Setting CurrentServiceProvider stores the instance
 * and raises ServiceProviderChanged with the id found for it in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Services {
    /// <summary>
    /// Wrapper for DTE service.
    /// </summary>    
    public class WorkspaceShell : IWorkspaceShell {

        #region Fields

        private readonly DTE _dte;
        private readonly IVsShell _vsShell;
        /// <summary>
        /// Maps provider id to instance; keys are unique, so adding the same id twice throws.
        /// </summary>
        private readonly Dictionary<string, IServiceProvider> _serviceProvidersByGroup;
        /// <summary>
        /// Kept apart from the dictionary, so it may hold a provider that was never added, or null.
        /// </summary>
        private IServiceProvider _currentServiceProvider;
      
        #endregion

        #region Properties

        protected DTE Dte {
            get {
                return _dte;
            }
        }

        protected IVsShell VsShell {
            get {
                return _vsShell;
            }
        }

        private readonly string _registryKeyText = @"\QuavaNex\PackageExtensions\Workspace";

        public string RegistryKeyText {
            get {
                return _registryKeyText;
            }
        }

        private IDictionary<string, IServiceProvider> ServiceProvidersByGroup {
            get {
                return _serviceProvidersByGroup;
            }
        }             
        #endregion

        #region Constructors
        /// <summary>
        /// Both services are required; failing here lets every later member use them without null
        /// checks.
        /// </summary>
        public WorkspaceShell(DTE dte, IVsShell vsShell) {
            if(dte == null)
                throw new ArgumentNullException("dte");
            if (vsShell == null)
                throw new ArgumentNullException("vsShell");

            _dte = dte;
            _vsShell = vsShell;
            _serviceProvidersByGroup = new Dictionary<string, IServiceProvider>();
        }
        #endregion

        #region Public methods
        public void LoadPackageExtensions() {
            string registryRoot = Dte.RegistryRoot;
            // The key text begins with a backslash, so plain concatenation yields a subkey path
            // under the shell's registry root.
            string registryKeyText = registryRoot + RegistryKeyText;
            // Opened read-only under HKEY_LOCAL_MACHINE; a missing key returns null rather than
            // throwing.
            var registryKey = Registry.LocalMachine.OpenSubKey(registryKeyText);
            if (registryKey == null) {
                Trace.WriteLine(string.Format("Cannot open registry key: {0}.", registryKeyText));
                return;
            }

            // Only subkey names are used, each read as a package GUID; the key is closed before
            // any package loads.
            var packageGuidStrings = registryKey.GetSubKeyNames();
            registryKey.Close();
            foreach (var packageGuidString in packageGuidStrings) {
                // A subkey name that is not a valid GUID throws FormatException here, which ends
                // the loop for the remaining names.
                Guid packageGuid = new Guid(packageGuidString);
                IVsPackage package;
                // A failed load is only traced, so one package that cannot load does not stop the
                // others.
                int loadResult = VsShell.LoadPackage(ref packageGuid, out package);
                if (loadResult != VSConstants.S_OK)
                    Trace.WriteLine(String.Format("Cannot load package: {0}.", packageGuid));
            }
        }
        #endregion

        #region Service providers

        /// <summary>
        /// Occurs when the <see cref="CurrentServiceProvider"/> has changed.
        /// </summary>
        public event EventHandler<ServiceProviderChangedEventArgs> ServiceProviderChanged;

        /// <summary>
        /// Raises the <see cref="ServiceProviderChanged"/> event.
        /// </summary>
        protected void OnServiceProviderChanged(IServiceProvider serviceProviderInstance, string serviceProviderId) {
            // Copied to a local so the null check and the call use the same delegate list even if
            // a handler unsubscribes in between.
            var handler = ServiceProviderChanged;
            if (handler == null)
                return;

            var args = new ServiceProviderChangedEventArgs(serviceProviderInstance, serviceProviderId);

            handler(this, args);
        }

        /// <summary>
        /// Gets or sets the service provider that provides the active service chain.
        /// </summary>
        public IServiceProvider CurrentServiceProvider {
            get {
                return _currentServiceProvider;
            }
            set {
                _currentServiceProvider = value;
                // The id comes from a reverse lookup by value; a provider never added, null
                // included, goes out with a null id. The event fires even when the value is
                // unchanged.
                OnServiceProviderChanged(CurrentServiceProvider, ServiceProvidersByGroup.Where(x => Equals(x.Value, CurrentServiceProvider)).Select(y => y.Key).FirstOrDefault());
            }
        }
        
        /// <summary>
        /// A null id makes Dictionary.Add throw ArgumentNullException; a duplicate id throws
        /// ArgumentException.
        /// </summary>
        public void AddServiceProvider(string providerId, IServiceProvider providerInstance) {
            if (providerInstance == null) 
                throw new ArgumentNullException("providerInstance");
            ServiceProvidersByGroup.Add(providerId, providerInstance);
        }

        /// <summary>
        /// Removing an unknown id does nothing, and the current provider is left as it is even if
        /// it was this one.
        /// </summary>
        public void RemoveServiceProvider(string providerId) {
            if (providerId == null) 
                throw new ArgumentNullException("providerId");
            ServiceProvidersByGroup.Remove(providerId);
        }

        public IServiceProvider GetServiceProvider(string providerId) {
            if (providerId == null) 
                throw new ArgumentNullException("providerId");
            // An unknown id throws KeyNotFoundException rather than returning null.
            return ServiceProvidersByGroup[providerId];
        }
        #endregion
    }
}
