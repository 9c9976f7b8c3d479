/*
 * Draws 40 bytes of character data as black 2x2 dots on a 188x16 bitmap: eight groups of five
 * bytes, each byte one column of eight dots with bit 7 at the top.
 */
namespace garsaTra.VKD
{
	public class CGRAM
	{
		public static System.Drawing.Bitmap GetImage(byte[] cgram)
		{
			System.Drawing.Bitmap bitmap	= new System.Drawing.Bitmap(188, 16);
			using(System.Drawing.Graphics g	= System.Drawing.Graphics.FromImage(bitmap))
			{
				using(System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
				{
					int cgramCount	= 0;
					// width holds the x position and column the y position; x moves 2 per byte and
					// a further 4 between groups.
					int width		= 0;
					int column		= 0;
					for(int plane = 0; plane < 8; plane++)
					{						
						for(int row = 0; row < 5; row++)
						{
							byte character	= cgram[cgramCount];							
							for(int bit = 7; bit >= 0; bit--)
							{
								if((character & (byte)System.Math.Pow(2, bit)) != 0)
									g.FillRectangle(brush, width, column, 2, 2);
 
								column += 2;
							}
							width += 2;
							column = 0;
							cgramCount++;
						}						
						width += 4;
					}
				}
			}
			return bitmap;
		}
    }
}
