/*
 * Tests ControlManager.SaveImage for each output format and for the JPEG quality setting. Save
 * refreshes the encoder parameters after the test changes Format or Quality. It then builds the
 * file name from FilenameExtension and saves the given bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Syretra.Tools.ImageTrimmer.Model;
using Xunit;

public class SaveTests
{
	private static string Save(App app, Bitmap bitmap, string name)
	{
		app.Manager.SetEncoderParameters();
		string path = Path.Combine(app.Folder, name + app.Manager.FilenameExtension);
		// The using statement disposes the picture once it is saved, so callers can pass a new
		// bitmap inline.
		using (bitmap) app.Manager.SaveImage(bitmap, path);
		return path;
	}

	[Fact]
	public void EachFormatSavesWithItsCodecAndExtension()
	{
		using (App app = new App())
		{
			ImageFormatType[] formats = { ImageFormatType.BMP, ImageFormatType.JPEG, ImageFormatType.PNG, ImageFormatType.TIFF };
			string[] extensions = { ".bmp", ".jpg", ".png", ".tif" };
			ImageFormat[] written = { ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Tiff };
			for (int i = 0; i < formats.Length; i++)
			{
				app.Manager.ConvertOptions.Format = formats[i];
				string path = Save(app, Ui.Picture(30, 20, new Rectangle(5, 5, 10, 10)), "picture");
				Assert.Equal(extensions[i], Path.GetExtension(path));
				using (Bitmap bitmap = new Bitmap(path))
				{
					Assert.Equal(written[i].Guid, bitmap.RawFormat.Guid);
					// Saving keeps the full 30 by 20 size; SaveImage does not trim.
					Assert.Equal(new Size(30, 20), bitmap.Size);
				}
			}
		}
	}

	[Fact]
	public void JpegQualityIsApplied()
	{
		using (App app = new App())
		{
			app.Manager.ConvertOptions.Format = ImageFormatType.JPEG;
			Rectangle[] squares = new Rectangle[40];
			// Forty small scattered blocks give the picture detail, so the quality setting changes
			// the file size; for example, i = 1 gives a 4 by 3 block at (7, 13).
			for (int i = 0; i < squares.Length; i++) squares[i] = new Rectangle(i * 7 % 97, i * 13 % 71, 3 + i % 5, 2 + i % 4);
			app.Manager.ConvertOptions.Quality = 10;
			long low = new FileInfo(Save(app, Ui.Picture(100, 80, squares), "low")).Length;
			app.Manager.ConvertOptions.Quality = 100;
			long high = new FileInfo(Save(app, Ui.Picture(100, 80, squares), "high")).Length;
			// The failure message shows both sizes.
			Assert.True(low * 2 < high, low + " against " + high);
		}
	}
}
