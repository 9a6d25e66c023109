/*
 * A user control that swaps its background image among keyed entries of imgs as the mouse enters,
 * presses, releases and leaves, and when Enabled changes. The keys default.png, hover.png,
 * click.png and forbidden.png must exist in whatever list the designer or the ImageList setter
 * supplies.
 */
using System;
using System.Windows.Forms;

namespace DALMELIO.Security.GarteTec
{
    public partial class PicButton : UserControl
    {
        public ImageList imgs;
        public PicButton()
        {
            InitializeComponent();
        }

        public ImageList ImageList
        {
            get { return imgs; }
            set { imgs = value; }
        }

        /// <summary>
        /// While disabled, the mouse handlers leave the background alone, so forbidden.png stays
        /// up.
        /// </summary>
        private void PicButton_MouseLeave(object sender, EventArgs e)
        {
            if (Enabled)
                BackgroundImage = imgs.Images["default.png"];
        }

        private void PicButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (Enabled)
                BackgroundImage = imgs.Images["click.png"];
        }

        private void PicButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (Enabled)
                BackgroundImage = imgs.Images["default.png"];
        }

        /// <summary>
        /// Re-enabling restores default.png even if the pointer is over the control.
        /// </summary>
        private void PicButton_EnabledChanged(object sender, EventArgs e)
        {
            if (Enabled)
                BackgroundImage = imgs.Images["default.png"];
            else
                BackgroundImage = imgs.Images["forbidden.png"];
        }

        private void PicButton_MouseEnter(object sender, EventArgs e)
        {
            if (Enabled)
                BackgroundImage = imgs.Images["hover.png"];
        }
    }
}
