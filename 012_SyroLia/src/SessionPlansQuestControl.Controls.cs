/*
 * Lays out the control as one panel that fills it and resizes with it.
 */
using System.Windows.Forms;

namespace SyroLia {
    partial class SessionPlansQuestControl : UserControl {

        /// <summary>
        /// Holds the session grid, which is created at run time for the loaded request's type.
        /// </summary>
        private Panel panel_IntervPlansQuestGridView;

        private void InitializeComponent() {
            this.panel_IntervPlansQuestGridView = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel_IntervPlansQuestGridView
            // 
            this.panel_IntervPlansQuestGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_IntervPlansQuestGridView.Location = new System.Drawing.Point(0, 0);
            this.panel_IntervPlansQuestGridView.Name = "panel_IntervPlansQuestGridView";
            this.panel_IntervPlansQuestGridView.Size = new System.Drawing.Size(876, 533);
            this.panel_IntervPlansQuestGridView.TabIndex = 0;
            // 
            // SessionPlansQuestControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel_IntervPlansQuestGridView);
            this.Name = "SessionPlansQuestControl";
            this.Size = new System.Drawing.Size(876, 533);
            this.ResumeLayout(false);

        }
    }
}
