/*
 * Shows a small form with one text box and an OK button, and exposes the box's contents through
 * EditedField. The constructor builds the controls before it sets the caption and the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.WLMView
{
    public class OneFieldDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sealed so that the constructor's assignment to Text cannot reach an override in a
        /// derived class.
        /// </summary>
        public sealed override string Text { get { return base.Text; } set { base.Text = value; } }
        /// <summary>
        /// Reads and writes the text box directly, with no separate backing field.
        /// </summary>
        public string EditedField { get { return _textBox.Text; } private set { _textBox.Text = value; } }

        private System.Windows.Forms.Button _OKButton;
        private System.Windows.Forms.TextBox _textBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public OneFieldDialog(string title, string field, string fieldInitialValue)
        {
            // Must run first, because it creates _textBox, which the next lines write to.
            InitializeComponent();

            this.Text = title;
            this._textBox.Text = field;

            this.EditedField = fieldInitialValue;
        }

        private void _OKButton_Click_1(object sender, EventArgs e)
        {
            // Closes the form; the button's DialogResult is also set to OK.
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._OKButton = new System.Windows.Forms.Button();
            this._textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _OKButton
            // 
            this._OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._OKButton.Location = new System.Drawing.Point(205, 55);
            this._OKButton.Name = "_OKButton";
            this._OKButton.Size = new System.Drawing.Size(75, 23);
            this._OKButton.TabIndex = 0;
            this._OKButton.Text = "OK";
            this._OKButton.UseVisualStyleBackColor = true;
            this._OKButton.Click += new System.EventHandler(this._OKButton_Click_1);
            // 
            // _textBox
            // 
            this._textBox.Location = new System.Drawing.Point(13, 13);
            this._textBox.Name = "_textBox";
            this._textBox.Size = new System.Drawing.Size(267, 20);
            this._textBox.TabIndex = 1;
            // 
            // OneFieldDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 87);
            this.Controls.Add(this._textBox);
            this.Controls.Add(this._OKButton);
            this.Name = "OneFieldDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "OneFieldDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
