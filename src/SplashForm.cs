using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SolbeTra.PochiTrans
{
    /// <summary>A borderless splash with the product name that closes itself after the given time.</summary>
    public class SplashForm : Form
    {
        public SplashForm(int milliseconds)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = new Size(400, 200);
            Timer timer = new Timer();
            timer.Interval = milliseconds;
            timer.Tick += delegate { timer.Stop(); Close(); };
            Shown += delegate { timer.Start(); };
            Disposed += delegate { timer.Dispose(); };
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Font font = new Font(FontFamily.GenericSansSerif, 24))
                TextRenderer.DrawText(e.Graphics, Application.ProductName, font, ClientRectangle, Color.Navy,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
        /// <summary>Writes the splash as it looks on screen to a PNG file, without showing it.</summary>
        public void a(string path)
        {
            using (Bitmap bitmap = new Bitmap(Width, Height)) {
                DrawToBitmap(bitmap, new Rectangle(Point.Empty, Size));
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }
}
