namespace Base_Lib.UserControls.GridViews
{
    public partial class NorvovikPagedGridViewWrapper
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_GridView = new System.Windows.Forms.Panel();
            this.panel_NavigationControls = new System.Windows.Forms.Panel();
            this.label_TotalNumOfRecords = new Base_Lib.UserControls.GridViews.DataGridViewStatisticsValueLabel();
            this.button_GoNextPage = new NorvovikButton();
            this.button_GoPrevPage = new NorvovikButton();
            this.comboBox_Pages = new NorvovikComboBox();
            this.panel_NavigationControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_GridView
            // 
            this.panel_GridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_GridView.Location = new System.Drawing.Point(3, 37);
            this.panel_GridView.Name = "panel_GridView";
            this.panel_GridView.Size = new System.Drawing.Size(781, 123);
            this.panel_GridView.TabIndex = 1;
            // 
            // panel_NavigationControls
            // 
            this.panel_NavigationControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_NavigationControls.Controls.Add(this.label_TotalNumOfRecords);
            this.panel_NavigationControls.Controls.Add(this.button_GoNextPage);
            this.panel_NavigationControls.Controls.Add(this.button_GoPrevPage);
            this.panel_NavigationControls.Controls.Add(this.comboBox_Pages);
            this.panel_NavigationControls.Location = new System.Drawing.Point(3, 3);
            this.panel_NavigationControls.Name = "panel_NavigationControls";
            this.panel_NavigationControls.Size = new System.Drawing.Size(781, 31);
            this.panel_NavigationControls.TabIndex = 2;
            // 
            // label_TotalNumOfRecords
            // 
            this.label_TotalNumOfRecords.AutoSize = true;
            this.label_TotalNumOfRecords.Location = new System.Drawing.Point(330, 7);
            this.label_TotalNumOfRecords.Name = "label_TotalNumOfRecords";
            this.label_TotalNumOfRecords.Size = new System.Drawing.Size(173, 17);
            this.label_TotalNumOfRecords.TabIndex = 7;
            this.label_TotalNumOfRecords.Text = "Num of records: 1000000";
            // 
            // button_GoNextPage
            // 
            this.button_GoNextPage.Image = global::Base_Lib.Properties.Resources.go_next;
            this.button_GoNextPage.Location = new System.Drawing.Point(275, 3);
            this.button_GoNextPage.Name = "button_GoNextPage";
            this.button_GoNextPage.Size = new System.Drawing.Size(49, 25);
            this.button_GoNextPage.TabIndex = 2;
            this.button_GoNextPage.Click += new System.EventHandler(this.button_GoNextPage_Click);
            // 
            // button_GoPrevPage
            // 
            this.button_GoPrevPage.Image = global::Base_Lib.Properties.Resources.go_previous;
            this.button_GoPrevPage.Location = new System.Drawing.Point(222, 3);
            this.button_GoPrevPage.Name = "button_GoPrevPage";
            this.button_GoPrevPage.Size = new System.Drawing.Size(49, 25);
            this.button_GoPrevPage.TabIndex = 1;
            this.button_GoPrevPage.Click += new System.EventHandler(this.button_GoPrevPage_Click);
            // 
            // comboBox_Pages
            // 
            this.comboBox_Pages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Pages.FormattingEnabled = true;
            this.comboBox_Pages.Items.AddRange(new object[] {
            "Records: 90000-99999"});
            this.comboBox_Pages.Location = new System.Drawing.Point(3, 3);
            this.comboBox_Pages.Name = "comboBox_Pages";
            this.comboBox_Pages.Size = new System.Drawing.Size(212, 25);
            this.comboBox_Pages.TabIndex = 0;
            this.comboBox_Pages.SelectedIndexChanged += new System.EventHandler(this.comboBox_Pages_SelectedIndexChanged);
            // 
            // NorvovikPagedGridViewWrapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel_NavigationControls);
            this.Controls.Add(this.panel_GridView);
            this.Name = "NorvovikPagedGridViewWrapper";
            this.Size = new System.Drawing.Size(787, 163);
            this.panel_NavigationControls.ResumeLayout(false);
            this.panel_NavigationControls.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_GridView;
        private System.Windows.Forms.Panel panel_NavigationControls;
        private DataGridViewStatisticsValueLabel label_TotalNumOfRecords;        
        private NorvovikButton button_GoNextPage;
        private NorvovikButton button_GoPrevPage;
        private NorvovikComboBox comboBox_Pages;

    }
}
