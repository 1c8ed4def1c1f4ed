using System.Drawing;
using System.Windows.Forms;

namespace Syretra.Tools.ImageTrimmer
{
	/// <summary>
	/// It is class for execute trimming.
	/// </summary>
	public class TrimExecuter
	{
		/// <summary>
		/// The manager class of this class.
		/// </summary>
		private ControlManager controlManager;

		/// <summary>
		/// Image of trimming target.
		/// </summary>
		private Bitmap image;

		/// <summary>
		/// Color of top-left of image.<br/>
		/// It is used when executing trimming.
		/// </summary>
		private Color sourceColor;

		/// <summary>
		/// Position after executed trimming.<br/>
		/// Make empty size if not executed.
		/// </summary>
		private Point trimPosition;

		/// <summary>
		/// size after executed trimming.<br/>
		/// Make empty size if not executed.
		/// </summary>
		private Size trimSize;


		/// <summary>
		/// The manager class of this class.
		/// </summary>
		public ControlManager AllControlManager
		{
			get { return(controlManager); }
		}

		/// <summary>
		/// Position after executed trimming.<br/>
		/// Make empty size if not executed.
		/// </summary>
		public Point TrimPosition
		{
			get { return(this.trimPosition); }
		}

		/// <summary>
		/// size after executed trimming.<br/>
		/// Make empty size if not executed.
		/// </summary>
		public Size TrimSize
		{
			get { return(this.trimSize); }
		}

		/// <summary>
		/// Initialize with the manager class.
		/// </summary>
		public TrimExecuter(ControlManager controlManager)
		{
			this.controlManager = controlManager;
			this.image          = null;
			this.trimPosition   = Point.Empty;
			this.trimSize       = Size.Empty;
		}



		/// <summary>
		/// Execute trimming.
		/// </summary>
		/// <param name="bitmap">Target image.</param>
		/// <returns>Executed image after trimming.</returns>
		public Bitmap ExecuteTrimming(Bitmap bitmap)
		{
			// A null bitmap gives null, with no cursor or control changes.
			if(bitmap == null) return(null);

			// Pixels are read from this working clone, which is always disposed in the finally
			// block; the result is cut from the caller's bitmap.
			image = bitmap.Clone(new Rectangle(new Point(0, 0), bitmap.Size), bitmap.PixelFormat);

			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// Main controls stay disabled during the scan because Application.DoEvents below lets
			// other UI messages run.
			controlManager.MainController.SetEnableControls(false);

			try
			{
				this.ExecuteTrimmingBlank();
			}
			catch
			{
				// Any exception during the scan makes the result null; the finally block still
				// restores the controls and the cursor.
				return(null);
			}
			finally
			{
				controlManager.MainController.SetEnableControls(true);
				Cursor.Current = previousCursor;
				image.Dispose();
			}

			// Clone with the found rectangle; for example position (2,3) and size 8x5 copies
			// columns 2 to 9 and rows 3 to 7.
			return(bitmap.Clone(new Rectangle(this.trimPosition, this.trimSize), bitmap.PixelFormat));
		}

		/// <summary>
		/// Special method to trim blank space.
		/// </summary>
		private void ExecuteTrimmingBlank()
		{
			Point topLeft = new Point(0, 0);

			// Get source color.
			this.sourceColor = image.GetPixel(topLeft.X, topLeft.Y);
			Application.DoEvents();

			// Search Blank
			topLeft = SearchBlankTopLeft();
			Application.DoEvents();
			Point bottomRight = SearchBlankBottomRight(topLeft);

			// Return value.
			this.trimPosition.X = topLeft.X;
			this.trimPosition.Y = topLeft.Y;
			// The found corners are inclusive, hence the +1: top-left (2,3) and bottom-right (9,7)
			// give 8x5.
			this.trimSize.Width  = bottomRight.X - topLeft.X + 1;
			this.trimSize.Height = bottomRight.Y - topLeft.Y + 1;

			// When completely the same.
			if(trimSize.Width <= 0 || trimSize.Height <= 0)
			{
				// When no positive area is found, the whole image is kept.
				this.trimPosition.X  = 0;
				this.trimPosition.Y  = 0;
				this.trimSize        = image.Size;
			}
		}

		/// <summary>
		/// Judge same color or absolute value converted color.
		/// </summary>
		/// <param name="destination">Coordinates of judgement.</param>
		/// <returns>value in the range?</returns>
		private bool JudgeSameColor(Point destination)
		{
			Color judgementColor = image.GetPixel(destination.X, destination.Y);

			// Is it the same color?
			if(this.sourceColor == judgementColor)
			{
				return(true);
			}

			// absolute value conversion.
			int value = controlManager.ConvertOptions.Threshold;
			// A positive threshold accepts each channel within an inclusive band: source R 200
			// with threshold 10 accepts 190 to 210. Alpha is ignored here. Zero or less means only
			// an exact match.
			if(value > 0)
			{
				if(sourceColor.R - value <= judgementColor.R && sourceColor.R + value >= judgementColor.R &&
				   sourceColor.G - value <= judgementColor.G && sourceColor.G + value >= judgementColor.G &&
				   sourceColor.B - value <= judgementColor.B && sourceColor.B + value >= judgementColor.B)
				{
					return(true);
				}
			}
			return(false);
		}

		/// <summary>
		/// Search top-left blank space coordinates.
		/// </summary>
		/// <returns>Searched Coordinates.</returns>
		private Point SearchBlankTopLeft()
		{
			// Scans rows from the top. xblankLeft narrows to the leftmost differing column seen so
			// far. While it stays one past the last column, the row counts as border and the top
			// moves below it.
			Point topLeft    = new Point(0, 0);
			int   xlimitLeft = topLeft.X;
			int   yblankTop  = topLeft.Y;

			int xblankLeft  = image.Size.Width;
			for(int y = yblankTop; y < image.Size.Height; y++)
			{
				for(int x = xlimitLeft; x < xblankLeft; x++)
				{
					// Change left-range if no blank space.
					if(! this.JudgeSameColor(new Point(x, y)))
					{
						xblankLeft = x;
						break;
					}
				}
				if(xblankLeft == image.Size.Width)
				{
					topLeft.Y = y + 1;		// Increment adjustment.
				}
				else
				if(xblankLeft == xlimitLeft)
				{
					// Once a row differs at the left limit, no further narrowing is possible.
					break;
				}
			}

			topLeft.X = xblankLeft;
			return(topLeft);
		}

		/// <summary>
		/// Search bottom-right blank space coordinates.
		/// </summary>
		/// <param name="blankTopLeft">Coordinates of top-left blank.<br/>This method return value of SearchBlankTopLeft().</param>
		/// <returns>Searched Coordinates.</returns>
		private Point SearchBlankBottomRight(Point blankTopLeft)
		{
			// Mirror of the top-left search: scans rows upward from the bottom, down to and
			// including the found top. xblankRight widens to the rightmost differing column; it
			// starts one left of the found left edge, so a difference in that column counts too.
			Point bottomRight  = new Point(image.Size.Width - 1, image.Size.Height - 1);
			int   xlimitRight  = bottomRight.X;
			int   yblankBottom = bottomRight.Y;

			int xblankRight  = blankTopLeft.X - 1;
			for(int y = yblankBottom; y >= blankTopLeft.Y; y--)
			{
				for(int x = xlimitRight; x > xblankRight; x--)
				{
					// Change right-range if no blank space.
					if(! this.JudgeSameColor(new Point(x, y)))
					{
						xblankRight = x;
						break;
					}
				}
				if(xblankRight == blankTopLeft.X - 1)
				{
					// A row with no difference from the found left edge on counts as border, so
					// the bottom moves above it.
					bottomRight.Y = y - 1;		// Decrement adjustment.
				}
				else
				if(xblankRight == xlimitRight)
				{
					break;
				}
			}

			bottomRight.X = xblankRight;
			return(bottomRight);
		}
	}
}
