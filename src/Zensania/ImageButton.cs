using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zensania
{
	/// <summary>
	/// A button that shows only its Image, stretched to its size; a tap raises Click.
	/// </summary>
	public class ImageButton : Control
	{
		private Image image;

		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (image != null)
			{
				e.Graphics.DrawImage(image, ClientRectangle, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
			}
			// The frame keeps the button visible whatever the image holds.
			using (Pen pen = new Pen(Color.Black))
			{
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
			}
			base.OnPaint(e);
		}
	}
}
