/*
 * Hosts swappable pages in one fill-docked panel, resizing the window to each page's client size
 * before PageCoordinator swaps it in.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Little_Strike {
    public class WrapperForm : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_content;

        public WrapperForm()
        {
            // Must run before changePage, because panel_content stays null until
            // InitializeComponent creates it.
            InitializeComponent();
            changePage(new StartPage(this));
        }
        public void changePage(Form form)
        {
            // The window takes the incoming page's client size.
            ClientSize = form.ClientSize;
            PageCoordinator.changePage(form, panel_content);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel_content = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            panel_content.Name = "panel_content";
            panel_content.Dock = System.Windows.Forms.DockStyle.Fill;
            panel_content.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(475, 364);
            this.Controls.Add(panel_content);
            this.Name = "Little_Strike";
            this.Text = "Little_Strike";
            this.ResumeLayout(false);
        }
    }
}
