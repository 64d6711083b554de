using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace NorleRio
{
	public class SIPControl : Control
	{
		public event ButtonClickEventHandler ButtonClick;

		#region fields

		private Pen				blackPen			=	null;
		private Graphics		gxOff;					// Offscreen graphics
		private Bitmap			bmpOff;					// Offscreen bitmap
		private ArrayList		buttonArray;
		private ArrayList		rows;
		private KeyButton		activeButton;

		#endregion fields

		#region constructors

		public SIPControl()
		{
			this.Font = new Font("Tahoma", 10, FontStyle.Bold);

			blackPen = new Pen(Color.Black);
			buttonArray = new ArrayList();
			rows = new ArrayList();
			this.BackColor = SystemColors.Control;
			this.ForeColor = SystemColors.ControlText;
		}

		#endregion constructors

		#region properties

		public ArrayList Rows
		{
			get { return rows;}
		}
	
		#endregion properties

		#region methods

		protected override void OnPaint(PaintEventArgs e)
		{
			gxOff = e.Graphics;
			// The background is never erased by the base class, so everything from the last paint
			// stays unless cleared here.
			gxOff.Clear(Color.White);

			foreach (ButtonRow btnRow in rows)
			{
				foreach (KeyButton button in btnRow.Buttons)
				{
					if (!button.Selected)
					{
						if (button.Image == null)
						{
							DrawButton(button.Text, gxOff, button.Bounds,
								ForeColor, BackColor);
						}
						else
						{
							DrawButton(button.Text, gxOff, button.Bounds,
								ForeColor, button.Image);
						}
					}
					else
					{
						if (button.ImageDown == null)
						{
							DrawButton(button.Text, gxOff, button.Bounds,
								Color.White, Color.Black);
						}
						else
						{
							DrawButton(button.Text, gxOff, button.Bounds, ForeColor,
								button.ImageDown);
						}
					}
				}
			}
		}

		/// <summary>
		/// Calculates the X-factor for a standard 240x320 screen
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public static int XFactor(int x)
		{
			// only consider width
			double xFactor;
			// Scales a length from a 240 pixel wide design to the real screen, truncating toward
			// zero: on a 480 wide screen XFactor(20) = 40, on a 320 wide screen 1.333 * 20 = 26.
			xFactor = ((double)Screen.PrimaryScreen.Bounds.Width)/240;
			return (int)(xFactor * x);
		}

		/// <summary>
		/// Calculates the Y-factor for a standard 240x320 screen
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int YFactor(int y)
		{
			// only consider height
			double yFactor;
			// Same scaling against a 320 pixel high design: on a 640 high screen YFactor(20) = 40.
			yFactor = ((double)Screen.PrimaryScreen.Bounds.Height)/320;
			return (int)(yFactor * y);
		}

		/// <summary>
		/// Calculates the X-factor for a standard 240x320 screen
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public static int FactorX(int x)
		{
			// only consider width
			double xFactor;
			// Inverse of XFactor, also truncating, so a round trip can lose a pixel: on a 320 wide
			// screen XFactor(20) = 26 and FactorX(26) = 19.
			xFactor = ((double)Screen.PrimaryScreen.Bounds.Width)/240;
			return (int)(x / xFactor);
		}

		/// <summary>
		/// Calculates the Y-factor for a standard 240x320 screen
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int FactorY(int y)
		{
			// only consider height
			double yFactor;
			yFactor = ((double)Screen.PrimaryScreen.Bounds.Height)/320;
			return (int)(y / yFactor);
		}

		/// <summary>
		/// Left empty so the base class does not erase the background before OnPaint; OnPaint
		/// clears the whole surface itself, and the empty override avoids a second erase and the
		/// flicker it causes.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// The button under the mouse-down point is remembered here, and OnClick and
			// OnDoubleClick report that button. It is not reset on mouse up, only by the next
			// mouse down, which sets it to null on a miss.
			activeButton = HitTest(e.X, e.Y);
			if (activeButton != null)
			{
				activeButton.Selected = true;
				// Draws the pressed look at once through CreateGraphics instead of waiting for a
				// repaint.
				using(Graphics g = this.CreateGraphics())
				{
					if (activeButton.ImageDown == null)
					{
						DrawButton(activeButton.Text, g, activeButton.Bounds,
							Color.White, Color.Black);
					}
					else
					{
						DrawButton(activeButton.Text, g, activeButton.Bounds,
							ForeColor, activeButton.ImageDown);
					}
				}
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			if (activeButton != null)
			{
				OnButtonClick(this, new ButtonClickEventArgs(activeButton));
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (activeButton != null)
			{
				OnButtonClick(this, new ButtonClickEventArgs(activeButton));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (activeButton != null)
			{
				activeButton.Selected = false;
				using (Graphics g = this.CreateGraphics())
				{
					if (activeButton.Image == null)
					{
						DrawButton(activeButton.Text, g,
							activeButton.Bounds, ForeColor,
							BackColor);
					}
					else
					{
						DrawButton(activeButton.Text, g,
							activeButton.Bounds, ForeColor,
							activeButton.Image);
					}
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// A Bitmap with a zero width or height throws, which happens while the control is
			// still unsized.
			if (Width > 0 && Height > 0)
			{
				bmpOff = new Bitmap(Width, Height);
				gxOff = Graphics.FromImage(bmpOff);
			}
			base.OnResize (e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			if (this.Parent != null)
			{
				foreach (ButtonRow row in rows)
				{
					row.InitButtons();
				}
			}
		}

		/// <summary>
		/// Hides Control.Refresh, so button bounds are recomputed only when it is called through a
		/// SIPControl reference.
		/// </summary>
		public new void Refresh()
		{
			foreach (ButtonRow row in rows)
			{
				row.InitButtons();
			}
			base.Refresh ();
		}


		/// <summary>
		/// Fires the ButtonClick event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnButtonClick(object sender, ButtonClickEventArgs e)
		{
			if (ButtonClick != null)
				ButtonClick(sender, e);
		}

		/// <summary>
		/// Tests if a button point is contained within the Button's bounds.
		/// </summary>
		/// <param name="X">The X coordinate of the point</param>
		/// <param name="Y">The Y coordinate of the point</param>
		/// <returns>The Button on the specified point or null if no Button is on that point</returns>
		private KeyButton HitTest(int X, int Y)
		{
			KeyButton hit = null;

			foreach (ButtonRow row in rows)
			{
				foreach (KeyButton button in row.Buttons)
				{
					// First match wins, so where buttons overlap the earlier row and earlier
					// button get the press.
					if (button.Bounds.Contains(X, Y))
					{
						hit = button;
						break;
					}
				}
				if (hit != null)
					break;
			}
			return hit;
		}

		/// <summary>
		/// Draws the Button using the specified foreColor, backColor and image at the specified location
		/// </summary>
		/// <param name="gx">The Graphics Object to use for drawing</param>
		/// <param name="rc">The Rectangle that defines where the Button is to be displayed</param>
		/// <param name="foreColor">The forecolor of the Button</param>
		/// <param name="image">The image to display in the Button</param>
		private void DrawButton(String text, Graphics gx, Rectangle rc, Color foreColor, Image image)
		{
			// The image is stretched to fill rc; a null image throws here.
			Brush brush = new SolidBrush(foreColor);
			Rectangle srcRectangle; //The area to draw in the image
			//Draw the specified image
			srcRectangle = new Rectangle(0, 0, image.Width, image.Height);
			//Draw the Button image
			gx.DrawImage(image, rc, srcRectangle, GraphicsUnit.Pixel);
			//Calculate the center of the button image and draw the text centered
			SizeF size = gx.MeasureString(text, this.Font);
			// The cast applies before the halving: a 40 pixel button with text 20.6 wide gives
			// (int)19.4 = 19, 19 / 2 = 9, so x = rc.Left + 9. Text wider than the button gives a
			// negative offset and starts left of rc.
			int x = rc.Left + (int)(rc.Width - size.Width) / 2;
			int y = rc.Top + (int)(rc.Height - size.Height) / 2;
			gx.DrawString(text, this.Font, brush, x, y);
			brush.Dispose();
		}

		/// <summary>
		/// Draws the button using the specified foreColor and backColor
		/// </summary>
		/// <param name="text">The text to draw in the Button</param>
		/// <param name="gx">The Graphics Object to use for drawing</param>
		/// <param name="rc">The Rectangle that defines where the Button is to be displayed</param>
		/// <param name="foreColor">The forecolor of the Button</param>
		/// <param name="backColor">The background color of the Button</param>
		private void DrawButton(String text, Graphics gx, Rectangle rc, Color foreColor, Color backColor)
		{	
			Brush bBrush = new SolidBrush(backColor);
			Brush fBrush = new SolidBrush(foreColor);
			//Clear the button's background
			gx.FillRectangle(bBrush, rc);
			//Calculate the center of the button image and draw the text centered
			SizeF size = gx.MeasureString(text, this.Font);
			int x = rc.Left + (int)(rc.Width - size.Width) / 2;
			int y = rc.Top + (int)(rc.Height - size.Height) / 2;
			gx.DrawString(text, this.Font, fBrush, x, y);
			// The border is drawn last so it stays on top of the fill and any text running over
			// the edge.
			gx.DrawRectangle(blackPen, rc);
			bBrush.Dispose();
			fBrush.Dispose();
		}
		#endregion methods
	}

	public class ButtonRow
	{
		#region fields

		private int left;
		private int top;
		private String[] data;
		private ArrayList buttons;
		private int buttonWidth;
		private int buttonHeight;
		private int space;

		#endregion fields

		#region constructors

		public ButtonRow(String[] data, int left, int top)
		{
			buttons = new ArrayList();
			this.data = data;
			this.left = SIPControl.XFactor(left);
			this.top = SIPControl.YFactor(top);
			buttonWidth = SIPControl.XFactor(20);
			buttonHeight = SIPControl.YFactor(20);
			space = SIPControl.XFactor(1);
			InitButtons();
		}
		#endregion constructors

		#region methods

		public void Add(String text)
		{
			String[] newdata = new String[this.data.Length +1];
			Array.Copy(this.data, 0, newdata, 0,this.data.Length);
			newdata[this.data.Length] = text;
			this.data = null;
			this.data = newdata;
			this.buttons.Clear();
			InitButtons();
		}

		internal void InitButtons()
		{
			int x = left;
			int y = top;
			if (this.data != null)
			{
				// An empty list means a full rebuild from data at the row's button size. Otherwise
				// only positions change and each button keeps its own size: left 0, width 20 and
				// space 1 give x = 0, 21, 42.
				if (buttons.Count == 0)
				{
					for (int ptr=0; ptr <data.Length;ptr++)
					{
						Rectangle rect = new Rectangle(x,y,buttonWidth,buttonHeight);
						// Index is the position in data; a null entry throws here.
						KeyButton button = new KeyButton(data[ptr].ToString(),rect, ptr);
						x += buttonWidth + space;
						buttons.Add(button);
					}
				}
				else
				{
					foreach(KeyButton button in this.buttons)
					{
						button.Bounds = new Rectangle(x, y,button.Width, button.Height);
						x += button.Width + space;
					}
				}
			}
		}

		#endregion methods

		#region properties

		public int Space
		{
			get {return space;}
			set 
			{
				// The setter takes design units while the getter returns scaled pixels, so
				// assigning the getter back scales twice on a screen that is not 240 wide.
				int scaled = SIPControl.XFactor(value);
				if(space != scaled)
				{
					space = scaled;
					// Clearing forces a rebuild, so every button is recreated at the new size and
					// any per-button image or size is lost.
					this.buttons.Clear();
					InitButtons();
				}
			}
		}

		public int ButtonWidth
		{
			get {return buttonWidth;}
			set
			{
				int width = SIPControl.XFactor(value);
				if (buttonWidth != width)
				{
					buttonWidth = width;
					this.buttons.Clear();
					InitButtons();
				}
			}
		}

		public int ButtonHeight
		{
			get {return buttonHeight;}
			set
			{
				int height = SIPControl.YFactor(value);
				if (buttonHeight != height)
				{
					buttonHeight = height;
					this.buttons.Clear();
					InitButtons();
				}
			}
		}

		public ArrayList Buttons
		{
			get {return buttons;}
		}

		public String[] Data
		{
			get {return data;}
			// Does not rebuild; new data is used only once the button list is empty again.
			set {data = value;}
		}

		public int Left
		{
			get {return left;}
			// Only stores the scaled value; buttons move at the next InitButtons.
			set {left = SIPControl.XFactor(value);}
		}

		public int Top
		{
			get {return top;}
			set {top = SIPControl.YFactor(value);}
		}

		#endregion properties
	}

	public class KeyButton
	{
		#region fields

		private Rectangle bounds;
		private bool selected;
		private String text;
		private int left;
		private int top;
		private int width;
		private int height;
		private int index;
		private Image image;
		private Image imageDown;

		#endregion fields

		#region constructors

		public KeyButton(String text, Rectangle rc, int index)
		{
			selected = false;
			Bounds = rc;
			this.text = text;
			this.index = index;
		}
		#endregion constructors

		#region properties

		public int Index
		{
			get {return index;}
		}

		public Image Image
		{
			get { return image;}
			set
			{
				image = value;
				if (image != null)
				{
					// Sets the button size from the image scaled to the screen; a null image keeps
					// the previous size.
					width = SIPControl.XFactor(image.Width);
					height = SIPControl.YFactor(image.Height);
				}
			}
		}

		public Image ImageDown
		{
			get {return imageDown;}
			set {imageDown = value;}
		}

		public int Top
		{
			get {return top;}
			set {top = value;}
		}

		public int Left
		{
			get {return left;}
			set {left = value;}
		}

		public int Width
		{
			get {return width;}
			set {width = value;}
		}

		public int Height
		{
			get {return height;}
			set {height = value;}
		}

		public Rectangle Bounds
		{
			// Built from the separate fields, so Width, Height, Left and Top changes show up here.
			get {return new Rectangle(left, top, width, height);}
			set 
			{
				bounds = value;
				// An empty rectangle is ignored and the previous geometry kept.
				if (bounds != Rectangle.Empty)
				{
					left = bounds.Left;
					top = bounds.Top;
					width = bounds.Width;
					height = bounds.Height;
				}
			}
		}

		public String Text
		{
			get {return text;}
			set {text = value;}
		}

		public bool Selected
		{
			get {return selected;}
			set {selected = value;}
		}

		#endregion properties
	}
}
