/*
 * Image cell for the advanced list that shows one of two caller-supplied bitmaps, chosen from each
 * row's bound value.
 */
using Resco.Controls.AdvancedList;
using System.Drawing;

namespace garsaTra.CF.Controls
{
	public class CheckBoxCell : ImageCell
	{
		public Bitmap BitmapCheckYes;
		public Bitmap BitmapCheckNo;

		public CheckBoxCell() : base()
		{
			this.Border = BorderType.None;
			this.AutoResize = true;	
		}
		
		public CheckBoxCell(CheckBoxCell cell) : base(cell)
		{
		}
		
		public override Cell Clone()
		{
			return new CheckBoxCell(this);
		}
		
		protected override Image GetImage(object data)
		{
			// Only a boxed true shows BitmapCheckYes. False, null or any non-bool value shows
			// BitmapCheckNo.
			if (data is bool && (bool)data == true)
			{
				return BitmapCheckYes;
			}
			
			return BitmapCheckNo;
		}
		
	}
}
