/*
 * Carries one PropertyDefinition together with a value through an event. The definition is fixed
 * at construction, while Value has a public setter and can change afterward.
 */
using System;

namespace QuavaNex.VisualStudio.WLMView
{
    public class PropertySpecEventArgs : EventArgs
    {
        private readonly PropertyDefinition _property;
        public PropertySpecEventArgs(PropertyDefinition property, object val)
        {
            _property = property;
            Value = val;
        }
        public PropertyDefinition Property
        {
            get
            {
                return _property;
            }
        }
        public object Value { get; set; }
    }
}
