/*
 * Builds a WinForms dialog at runtime from an action's parameter list, with one label and one
 * input row for each parameter. A parameter of type xs:dateTime gets a date picker, a parameter
 * with options gets a combo box, and anything else gets a multiline text box. On OK, the action
 * URL is extended with a query string built from the controls' values and posted through
 * WlmCommands.WlmPost_getAttributes. The object whose id appears in the URL is then refreshed, and
 * for an incident so are its bug children. Controls are matched to parameters only by list index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// A Dialog Box to enter the parameters for a command knowing the name and types of the parameters
    /// </summary>
    public class NativeCommandDialog : Form
    {
        #region Fields

        /// <summary>
        /// Index-aligned with _ctrlList: entry i of each describes the same parameter, and the OK
        /// handler depends on this.
        /// </summary>
        private readonly List<ActionParam> _paramList;
        private readonly string _url;
        private Button _okBtn;
        private Button _cancelBtn;
        private ToolTip _toolTip;
        private readonly List<Control> _ctrlList = new List<Control>();
        private IContainer components = null;

        #endregion

        /// <summary>
        /// Function constructor
        /// </summary>
        /// <param name="action">The action to execute on the OK button</param>
        public NativeCommandDialog(WlmAction action)
        {
            var name = action.Name;
            _paramList = action.ParamList;
            _url = action.Url;
            
            Log.HistoryLog("command", "NativeCommand");
            InitializeComponent();
            // Height is 120 pixels plus 50 per parameter row, so three parameters give 270; the
            // buttons are anchored bottom-right and follow the new size.
            ClientSize = new Size(500, _paramList.Count*50 + 120);
            Text = name;


            WlmObject currentObject = GetCurrentObject();
            // When there is no Title, the label falls back to the name followed by the
            // description. An action whose URL names no loaded object gets no title label.
            if (null != currentObject)
            {
                var titleLabel = new Label { Location = new Point(20, 20), Text = String.IsNullOrEmpty(currentObject.Title) ? currentObject.Name + " " + currentObject.Description : currentObject.Title, Width = 400 };
                Controls.Add(titleLabel);
            }

            for (int i = 0; i < _paramList.Count; i++)
            {
                var param = _paramList[i];
                // Row i sits at y = 20 + (i + 1) * 50, so the first row is at 70 and y = 20 is
                // left for the title label.
                var plabel = new Label
                {
                    Location = new Point(20, 20 + (i + 1)*50),
                    Text = Utility.Beautify(param.Name)
                };
                Controls.Add(plabel);
                // Create the control to enter the parameter value
                Control ctrl;
                // By default use as a TextBox control
                if ("xs:dateTime".Equals(param.Type))
                {
                    ctrl = new DateTimePicker();
                }
                else if (null != param.Options && 0!=param.Options.Count)
                {
                    var box = new ComboBox();
                    ctrl = box;
                    foreach (string item in param.Options) box.Items.Add(item);                    
                }
                else
                {
                    // Any type other than xs:dateTime or xs:string without options shows a message
                    // but still gets a text box.
                    if (!"xs:string".Equals(param.Type))MessageBox.Show(string.Format("unknown type : {0}", param.Type));
                    var textBox = new TextBox();
                    ctrl = textBox;
                    textBox.Multiline = true;
                }
                ctrl.Location = new Point(200, 20 + (i + 1)*50);
                ctrl.Size = new Size(250, 45);
                ctrl.Text = "";
                ctrl.TabIndex = i;
                Controls.Add(ctrl);
                _ctrlList.Add(ctrl);
                if (!String.IsNullOrEmpty(param.Doc))
                {
                    var tip = param.Doc;
                    // Each period in the doc text becomes a line break in the tooltip, which is
                    // shared by the input control and its label.
                    tip = tip.Replace(".","\r\n");
                    _toolTip.SetToolTip(ctrl, tip);
                    _toolTip.SetToolTip(plabel, tip);
                }
            }
        }
        
        /// <summary>
        /// The title of the dialog box
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        #region Handlers

        /// <summary>
        /// Executed on the OK button.
        /// </summary>
        void _okBtn_Click(object sender, EventArgs e)
        {
            try
            {
                string url = _url;
                // Construct the url to execute with all the parameters
                for (int i = 0; i < _paramList.Count; i++)
                {
                    // The first parameter is prefixed with "?" and the rest with "&", so
                    // parameters a and b give URL?a=1&b=2.
                    url += (i ==0 ? "?" : "&");
                    var param = _paramList[i];
                    string value;
                    if (_ctrlList[i] is DateTimePicker)
                    {
                        var dt = _ctrlList[i] as DateTimePicker;
                        // Date pickers are converted with TimeConversions.DateTime2String; every
                        // other control contributes its Text.
                        value = TimeConversions.DateTime2String(dt.Value);
                    }
                    else value = _ctrlList[i].Text;
                    // Only the value is URL-encoded; the parameter name is appended as it is.
                    url += param.Name+"=" + HttpUtility.UrlEncode(value);
                }
                WlmObject freshCreatedObject;
                // A failed post shows a message, but the refresh below still runs.
                if (!WlmCommands.WlmPost_getAttributes(url, "", out freshCreatedObject))
                    MessageBox.Show(Resources.NativeCommandDialog__okBtn_Click_Problem_with_the_command);
                // Update dependant 
                //for Incident 
                // - use case : the command created a new defect we should redraw the incident Children
                WlmObject currentObject = GetCurrentObject();
                // If the URL contains no matching id, no object is refreshed.
                if (null == currentObject) return;
                currentObject.Update();
                if (currentObject is WlmIncident)
                {
                    foreach (WlmObject freshChild in currentObject.Children)
                        if (freshChild is WlmBug) freshChild.Update();
                }
            }
            catch(Exception ex){Log.MessageNReportLog(ex);}
        }
        #endregion

        private WlmObject GetCurrentObject()
        {
            WlmObject foundObject = null;
            var regDbId = @"/([0-9.]+.[0-9.]+.[0-9.]+.[0-9.]+)/";
            Match match = new Regex(regDbId).Match(_url);
            if (match.Success)
            {
                var dbid = match.Groups[1].Value;
                foundObject = WlmObjectManager.Instance.GetObject(dbid);
            }
            return foundObject;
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
        /// Designer layout; the constructor overrides the client size and adds the parameter rows
        /// afterward.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._okBtn = new System.Windows.Forms.Button();
            this._cancelBtn = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _okBtn
            // 
            this._okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okBtn.Location = new System.Drawing.Point(116, 227);
            this._okBtn.Name = "_okBtn";
            this._okBtn.Size = new System.Drawing.Size(75, 23);
            this._okBtn.TabIndex = 0;
            this._okBtn.Text = "OK";
            this._okBtn.UseVisualStyleBackColor = true;
            this._okBtn.Click += new System.EventHandler(this._okBtn_Click);
            // 
            // _cancelBtn
            // 
            this._cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.Location = new System.Drawing.Point(197, 227);
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.Size = new System.Drawing.Size(75, 23);
            this._cancelBtn.TabIndex = 1;
            this._cancelBtn.Text = "Cancel";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // NativeCommandDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this._cancelBtn);
            this.Controls.Add(this._okBtn);
            this.Name = "NativeCommandDialog";
            this.Text = "NativeCommandDialog";
            this.ResumeLayout(false);

        }
    }
}
