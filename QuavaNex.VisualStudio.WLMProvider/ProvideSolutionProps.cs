using System;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;

namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// AllowMultiple lets one package register several solution property names, each with its own
    /// key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    internal sealed class ProvideSolutionProps : RegistrationAttribute
    {
        readonly string _propName;
        public ProvideSolutionProps(string propName)
        {
            _propName = propName;
        }

        private String PropName { get { return _propName; } }

        // Called to register this attribute with the given context.  The context
        // contains the location where the registration inforomation should be placed.
        // It also contains other information such as the type being registered and path information.
        public override void Register(RegistrationContext context)
        {
            // A null context is rejected before Log or ComponentType are read.
            if (context == null) throw new ArgumentNullException("context");

            context.Log.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "ProvideSolutionProps: ({0} = {1})", context.ComponentType.GUID.ToString("B"), PropName));

            // Create the key SolutionPersistence\{PropName}
            using (Key key = context.CreateKey(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}\{1}", "SolutionPersistence", PropName)))
            {
                // The default value of SolutionPersistence\{PropName} holds the package GUID in
                // braces ("B" format), so the shell can find which package reads and writes that
                // section of the solution file.
                key.SetValue(String.Empty, context.ComponentType.GUID.ToString("B"));
            }
        }

        // Remove the solution persistence key.
        public override void Unregister(RegistrationContext context)
        {
            // Unregister must build the same path as Register, or the key is left behind.
            context.RemoveKey(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}\{1}", "SolutionPersistence", PropName));
        }
    }
}
