/*
 * Start screen: reads a player name and a host address, then swaps the wrapper's page for a
 * MainPage that hosts or joins. Host passes a null address, which makes MainPage host. Join
 * accepts only an address that parses and otherwise reports the bad text in the status label. The
 * mute box switches the shared sound state.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace Little_Strike {
    public class StartPage : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shows the page that replaces this one.
        /// </summary>
        private WrapperForm wrapper;
        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.TextBox textBox_name;
        private System.Windows.Forms.Label label_address;
        private System.Windows.Forms.TextBox textBox_address;
        private System.Windows.Forms.Button button_host;
        private System.Windows.Forms.Button button_join;
        private System.Windows.Forms.CheckBox checkBox_mute;
        private System.Windows.Forms.Label label_status;

        public StartPage(WrapperForm wrapper)
        {
            this.wrapper = wrapper;
            InitializeComponent();
        }

        private void button_host_Click(object sender, EventArgs e)
        {
            Sound.playSFX(Sound.SFX_CLICK, MainPage.sfxVolume);
            // A null address makes the new page host.
            wrapper.changePage(new MainPage(textBox_name.Text, null));
        }

        private void button_join_Click(object sender, EventArgs e)
        {
            Sound.playSFX(Sound.SFX_CLICK, MainPage.sfxVolume);
            IPAddress host;
            // IPAddress.TryParse accepts only literal IPv4 or IPv6 addresses and resolves no host
            // names.
            if (IPAddress.TryParse(textBox_address.Text, out host))
            {
                wrapper.changePage(new MainPage(textBox_name.Text, host));
            }
            else
            {
                label_status.Text = "\"" + textBox_address.Text + "\" is not an IP address.";
            }
        }

        private void checkBox_mute_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_mute.Checked)
            {
                Sound.Mute();
            }
            else
            {
                Sound.Unmute();
            }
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
            label_title = new System.Windows.Forms.Label();
            label_name = new System.Windows.Forms.Label();
            textBox_name = new System.Windows.Forms.TextBox();
            label_address = new System.Windows.Forms.Label();
            textBox_address = new System.Windows.Forms.TextBox();
            button_host = new System.Windows.Forms.Button();
            button_join = new System.Windows.Forms.Button();
            checkBox_mute = new System.Windows.Forms.CheckBox();
            label_status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            label_title.Font = new System.Drawing.Font("Microsoft Sans Serif", 20f, System.Drawing.FontStyle.Bold);
            label_title.Location = new System.Drawing.Point(20, 20);
            label_title.Size = new System.Drawing.Size(435, 40);
            label_title.Text = "Little Strike";
            label_name.Location = new System.Drawing.Point(20, 90);
            label_name.Size = new System.Drawing.Size(100, 20);
            label_name.Text = "Player name";
            textBox_name.Location = new System.Drawing.Point(130, 87);
            textBox_name.Size = new System.Drawing.Size(200, 20);
            textBox_name.Text = "Player";
            label_address.Location = new System.Drawing.Point(20, 130);
            label_address.Size = new System.Drawing.Size(100, 20);
            label_address.Text = "Host address";
            textBox_address.Location = new System.Drawing.Point(130, 127);
            textBox_address.Size = new System.Drawing.Size(200, 20);
            button_host.Location = new System.Drawing.Point(130, 170);
            button_host.Size = new System.Drawing.Size(95, 30);
            button_host.Text = "Host";
            button_host.Click += new System.EventHandler(button_host_Click);
            button_join.Location = new System.Drawing.Point(235, 170);
            button_join.Size = new System.Drawing.Size(95, 30);
            button_join.Text = "Join";
            button_join.Click += new System.EventHandler(button_join_Click);
            checkBox_mute.Location = new System.Drawing.Point(130, 215);
            checkBox_mute.Size = new System.Drawing.Size(100, 20);
            checkBox_mute.Text = "Mute";
            checkBox_mute.CheckedChanged += new System.EventHandler(checkBox_mute_CheckedChanged);
            label_status.Location = new System.Drawing.Point(20, 260);
            label_status.Size = new System.Drawing.Size(435, 40);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(475, 364);
            this.Controls.Add(label_title);
            this.Controls.Add(label_name);
            this.Controls.Add(textBox_name);
            this.Controls.Add(label_address);
            this.Controls.Add(textBox_address);
            this.Controls.Add(button_host);
            this.Controls.Add(button_join);
            this.Controls.Add(checkBox_mute);
            this.Controls.Add(label_status);
            this.Name = "StartPage";
            this.Text = "Little_Strike";
            this.ResumeLayout(false);
        }
    }
}
