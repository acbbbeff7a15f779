using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ELTEMEX.Code.Control
{
    /// <summary>
    /// A panel whose background is a linear gradient from TopColor to BottomColor. Angle is
    /// measured clockwise from the x-axis, so 90 runs TopColor at the top down to BottomColor,
    /// and 270 puts TopColor at the bottom.
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color _topColor = Color.White;
        private Color _bottomColor = Color.Black;
        private float _angle = 90F;

        public GradientPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Color TopColor
        {
            get { return _topColor; }
            set { _topColor = value; Invalidate(); }
        }

        public Color BottomColor
        {
            get { return _bottomColor; }
            set { _bottomColor = value; Invalidate(); }
        }

        public float Angle
        {
            get { return _angle; }
            set { _angle = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Paints the parent first so a translucent colour blends with what is behind the panel.
            base.OnPaintBackground(e);
            if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0) return;

            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, _topColor, _bottomColor, _angle))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
