/*
 * Embeds a form in a panel as a borderless, fill-docked child, replacing the panel's previous
 * contents.
 */
using System.Windows.Forms;

namespace Little_Strike
{
    public class PageCoordinator
    {
        public static void changePage(Form newForm, Panel panel_content)
        {
            if (panel_content.Controls.Count > 0)
            {
                panel_content.Controls.Clear();
            }

            // WinForms refuses to add a top-level form as a child control.
            newForm.TopLevel = false;
            newForm.Visible = true;
            newForm.FormBorderStyle = FormBorderStyle.None;
            newForm.Dock = DockStyle.Fill;
            panel_content.Controls.Add(newForm);
        }
    }
}
