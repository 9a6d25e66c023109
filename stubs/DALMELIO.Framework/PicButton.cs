// Stand-in for the host platform (DALMELIO.Framework): the host's image button, with a caption drawn over its image.
using System.Drawing;
using System.Windows.Forms;

namespace DALMELIO.Framework
{
    public class PicButton : UserControl
    {
        string btnText;

        public string BtnText
        {
            get { return btnText; }
            set { btnText = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, btnText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
