using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace JaldaDex.mobileIdentity.form
{
	/// <summary>
	/// Will draw a transparent label over a picturebox
	/// </summary>
	public class TransparentLabel : Control
	{
		private System.Windows.Forms.Label label;
		private bool bPaintOnce;
		public TransparentLabel(System.Windows.Forms.Label label)
		{
			this.Enabled = false;

			// Copy some of the label's properties
			this.label         = label;
			// Size, place, font and colour are copied once here. Only later text changes are
			// followed.
			this.Size          = label.Size;
			this.Location      = label.Location;
			this.Font          = label.Font;
			this.ForeColor     = label.ForeColor;

			// Adopt label changes
			label.TextChanged += new EventHandler(On_TextChanged);
		}

		// If the label is changed on the way, it needs to be redrawn
		private void On_TextChanged(Object sender, EventArgs e)
		{
			this.Invalidate();
		}

		// Prevent Control Paint from erasing the background
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Painting runs in pairs. This first pass hides the control so the parent repaints the
			// area beneath it. Showing it again then triggers the second pass, which draws the
			// text.
			if (!this.bPaintOnce)
			{
				this.bPaintOnce = true;
				
				this.Visible = false;
				this.Parent.Invalidate(this.Bounds);
				// Update makes the parent repaint now, before Visible is set back, so the image is
				// already in place under the text.
				this.Parent.Update();
				this.Visible = true;
			}
			else
			{
				this.bPaintOnce = false;

				// Drawing stuff
				Graphics g     = e.Graphics;
				Font text_font = this.Font;
				SolidBrush sb  = new SolidBrush(this.ForeColor);
				
				// Only the text is drawn, one pixel in from the corner. The background stays as
				// the parent painted it.
				g.DrawString(this.label.Text, text_font, sb, 1, 1);
				
				// Releasing resources
				sb.Dispose();
			}
		}
	}
}
