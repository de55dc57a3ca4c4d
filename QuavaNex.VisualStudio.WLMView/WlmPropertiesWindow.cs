/*
 * Feeds a property grid with the attributes of one object and writes grid edits back to it. Fill
 * builds a fresh PropertySet from the object's visible attributes, wires GetValue and SetValue to
 * it, and hands it to UpdateDelegate; Clear hands over null instead. Two tables shared by these
 * methods map the grid's display names to attribute keys and the keys to display values, and Fill
 * rebuilds both each time. After an edit, SetValue calls Fill again, so the grid is rebuilt from
 * the object's state after the modification.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;
using System.Windows;

using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;

using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    /// The Leatest Property Grid want its value be assigned when call it update delegate
    public static class WlmPropertiesWindow
    {
        #region delegates

        /// <summary>
        /// The object last passed to Fill; SetValue edits it and Refresh rebuilds from it.
        /// </summary>
        private static WlmObject _currentObject;
        /// <summary>
        /// Maps each attribute key to its display value, for non-hidden attributes only.
        /// </summary>
        private static Hashtable _attributeValues;
        /// <summary>
        /// Maps each display name to an attribute key; when two attributes share a display name,
        /// only one key is kept.
        /// </summary>
        private static Hashtable _displayNames;
        private static PropertySet _propertySet;
 
        /// <summary>
        /// Receives the new PropertySet, or null to empty the grid. While it is unset, Fill and
        /// Clear update state without showing anything.
        /// </summary>
        private static UpdatePropertyWindowDelegate _updateDelegate;

        public static UpdatePropertyWindowDelegate UpdateDelegate { get { return _updateDelegate; } set { _updateDelegate = value; } }

        #endregion

        /// <summary>
        /// Property grid read callback. The grid supplies the display name, which _displayNames
        /// maps back to the attribute key used in _attributeValues.
        /// </summary>
        private static void GetValue (object sender, PropertySpecEventArgs e)
        {
            try
            {
                // Names that were not recorded by the last Fill leave e.Value untouched.
                string atName = e.Property.Name;
                if (null == atName || !_displayNames.Contains (atName))
                    return;

                var val = (string) _attributeValues[_displayNames[atName]];
                if (null == val)
                {
                    e.Value = null;
                    return;
                }
                // A value containing a timestamp of the form year-month-day, T,
                // hours:minutes:seconds, with a year from 2000 to 2099, is returned as a DateTime;
                // any other value goes through GetDisplayFormat.
                var cr = new Regex ("(20[0-9][0-9]-[0-9][0-9]-[0-9][0-9])T([0-9][0-9]:[0-5][0-9]:[0-5][0-9]).*");
                Match match = cr.Match (val);

                if (match.Success)
                    e.Value = TimeConversions.String2DateTime (val);
                else
                    e.Value = GetDisplayFormat((String) _displayNames[atName], val); 
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private static void SetValue (object sender, PropertySpecEventArgs e)
        {
            try
            {
                // Objects without a TypeTag are not edited, and the grid is not refreshed either.
                if (null == _currentObject.TypeTag)
                    return;

                string key = (string)_displayNames[e.Property.Name];
                var at = _currentObject.GetAttribute (key);
                // Only Date and String attributes produce a new value. For other types nothing is
                // modified, but the grid is still rebuilt below.
                string newVal = null;
                if (AttributeType.Date.Equals (at.Type))
                    newVal = TimeConversions.DateTime2String ((DateTime) e.Value);
                else if (AttributeType.String.Equals (at.Type))
                    newVal = e.Value.ToString();
              
                // A ModifyAttribute result other than 0 shows an error naming the key; a result of
                // 0 writes the edit to the history log.
                if (null != newVal && 0 != _currentObject.ModifyAttribute (key, newVal))
                    MessageBox.Show (WLMView_Resources.Cannot_modify_ + key + WLMView_Resources._attribute);
                else if (null != newVal)
                    Log.HistoryLog ("command", "AttributeModification");

                // Rebuilding replaces the PropertySet, so the grid shows the value as stored on
                // the object rather than the raw edit.
                Fill (_currentObject);
                WlmExplorerContentControl.Instance.DrawView ();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        /// <summary>
        /// For attributes the object manager types as Date, a timestamp value is cut to its date
        /// and time joined by a space, dropping the T and anything after the seconds. All other
        /// values come back unchanged.
        /// </summary>
        private static string GetDisplayFormat(String prop, String value)
        {
            AttributeType type = WlmObjectManager.Instance.GetAttributeType(prop);
            if (AttributeType.Date == type)
            {

                var cr = new Regex("(20[0-9][0-9]-[0-9][0-9]-[0-9][0-9])T([0-9][0-9]:[0-5][0-9]:[0-5][0-9]).*");
                Match match = cr.Match(value);
                if (match.Success)
                    return match.Groups[1].Value + " " + match.Groups[2].Value;
            }

            return value;
        }

        /// <summary>
        /// With no current object, this clears the grid.
        /// </summary>
        public static void Refresh()
        {
            Fill(_currentObject);
        }
        
        /// <summary>
        /// Rebuilds the grid for an object, or clears it on null. Handlers are attached to a new
        /// PropertySet each call, so stale sets stop receiving edits once replaced. Errors are
        /// reported silently and clear the grid, so no earlier object's grid stays shown;
        /// _currentObject is still updated.
        /// </summary>
        public static void Fill (WlmObject wlmObject)
        {
            if (null == wlmObject)
                Clear();
            else
            {
                try
                {
                    _attributeValues = new Hashtable ();
                    _displayNames = new Hashtable();
                    _propertySet = new PropertySet (wlmObject.Type);
    
                    //fill the hash tables. There two are necessary, because (surprise!) the display name does not
                    //identify the element in wlmObject.AttributeHt 
                    foreach (object obj in wlmObject.AttributeHt.Keys)
                    {
                        var key = (string) obj;
                        WlmAttribute at = wlmObject.GetAttribute (key);

                        // Hidden attributes get no entry in either table, so the grid neither
                        // shows nor edits them.
                        if (at.Hidden)
                            continue;

                        _attributeValues[key] = at.DisplayValue;
                    }

                    // Handlers are attached before the properties are added and before the set is
                    // handed over, so the grid's first read can already resolve names.
                    _propertySet.GetValue += GetValue;
                    _propertySet.SetValue += SetValue;

                    foreach (object obj in _attributeValues.Keys)
                    {
                        var key = (string) obj;
                        WlmAttribute at = wlmObject.GetAttribute (key);
                        string cat = at.Category ?? "General";
                        // A blank display name falls back to the attribute key.
                        string displayName = !String.IsNullOrWhiteSpace (at.DisplayName) ? at.DisplayName : key;
                        _displayNames[displayName] = key;
                        var atValue = (string) _attributeValues[key];
                        PropertyDefinition pDef = null;
                        // Editable attributes with options become a choice list of their options'
                        // IntlValue texts. This branch adds its definition directly and leaves
                        // pDef null.
                        if (at.Editable && at.Options != null && at.Options.Count > 0)
                        {
                            var optionsDef = new PropertyDefOptions (displayName, cat, false);
                            foreach (WlmAttribute attrOption in at.Options)
                                optionsDef.ValueList.Add (attrOption.IntlValue);
                            _propertySet.Properties.Add(optionsDef);
                        }
                        else if (at.Type.Equals (AttributeType.Date))
                        {
                            // A 25-character value is taken to be a timestamp with an offset whose
                            // '+' became a space; the '+' is restored before parsing. A date with
                            // no value is shown empty.
                            if (null != atValue && atValue.Length == 25)
                                atValue = atValue.Replace (' ', '+');

                            // An empty value gives a null date. A value that DateTime.Parse
                            // rejects throws, and the catch below clears the whole grid.
                            DateTime? value = String.IsNullOrEmpty (atValue) ? (DateTime?) null : DateTime.Parse (atValue);

                            pDef = new PropertyDefinition (displayName, typeof (DateTime), cat, null, value,
                                                           typeof (DateTimeEditor), typeof (System.ComponentModel.DateTimeConverter), !at.Editable); //read only
                        }
                        else
                        {
                            // Non-date attributes, including attributes with options that are not
                            // editable, are shown as text and are read-only when the attribute is
                            // not editable.
                            atValue = GetDisplayFormat(key, atValue);

                            pDef = new PropertyDefinition (displayName, typeof (string), cat, null, atValue,
                                                           typeof (MultilineStringEditor), typeof (System.ComponentModel.StringConverter), !at.Editable); //read only
                        }

                        if (null != pDef)
                            _propertySet.Properties.Add (pDef);
                    }

                    if (_updateDelegate != null)
                        _updateDelegate (_propertySet);
                }
                catch (Exception ex)
                {
                    Log.SilentReport (ex);
                    Clear();
                }
            }

            _currentObject = wlmObject;
        }

        public static void Clear()
        {
            if (_updateDelegate != null)
                _updateDelegate (null);
            _currentObject = null;
        }
    }
}
