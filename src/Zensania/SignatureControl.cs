namespace Zensania
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The box the driver signs in with the stylus. Each stroke, pen down to pen up, is kept in
    /// Lines as a Point[].
    /// </summary>
    public class SignatureControl : Control
    {
        /// <summary>
        /// Bytes read back per signature when a stop is sent; SignatureBits never gives more.
        /// </summary>
        private const int MaxBits = 1024;

        private ArrayList lines = new ArrayList();
        private ArrayList stroke;
        private Point last;

        public event EventHandler SignatureUpdate;

        public SignatureControl()
        {
            this.BackColor = Color.White;
        }

        public ArrayList Lines
        {
            get { return lines; }
        }

        /// <summary>
        /// The strokes as compact bytes: per stroke a point count (1 to 255) then x,y one byte
        /// each, so coordinates are held to 0-255. Strokes longer than 255 points go out as
        /// several strokes, and points that would pass MaxBits are dropped; NorleRio.SignatureData
        /// reads the bytes back.
        /// </summary>
        public byte[] SignatureBits
        {
            get
            {
                ArrayList bits = new ArrayList();
                foreach (Point[] pts in lines)
                {
                    int i = 0;
                    while (i < pts.Length && bits.Count + 3 <= MaxBits)
                    {
                        int n = Math.Min(Math.Min(pts.Length - i, 255), (MaxBits - bits.Count - 1) / 2);
                        bits.Add((byte)n);
                        for (int j = i; j < i + n; j++)
                        {
                            bits.Add(ToByte(pts[j].X));
                            bits.Add(ToByte(pts[j].Y));
                        }
                        i += n;
                    }
                }
                return (byte[])bits.ToArray(typeof(byte));
            }
        }

        private static byte ToByte(int v)
        {
            return (byte)Math.Max(0, Math.Min(255, v));
        }

        public void Clear()
        {
            lines.Clear();
            stroke = null;
            Invalidate();
            OnSignatureUpdate();
        }

        protected virtual void OnSignatureUpdate()
        {
            if (SignatureUpdate != null)
                SignatureUpdate(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            last = Clip(e.X, e.Y);
            stroke = new ArrayList();
            stroke.Add(last);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (stroke == null)
                return;
            Point p = Clip(e.X, e.Y);
            if (p == last)
                return;
            using (Graphics g = this.CreateGraphics())
            using (Pen pen = new Pen(Color.Black))
            {
                g.DrawLine(pen, last.X, last.Y, p.X, p.Y);
            }
            stroke.Add(p);
            last = p;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (stroke == null)
                return;
            lines.Add((Point[])stroke.ToArray(typeof(Point)));
            stroke = null;
            // A tap with no move leaves a dot.
            Invalidate();
            OnSignatureUpdate();
        }

        private Point Clip(int x, int y)
        {
            return new Point(Math.Max(0, Math.Min(Width - 1, x)), Math.Max(0, Math.Min(Height - 1, y)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);
            using (Pen pen = new Pen(Color.Black))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                foreach (Point[] pts in lines)
                {
                    if (pts.Length == 1)
                        e.Graphics.DrawRectangle(pen, pts[0].X, pts[0].Y, 1, 1);
                    else
                        e.Graphics.DrawLines(pen, pts);
                }
            }
            base.OnPaint(e);
        }
    }
}
