using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Summary description for PropertyDefinition.
    /// </summary>
    public class PropertyDefinition
    {
        /// <summary>
        /// Construct a new instance. Encapsulate propertyDefinition <paramref name="name"/> and <paramref name="type"/>.
        /// </summary>
        protected PropertyDefinition(string name, Type type, string category, bool isReadOnly)
            : this(name, type.AssemblyQualifiedName, category, null, "", isReadOnly)
        {
        }

        /// <summary>
        /// Construct a new instance. Encapsulate propertyDefinition <paramref name="name"/> and <paramref name="type"/>.
        /// </summary>
        private PropertyDefinition(string name, string type, string category, string description, object defaultValue, bool isReadOnly)
        {
            // Every instance ends here. The protected overload passes a null description and an
            // empty-string default value.
            Name = name;
            TypeName = type;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
            // Attributes is always null for instances built by these constructors.
            Attributes = null;
            _isReadOnly = isReadOnly;
        }

        /// <summary>
        /// Construct a new instance.  Encapsulates a propertyDefinition <paramref name="name"/> and <paramref name="type"/>
        /// </summary>
        /// <param name="name">A string containing the name of the propertyDefinition</param>
        private PropertyDefinition(string name, string type, string category, string description, object defaultValue, string editor, string typeConverter, bool isReadOnly)
            : this(name, type, category, description, defaultValue, isReadOnly)
        {
            // Editor and converter are kept as assembly-qualified names so they can be resolved
            // later with Type.GetType.
            EditorTypeName = editor;
            ConverterTypeName = typeConverter;
        }

        /// <summary>
        /// Construct a new instance. Encapsulate propertyDefinition <paramref name="name"/> and <paramref name="type"/>.
        /// </summary>
        public PropertyDefinition(string name, Type type, string category, string description, object defaultValue, Type editor, Type typeConverter, bool isReadOnly)
            : this(name, type.AssemblyQualifiedName, category, description, defaultValue, editor.AssemblyQualifiedName, typeConverter.AssemblyQualifiedName, isReadOnly)
        {
        }

        public Attribute[] Attributes { get; private set; }

        /// <summary>
        /// Get the <see cref="System.ComponentModel.CategoryAttribute"/> for the receiver's <see cref="PropertyDefinition"/>.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Get the name of the type converter to be used for the receiver's value.
        /// </summary>
        public string ConverterTypeName { get; protected set; }

        /// <summary>
        /// Get the <see cref="System.ComponentModel.DefaultValueAttribute"/> for the receiver's <see cref="PropertyDefinition"/>.
        /// </summary>
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Get the <see cref="string"/> representing the descriptive text associated with the receiver's <see cref="PropertyDefinition"/>.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Get the name of the editor type to be used for the receiver's value.
        /// </summary>
        public string EditorTypeName { get; private set; }

        /// <summary>
        /// Get the name of the receiver's <see cref="PropertyDefinition"/>.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Get the name of the type to be used for the receiver's value.
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// Fixed at construction, so there is no setter, not even a protected one.
        /// </summary>
        private readonly bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
        }
    }
}
