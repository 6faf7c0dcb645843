/*
 * Shows a modal, read-only dialog listing database connection details as label pairs: the
 * connection type, the data source, the database name for SQL Server, then any extra pairs the
 * caller supplies. OpenDatabaseInfoForm builds the form and blocks on ShowDialog. The constructor
 * stores the options, caption, group box text and extra pairs, then InitControlsAtRuntime turns
 * them into labels. Layout runs in two passes over one row list, first placing description labels
 * and then value labels in a column to their right. The form is then resized to fit the labels and
 * locked at that size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Base_Lib.UserControls;
using SpirolaDataProviderBase.DB;

namespace Base_Lib.DB.ConnectionForms
{
    public class DatabaseInfoForm : FormBase
    {
        /// <summary>
        /// Extra rows shown after the built-in ones; may be null, in which case only the built-in
        /// rows appear.
        /// </summary>
        protected IList<KeyValuePair<string, string>> _additionalKeyValuePairs;
        protected DBConnectionOptions _dbConnectionOptions;
        /// <summary>
        /// Default caption, kept when the caption argument is null or only whitespace.
        /// </summary>
        protected string _formCaption = "Database Info";
        /// <summary>
        /// Null leaves the group box with its designer text; set only from a non-blank argument.
        /// </summary>
        protected string _mainGroupBoxText = null;
        private NorvovikButton buttonOk;
        private System.ComponentModel.IContainer components = null;
        private NorvovikGroupBox groupBox_Main;

        protected DatabaseInfoForm(DBConnectionOptions dbConnectionOptions)
            : this(dbConnectionOptions, null, null, null) { }

        protected DatabaseInfoForm(DBConnectionOptions dbConnectionOptions, string formCaption, string mainGroupBoxText, IList<KeyValuePair<string, string>> additionalKeyValuePairs)
        {
            // InitializeComponent has to run first because InitControlsAtRuntime reads and fills
            // groupBox_Main.
            this.InitializeComponent();

            _dbConnectionOptions = dbConnectionOptions;
            if (formCaption != null)
            {
                // Only trailing whitespace is trimmed, so a caption of spaces becomes empty and
                // the default is kept.
                formCaption = formCaption.TrimEnd();
                if (!string.IsNullOrEmpty(formCaption))
                {
                    _formCaption = formCaption;
                }
            }
            if (mainGroupBoxText != null)
            {
                mainGroupBoxText = mainGroupBoxText.TrimEnd();
                if (!string.IsNullOrEmpty(mainGroupBoxText))
                {
                    _mainGroupBoxText = mainGroupBoxText;
                }
            }

            _additionalKeyValuePairs = additionalKeyValuePairs;

            // Runs last because it reads every field assigned above.
            this.InitControlsAtRuntime();
        }

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        public static void OpenDatabaseInfoForm(DBConnectionOptions dbConnectionOptions)
        {
            OpenDatabaseInfoForm(dbConnectionOptions, null, null, null);
        }

        public static void OpenDatabaseInfoForm(DBConnectionOptions dbConnectionOptions, string formCaption, string mainGroupBoxText, IList<KeyValuePair<string, string>> additionalKeyValuePairs)
        {
            DatabaseInfoForm f = new DatabaseInfoForm(dbConnectionOptions, formCaption, mainGroupBoxText, additionalKeyValuePairs);
            f.ShowDialog();
        }

        protected void InitControlsAtRuntime()
        {
            this.Text = _formCaption;
            if (!string.IsNullOrEmpty(_mainGroupBoxText))
            {
                groupBox_Main.Text = _mainGroupBoxText;
            }

            string key = null;
            string value = null;
            this.SuspendLayout();
            groupBox_Main.SuspendLayout();
            // Clears the group box so it holds only the labels generated below.
            groupBox_Main.Controls.Clear();
            // The 20 is only an initial capacity; the list grows for any number of extra pairs.
            IList<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>(20);
            keyValuePairs.Add(new KeyValuePair<string, string>("Database Type:", HelperFunctions.EnumToString(_dbConnectionOptions.ConnectionType)));
            // The description text depends on the connection type; any other type leaves key null.
            if (_dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
            {
                key = "Database File:";
            }
            else if (_dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                key = "SQL Server Name:";
            }
            else if (_dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
            {
                key = "Data Source Name:";
            }
            value = _dbConnectionOptions.DataSource;
            keyValuePairs.Add(new KeyValuePair<string, string>(key, value));

            if (_dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                keyValuePairs.Add(new KeyValuePair<string, string>("Database:", _dbConnectionOptions.DatabaseName));
            }

            if (_additionalKeyValuePairs != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in _additionalKeyValuePairs)
                {
                    // Keys are trimmed and given a trailing colon if they lack one, e.g. " Port "
                    // becomes "Port:" while "Host:" stays as is.
                    key = keyValuePair.Key.Trim();
                    if (key[key.Length - 1] != ':')
                    {
                        key = string.Format("{0}:", key);
                    }

                    // A null value becomes empty, which the value pass shows as "N/A".
                    if (keyValuePair.Value != null)
                    {
                        value = keyValuePair.Value.Trim();
                    }
                    else
                    {
                        value = string.Empty;
                    }

                    keyValuePairs.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            const int TOP_MARGIN = 30;
            const int LEFT_MARGIN = 10;
            const int MID_MARGIN = 10;

            int descLabelMaxRight = -1;
            int maxLabelLeft = -1;
            int currMaxRight = -1;

            int rightMarginDelta = -1;
            int bottomMarginDelta = -1;
            int currTop = 0;
            NorvovikLabel_M labelDescription;
            NorvovikLabelValue_M labelValue;
            NorvovikLabel_M[] descLabels = new NorvovikLabel_M[keyValuePairs.Count];
            // Pass j=1 places description labels; pass j=0 places value labels. maxLabelLeft is
            // set from the widest description only at the end of pass 1, so every value starts in
            // the same column; e.g. a widest description ending at x=120 puts the values at x=130.
            for (int j = 1; j >= 0; j--)
            {
                labelDescription = null;
                labelValue = null;

                currTop = 0;

                for (int i = 0; i < keyValuePairs.Count; i++)
                {
                    KeyValuePair<string, string> currKVPair = keyValuePairs[i];

                    // The first row starts 30 px down; each later row starts 5 px below the
                    // previous row's bottom.
                    currTop += (i > 0 ? 5 : TOP_MARGIN);

                    if (j == 1)
                    {
                        //desc labels

                        labelDescription = new NorvovikLabel_M();
                        labelDescription.AutoSize = true;
                        // Descriptions wrap at half the group box width.
                        labelDescription.MaximumSize = new Size(groupBox_Main.Width >> 1, groupBox_Main.Height);
                        labelDescription.Text = currKVPair.Key;
                        labelDescription.Location = new Point(LEFT_MARGIN, currTop);
                        groupBox_Main.Controls.Add(labelDescription);
                        descLabels[i] = labelDescription;
                        if (labelDescription.Right > descLabelMaxRight)
                        {
                            descLabelMaxRight = labelDescription.Right;
                        }
                        currTop = labelDescription.Bottom;
                    }
                    else
                    {
                        //value labels
                        labelDescription = descLabels[i];

                        labelValue = new NorvovikLabelValue_M();
                        labelValue.AutoSize = true;
                        // A value may use the width from its column to the group box's right edge,
                        // less LEFT_MARGIN, before wrapping.
                        labelValue.MaximumSize = new Size(groupBox_Main.Width - maxLabelLeft - LEFT_MARGIN, groupBox_Main.Height);
                        labelValue.Text = !string.IsNullOrEmpty(currKVPair.Value) ? currKVPair.Value : "N/A";
                        labelValue.Location = new Point(maxLabelLeft, currTop);
                        groupBox_Main.Controls.Add(labelValue);
                        if (currMaxRight < labelValue.Right)
                        {
                            currMaxRight = labelValue.Right;
                        }
                        // When an earlier value wrapped to more lines than its description, rows
                        // in this pass sit lower than in pass 1, so the description is moved down
                        // to stay level with its value.
                        if (currTop != labelDescription.Top)
                        {
                            labelDescription.Top = currTop;
                        }
                        currTop = labelValue.Bottom;
                    }
                }

                maxLabelLeft = descLabelMaxRight + MID_MARGIN;
            }

            // Adds a bottom margin under the last value label.
            currTop += TOP_MARGIN;

            // The deltas are how far the labels overrun the group box and may be negative; e.g. a
            // rightmost value edge at 500 in a 588-wide box gives 500+10-588 = -78, so the form
            // shrinks by 78 px. The group box is anchored on all four sides and follows the form's
            // size change.
            rightMarginDelta = currMaxRight + LEFT_MARGIN - groupBox_Main.Width;
            bottomMarginDelta = currTop - groupBox_Main.Height;

            this.Width += rightMarginDelta;
            this.Height += bottomMarginDelta;
            // Equal minimum and maximum sizes fix the window at its computed size.
            this.MinimumSize = this.Size;
            this.MaximumSize = this.Size;

            groupBox_Main.ResumeLayout();
            this.ResumeLayout();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the designer container when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonOk = new NorvovikButton();
            this.groupBox_Main = new NorvovikGroupBox();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(489, 323);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(105, 30);
            this.buttonOk.TabIndex = 19;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // groupBox_Main
            // 
            this.groupBox_Main.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Main.Location = new System.Drawing.Point(6, 8);
            this.groupBox_Main.Name = "groupBox_Main";
            this.groupBox_Main.Size = new System.Drawing.Size(588, 309);
            this.groupBox_Main.TabIndex = 20;
            this.groupBox_Main.TabStop = false;
            // 
            // DatabaseInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 358);
            this.Controls.Add(this.groupBox_Main);
            this.Controls.Add(this.buttonOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseInfoForm";
            this.Text = "Database Info";
            this.ResumeLayout(false);
        }
    }
}
