/*
 * Describes one named attribute of a WLM object: its raw value, an optional localized value shown
 * in its place, and a display name that falls back to a beautified form of the name. It also
 * carries flags and grouping for a properties panel. Value, IntlValue and Options can only be set
 * through the constructors, while the other properties stay writable, and OriginObject and
 * OriginName record where the attribute came from.
 */
using System.Collections.Generic;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmAttribute
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private readonly string _displayName;

        /// <summary>
        /// Computed on every read, so when no display name was given, a rename through Name also
        /// changes what is shown.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (null != _displayName)
                    return _displayName;
                return Utility.Beautify(_name);
            }
        }

        private bool _isEditable;

        public bool Editable
        {
            get => _isEditable;
            set => _isEditable = value;
        }

        private bool _hidden;

        public bool Hidden
        {
            get => _hidden;
            set => _hidden = value;
        }

        private AttributeType _type;

        public AttributeType Type
        {
            get => _type;
            set => _type = value;
        }

        private string _category;

        /// <summary>
        /// For display purpose in properties panel
        /// </summary>
        public string Category
        {
            get => _category;
            set => _category = value;
        }

        private string _value;

        public string Value
        {
            get => _value;
            private set => _value = value;
        }

        private string _intlValue;

        public string IntlValue
        {
            get => _intlValue;
            private set => _intlValue = value;
        }

        /// <summary>
        /// Any non-null IntlValue wins, even an empty one; only a null one falls back to Value.
        /// </summary>
        public string DisplayValue
        {
            get {
                if (IntlValue != null)
                    return IntlValue;
                return Value;
            }
        }

        private List<WlmAttribute> _options;

        public List<WlmAttribute> Options
        {
            get => _options;
            private set => _options = value;
        }

        private WlmObject _originObject;

        public WlmObject OriginObject
        {
            get => _originObject;
            set => _originObject = value;
        }

        private string _originName;

        public string OriginName
        {
            get => _originName;
            set => _originName = value;
        }

        #region Constructor

        /// <summary>
        /// Both public constructors pass false for editable, so Editable starts false and only its
        /// setter turns it on.
        /// </summary>
        private WlmAttribute(string name, string displayName, string category,
            string value, string intlValue, List<WlmAttribute> options, bool isEditable)
        {
            _name = name;
            _displayName = displayName;
            Value = value;
            IntlValue = intlValue;
            Options = options;
            Editable = isEditable;
            Category = category; //used for attribute grouping in Attributes Panel
        }

        /// <summary>
        /// With only a name and a value, the display name, category, localized value and options
        /// are all null, so DisplayName is Beautify(name) and DisplayValue is the raw value.
        /// </summary>
        public WlmAttribute(string name, string value)
            : this(name, null, null, value, null, null, false)
        {
        }

        public WlmAttribute(string name, string displayName,
            string value, string intlValue, List<WlmAttribute> options)
            : this(name, displayName, null, value, intlValue, options, false)
        {
        }

        #endregion
    }
}
