/*
 * Presents a runtime list of PropertyDefinition entries to TypeDescriptor consumers such as the
 * Properties window as if they were real properties. GetProperties wraps each definition in a
 * PropertySpecDescriptor that points back to the set. Reading a value raises the set's GetValue
 * event and writing raises SetValue, so the data lives with whoever handles those events, not in
 * the set. GetPropertyOwner returns the set itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// What the Properties window shows for an object: one property for each definition of the
    /// list, whose value is read through GetValue and whose edits go out through SetValue.
    /// </summary>
    public class PropertySet : CustomTypeDescriptor
    {
        private readonly string _typeName;

        public PropertySet(string typeName)
        {
            _typeName = typeName;
            Properties = new List<PropertyDefinition>();
        }

        public List<PropertyDefinition> Properties { get; private set; }

        public event PropertyEventHandler GetValue;

        public event PropertyEventHandler SetValue;

        public override string GetClassName()
        {
            return _typeName;
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var descriptors = new List<PropertyDescriptor>();
            // Descriptors are built anew on each call, so definitions added to Properties later
            // appear the next time the properties are asked for.
            foreach (var definition in Properties)
                descriptors.Add(new PropertySpecDescriptor(definition, this));
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        /// <summary>
        /// A property of the set, described by its definition.
        /// </summary>
        public class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyDefinition _item;
            private readonly PropertySet _set;

            public PropertySpecDescriptor(PropertyDefinition item, PropertySet set)
                : base(item.Name, GetAttributes(item))
            {
                _item = item;
                _set = set;
            }

            private static Attribute[] GetAttributes(PropertyDefinition item)
            {
                // The definition's own attributes come first, then its category, description and
                // read-only flag. Editor and converter attributes are added only when named, and
                // are given by type name.
                var attributes = new List<Attribute>(item.Attributes ?? new Attribute[0])
                {
                    new CategoryAttribute(item.Category),
                    new DescriptionAttribute(item.Description),
                    new ReadOnlyAttribute(item.IsReadOnly)
                };
                if (item.EditorTypeName != null)
                    attributes.Add(new EditorAttribute(item.EditorTypeName, typeof(UITypeEditor)));
                if (item.ConverterTypeName != null)
                    attributes.Add(new TypeConverterAttribute(item.ConverterTypeName));
                return attributes.ToArray();
            }

            public object GetItem()
            {
                return _item;
            }

            public override Type ComponentType
            {
                get { return _item.GetType(); }
            }

            public override bool IsReadOnly
            {
                get { return _item.IsReadOnly; }
            }

            public override Type PropertyType
            {
                // Type.GetType finds a name that is not assembly-qualified only in the calling
                // assembly and mscorlib; a name it cannot resolve yields null.
                get { return Type.GetType(_item.TypeName); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Returning false here and from CanResetValue means the grid offers no reset and shows
            /// no value as changed from its default.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // The value starts as the definition's DefaultValue, and a GetValue handler can
                // replace e.Value. With no handler the default is returned, so a definition with
                // default 0 and no subscriber reads as 0.
                var e = new PropertySpecEventArgs(_item, _item.DefaultValue);
                if (null != _set.GetValue)
                    _set.GetValue(_set, e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                // With no SetValue handler the edit is dropped, and the next read goes through
                // GetValue as before.
                if (null != _set.SetValue)
                    _set.SetValue(_set, new PropertySpecEventArgs(_item, value));
            }
        }
    }
}
