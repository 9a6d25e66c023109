// Stand-in for the host platform (DALMELIO.Framework): where WPF does not run (Mono), a page model's window is shown
// as this WinForms form: its lists as grids, its texts as labels, and OK / cancel, OK open while its flag holds.
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DALMELIO.Framework
{
    public class PageModelForm : Form
    {
        public PageModelForm(WpfPageModel pageModel)
        {
            PageModel = pageModel;
            Text = pageModel.GetType().Name;
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "退出", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
            var body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
            foreach (var p in pageModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                object value = p.GetValue(pageModel);
                if (value is IList list)
                {
                    // Through a BindingSource: Mono's grid leaves the cells of a plain list read-only. A tick is
                    // written to its row at once, so the page model's listeners hear of it.
                    var grid = new DataGridView { Name = p.Name, DataSource = new BindingSource { DataSource = list }, Width = 600, Height = 300, AllowUserToAddRows = false };
                    grid.CellContentClick += (s, e) => grid.EndEdit();
                    body.Controls.Add(grid);
                }
                else if (value is string text)
                {
                    var label = new Label { Name = p.Name, Text = text, AutoSize = true, ForeColor = Color.Red };
                    pageModel.PropertyChanged += (s, e) => { if (e.PropertyName == label.Name) label.Text = (string)p.GetValue(pageModel); };
                    body.Controls.Add(label);
                }
                else if (value is bool allowed)
                {
                    // The page model's flag that its choice is complete: 确定 is open only while it holds.
                    ok.Enabled = allowed;
                    pageModel.PropertyChanged += (s, e) => { if (e.PropertyName == p.Name) ok.Enabled = (bool)p.GetValue(pageModel); };
                }
            }
            Controls.Add(body);
            Controls.Add(buttons);
        }

        public WpfPageModel PageModel { get; }
    }
}
