using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace chat
{
	/// <summary>
	/// This class is a modification to a .net ListBox, changed to act more like a chat window.
	/// The ListBox will Draw multiline strings respecting the width of the control.
	/// </summary>
	public class MultiLineListBox : ListBox
	{
		public MultiLineListBox()
		{
			// Variable owner-draw makes the list box ask OnMeasureItem for each item's height, so
			// a wrapped message gets as many lines as it needs instead of a single fixed row.
			this.DrawMode = DrawMode.OwnerDrawVariable;
			this.ScrollAlwaysVisible = true;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			// Check to see if we are in Designer mode, if so, we dont want to invoke custom code
			if (base.Site != null) 
			{
				return;
			}

			if (e.Index > -1)
			{
				// Passing the control width as the layout width makes MeasureString wrap the text,
				// so the height grows with the number of wrapped lines.
				SizeF ToMeasure = e.Graphics.MeasureString( Items[e.Index].ToString(), this.Font, this.Width);

				// Adds 3 pixels of spacing between messages; the cast below then drops any
				// fraction, e.g. 31.6 + 3 becomes 34.
				ToMeasure.Height = ToMeasure.Height + 3;

				e.ItemHeight = (int) ToMeasure.Height;
				e.ItemWidth = this.Width;
			}

		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Check to see if we are in Designer mode, if so, we dont want to invoke custom code
			if (base.Site != null) 
			{
				return;
			}

			if (e.Index > -1)
			{
				string s = Items[e.Index].ToString();

				if ((e.State & DrawItemState.Selected) == 0)
				{
					e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
					e.Graphics.DrawString( s, this.Font, SystemBrushes.WindowText, e.Bounds );
				} 
				else 
				{
					e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
					e.Graphics.DrawString( s, this.Font, SystemBrushes.HighlightText, e.Bounds );
				}
				
			}
		}

	}
}
