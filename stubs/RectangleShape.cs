// Stand-in for Microsoft.VisualBasic.PowerPacks, which no registry serves: a rectangle outline.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class RectangleShape : Control
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }
    }
}
