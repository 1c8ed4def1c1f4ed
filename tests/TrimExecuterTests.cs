/*
 * Tests the Trimmer's ExecuteTrimming on pictures of black blocks on white. Trim disposes both the
 * input and the result. It also checks that TrimSize matches the result and returns the cut area
 * as TrimPosition plus the result's size.
 */
using System.Drawing;
using Xunit;

public class TrimExecuterTests
{
	private static Rectangle Trim(App app, Bitmap bitmap)
	{
		using (bitmap)
		using (Bitmap trimmed = app.Manager.Trimmer.ExecuteTrimming(bitmap))
		{
			Assert.Equal(app.Manager.Trimmer.TrimSize, trimmed.Size);
			return new Rectangle(app.Manager.Trimmer.TrimPosition, trimmed.Size);
		}
	}

	[Fact]
	public void FilledRectangleIsCutOut()
	{
		using (App app = new App())
		{
			Assert.Equal(new Rectangle(20, 15, 40, 30), Trim(app, Ui.Picture(100, 80, new Rectangle(20, 15, 40, 30))));
		}
	}

	[Fact]
	public void BlankImageIsKeptWhole()
	{
		using (App app = new App())
		{
			// A picture with no content comes back at its full 50 by 40.
			Assert.Equal(new Rectangle(0, 0, 50, 40), Trim(app, Ui.Picture(50, 40)));
		}
	}

	[Fact]
	public void ThresholdDecidesWhatCountsAsMargin()
	{
		using (App app = new App())
		{
			Bitmap bitmap = Ui.Picture(100, 80, new Rectangle(20, 15, 40, 30));
			// This pixel differs only a little from white.
			bitmap.SetPixel(5, 70, Color.FromArgb(246, 250, 255));
			app.Manager.ConvertOptions.Threshold = 10;
			// Trim disposes its bitmap, so the first call gets a clone and the second gets the
			// original.
			Assert.Equal(new Rectangle(20, 15, 40, 30), Trim(app, (Bitmap)bitmap.Clone()));
			app.Manager.ConvertOptions.Threshold = 0;
			// With threshold 0 the pixel counts as content, so the area spans x 5 to 59 and y 15
			// to 70: 55 by 56.
			Assert.Equal(new Rectangle(5, 15, 55, 56), Trim(app, bitmap));
		}
	}

	[Fact]
	public void ThinLinesAreKept()
	{
		using (App app = new App())
		{
			// One-pixel-high and one-pixel-wide lines keep their exact size.
			Assert.Equal(new Rectangle(30, 50, 141, 1), Trim(app, Ui.Picture(200, 100, new Rectangle(30, 50, 141, 1))));
			Assert.Equal(new Rectangle(30, 20, 1, 41), Trim(app, Ui.Picture(200, 100, new Rectangle(30, 20, 1, 41))));
			// The top row reaches further right than the rows below it.
			Assert.Equal(new Rectangle(10, 10, 90, 30), Trim(app, Ui.Picture(200, 100, new Rectangle(10, 10, 90, 1), new Rectangle(10, 10, 20, 30))));
			// Content that starts in the last column.
			Assert.Equal(new Rectangle(150, 10, 50, 31), Trim(app, Ui.Picture(200, 100, new Rectangle(199, 10, 1, 1), new Rectangle(150, 40, 30, 1))));
		}
	}
}
