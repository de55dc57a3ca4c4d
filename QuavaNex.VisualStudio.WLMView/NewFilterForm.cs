/*
 * A WinForms dialog that hosts NewFilterControl through an ElementHost so the user can choose
 * which attributes become filters. The constructor sorts each selectable attribute by type and
 * keeps dates, attributes already in use, and those whose values vary enough. On OK the caller's
 * filter list is edited in place: a filter is created for each newly checked name, and every
 * filter whose name is no longer checked is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
	/// A Windows form enabling to add one or more new filter to the wlmview
    /// It displays a panel with all possible filters and allows to pick one or more of them
	/// </summary>
    public class NewFilterForm : Form
    {
        private List<WlmFilter> _filterList;
        private NewFilterControl _filterControl;

        // All other filters currently added
        private Hashtable _usedFilters = new Hashtable();

        private Label label1;
        private Button _btnOK;
        private Button _btnCancel;
        private ElementHost _elementHost;
        private IContainer components = null;

        /// <summary>
		/// constructor
		/// </summary>
		/// <param name="selectableAttr">the list of possible filters</param>
		/// <param name="filterList">user defined filters currently added</param>
		public NewFilterForm(IEnumerable<WlmFilterName> selectableAttr, List<WlmFilter> filterList)
        {
			InitializeComponent();
            _filterList = filterList;
            // Only key presence matters; the value 1 is a marker, and keys are the filters'
            // WlmFilterName objects.
            foreach (WlmFilter filter in filterList) _usedFilters[filter.Name] = 1;

			var numFilters = new List<WlmFilterName>();
            var dateFilters = new List<WlmFilterName>();
            var stringFilters = new List<WlmFilterName>();

            // Create the left panel with all possible fillters
            // separated by date, numeric and others
            foreach (WlmFilterName wlmAttr in selectableAttr)
            {
                var type = WlmObjectManager.Instance.GetAttributeType(wlmAttr.InternalName);
                Hashtable vals;
                int sameval;
                WlmObjectManager.Instance.GetAttributeValues(wlmAttr.InternalName, out vals, out sameval);
                var noval = vals.ContainsKey("-");
                var emptyvals = vals.ContainsKey("empty");
                // Kept when the type is Date, the attribute is already used, or it has several
                // values that are not just "-" and "empty", and the distinct count plus the "-"
                // count is below sameval; for example, 3 values with "-" counted 4 and sameval 10
                // gives 7 < 10, so it is kept.
                if (AttributeType.Date==type
                    || _usedFilters.ContainsKey(wlmAttr)
                    || ( (vals.Count>1)  &&(!((vals.Count==2) && noval && emptyvals))
                    && ( (vals.Count+(noval?(int)(vals["-"]):0)) < sameval)))
                {
                    switch(type)
                    {
                        case AttributeType.Date:
                            dateFilters.Add(wlmAttr);
                            break;
                        case AttributeType.Int:
                        case AttributeType.Float:
                            numFilters.Add(wlmAttr);
                            break;
                        case AttributeType.String:
                            stringFilters.Add(wlmAttr);
                            break;
                        // Any other type shows its internal name in a message and is left out of
                        // every group.
                        default:
                            MessageBox.Show(wlmAttr.InternalName);
                            break;
                    }
                }
            }
			// Add this control to the host
            _filterControl = new NewFilterControl(dateFilters, stringFilters, numFilters, _usedFilters) ;
			_elementHost.Child = _filterControl;
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                Log.HistoryLog("command", "AddFilter");
                // Collect the selected filters
                var checkedNames = new List<WlmFilterName>();
                // Boxes whose Tag is not a WlmFilterName yield null and are skipped.
                foreach (WlmFilterName wlmFilter in _filterControl.CheckedItems)
                {
                    if (null == wlmFilter) continue;
                    checkedNames.Add(wlmFilter);
                    // Create a new filter and add it to our global filter list
                    if (!_usedFilters.ContainsKey(wlmFilter))
                    {
                        var type = WlmObjectManager.Instance.GetAttributeType(wlmFilter.InternalName);
                        if (AttributeType.Date == type)
                            _filterList.Add(new WlmDateFilter(wlmFilter));
                        else _filterList.Add(new WlmStringAttrFilter(wlmFilter));
                    }
                }
                // Remove from the global filter list the ones that has been unselected
                var toBeRemovedList = (from filter in _filterList
                                       where !checkedNames.Contains(filter.Name)
                                       select filter).ToList();
                // The query above is turned into a list before removal, so _filterList is not
                // modified while it is being enumerated.
                foreach (var toBeRemoved in toBeRemovedList) _filterList.Remove(toBeRemoved);
            }
            catch (Exception ex)
            {
                // Errors are logged, and the OK button's DialogResult still closes the form.
                Log.MessageNReportLog(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the hosted WPF control is attached later by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select the filters to add";
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(113, 436);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 2;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(194, 436);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 3;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _elementHost
            // 
            this._elementHost.Location = new System.Drawing.Point(13, 24);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(256, 406);
            this._elementHost.TabIndex = 4;
            this._elementHost.Child = null;
            // 
            // NewFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(281, 471);
            this.Controls.Add(this._elementHost);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewFilterForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Define your own filters";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
