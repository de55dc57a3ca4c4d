/*
 * Defines a string-typed property whose allowed values come from a per-instance list, and a
 * converter that offers that list as the drop-down choices in a property grid. The definition
 * records the converter by its assembly-qualified name. The converter later finds the owning
 * definition by casting the context's property descriptor to PropertySpecDescriptor, and returns
 * its ValueList.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Summary description for PropertyDefOptions
    /// </summary>
    public class PropertyDefOptions : PropertyDefinition
    {
        /// <summary>
        /// Each string here will be shown in the 'stringList' drop-down
        /// </summary>
        public readonly List<string> ValueList = new List<string>();

        public PropertyDefOptions(string name, string category, bool isReadOnly)
            : base(name, typeof(string), category, isReadOnly)
        {
            ConverterTypeName = typeof(PropertyDefOptionsTypeConverter).AssemblyQualifiedName;
        }
    }

    public class PropertyDefOptionsTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context.PropertyDescriptor == null)
                return null;

            if (context.PropertyDescriptor.ComponentType == null)
                return null;

            // Null is returned for any other component type, so the casts below run only when this
            // name matches.
            if (context.PropertyDescriptor.ComponentType.Name != "PropertyDefOptions")
                return null;

            var spec = (PropertySet.PropertySpecDescriptor)context.PropertyDescriptor;
            var optionsDef = (PropertyDefOptions)spec.GetItem();

            return new StandardValuesCollection(optionsDef.ValueList);
        }
    }
}
