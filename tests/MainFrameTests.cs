/*
 * Tests the main window and the image frame through App. A dropped file opens an image. Menu items
 * are found by position, and keys and toolbar clicks are raised through Ui. Content is a block
 * drawn on a 200 by 100 white picture. Its odd 81 by 51 size makes a trimmed image easy to tell
 * from the whole one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class MainFrameTests
{
	private static readonly Rectangle Content = new Rectangle(40, 20, 81, 51);

	[Fact]
	public void DroppedImageIsOpened()
	{
		using (App app = new App())
		{
			string path = app.Picture("rect.png", 200, 100, Content);
			app.Drop(path);
			Assert.Equal(new Size(200, 100), app.Main.MainImage.Size);
			Assert.NotNull(app.Main.MainThumbnailImageBox.Image);
			Assert.Equal("rect.png", app.Main.MainImageInfo.Filename);
			Assert.Equal(path, app.Main.MainOpenFileDialog.FileName);
			Assert.Contains("Opened." + Environment.NewLine + "\"" + path + "\"", app.Messages);
			// This File menu item is enabled only once an image is open; the next test checks it
			// is disabled again after a failed open.
			Assert.True(app.Menu(0, 2).Enabled);
		}
	}

	[Fact]
	public void FileThatIsNotAnImageGivesRedErrorAndNoImage()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			string path = Path.Combine(app.Folder, "notes.txt");
			File.WriteAllText(path, "not an image");
			// The valid drop first shows that a failed open also drops the image that was open
			// before.
			app.Drop(path);
			Assert.Null(app.Main.MainImage);
			Assert.Equal("None", app.Main.MainImageInfo.Location);
			Assert.False(app.Menu(0, 2).Enabled);
			Assert.Equal(Color.Red.ToArgb(), app.ColorOf("The file could not be opened as an image.").ToArgb());
		}
	}

	[Fact]
	public void CloseDropsTheImage()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			app.Menu(0, 1).PerformClick();
			Assert.Null(app.Main.MainImage);
			Assert.Null(app.Frame.DisplayImage);
			Assert.Null(app.Main.MainThumbnailImageBox.Image);
		}
	}

	[Fact]
	public void TrimKeyShowsTheTrimmedImage()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			// F5 goes through ProcessCmdKey, as a shortcut key would.
			Ui.Press(app.Main, Keys.F5);
			Assert.True(app.Frame.Visible);
			Assert.Equal(Content.Size, app.Frame.DisplayImage.Size);
			Assert.Contains("Trimmed. (", app.Messages);
			// The message gives the size before and after the trim, 200 by 100 to 81 by 51.
			Assert.Contains("{Width=200, Height=100} to {Width=81, Height=51}", app.Messages);
		}
	}

	[Fact]
	public void ShowHideAndRedraw()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			ToolBarButton showHide = app.Main.MainToolBar.Buttons[3];
			// Toolbar button 3 toggles the frame; the second click hides it again.
			Ui.Raise(app.Main.MainToolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(showHide));
			Assert.True(app.Frame.Visible);
			// The frame's client area fits the untrimmed 200 by 100 image.
			Assert.Equal(new Size(200, 100), app.Frame.ClientSize);
			Ui.Raise(app.Main.MainToolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(showHide));
			Assert.False(app.Frame.Visible);

			// Tools item 2 is Trim, as StartTests checks by its text. Tools item 3 brings back the
			// whole image and also shows the frame.
			app.Menu(1, 2).PerformClick();
			Assert.Equal(Content.Size, app.Frame.DisplayImage.Size);
			app.Frame.Hide();
			app.Menu(1, 3).PerformClick();
			Assert.True(app.Frame.Visible);
			Assert.Equal(new Size(200, 100), app.Frame.DisplayImage.Size);
		}
	}

	[Fact]
	public void ImageFrameKeysAndDrag()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			app.Frame.Show();
			// In the frame, F5 trims and F7 brings back the whole image. Escape and F4 each hide
			// the frame.
			Ui.Raise(app.Frame, "OnKeyDown", new KeyEventArgs(Keys.F5));
			Assert.Equal(Content.Size, app.Frame.DisplayImage.Size);
			Ui.Raise(app.Frame, "OnKeyDown", new KeyEventArgs(Keys.F7));
			Assert.Equal(new Size(200, 100), app.Frame.DisplayImage.Size);
			Ui.Raise(app.Frame, "OnKeyDown", new KeyEventArgs(Keys.Escape));
			Assert.False(app.Frame.Visible);
			app.Frame.Show();
			Ui.Raise(app.Frame, "OnKeyDown", new KeyEventArgs(Keys.F4));
			Assert.False(app.Frame.Visible);

			app.Frame.Show();
			Point start = app.Frame.Location;
			PictureBox box = app.Frame.ImagePictureBox;
			// Pressing at (10, 10) and moving to (40, 25) with the left button held moves the
			// frame by the same 30 by 15.
			Ui.Raise(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Ui.Raise(box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 40, 25, 0));
			Assert.Equal(new Point(start.X + 30, start.Y + 15), app.Frame.Location);
		}
	}

	[Fact]
	public void SaveAsWritesTheFormatAndReopens()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			// Trimming first makes the saved file 81 by 51 instead of 200 by 100.
			app.Menu(1, 2).PerformClick();
			app.Manager.ConvertOptions.Format = Syretra.Tools.ImageTrimmer.Model.ImageFormatType.JPEG;
			using (Ui.Answer(dialog => dialog.AcceptButton.PerformClick()))
			{
				// Toolbar button 1 opens a save dialog, which the answer accepts. The file gets
				// the JPEG extension next to the opened picture, and the main window then shows
				// the saved file.
				Ui.Raise(app.Main.MainToolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(app.Main.MainToolBar.Buttons[1]));
			}
			string saved = Path.Combine(app.Folder, "rect.jpg");
			using (Bitmap written = new Bitmap(saved))
			{
				Assert.Equal(ImageFormat.Jpeg.Guid, written.RawFormat.Guid);
				Assert.Equal(Content.Size, written.Size);
			}
			Assert.Contains("Saved." + Environment.NewLine + "\"" + saved + "\"", app.Messages);
			Assert.Equal(Content.Size, app.Main.MainImage.Size);
			Assert.Equal("rect.jpg", app.Main.MainImageInfo.Filename);
		}
	}

	[Fact]
	public void ClipboardCreateWithoutBitmapKeepsTheImage()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			Bitmap image = app.Main.MainImage;
			Clipboard.SetText("no bitmap");
			// File submenu item 0 builds an image from the clipboard. The clipboard holds only
			// text, so the open image and its information stay as they were.
			app.Menu(0, 4).MenuItems[0].PerformClick();
			Assert.Same(image, app.Main.MainImage);
			Assert.Equal("rect.png", app.Main.MainImageInfo.Filename);
			// With no display image, as after a trim that gave none, Copy leaves the clipboard as it was.
			app.Frame.SetDisplayImage(null);
			app.Menu(0, 4).MenuItems[1].PerformClick();
			Assert.Equal("no bitmap", Clipboard.GetText());
		}
	}

	[Fact]
	public void StatusBarShowsMenuDescriptionAndClearsOnClick()
	{
		using (App app = new App())
		{
			StatusBarPanel panel = app.Main.MainStatusBar.Panels[0];
			// Selecting a menu item puts its description in the first panel; clicking that panel
			// clears it.
			app.Menu(0, 0).PerformSelect();
			Assert.Equal("Opens an image file.", panel.Text);
			Ui.Raise(app.Main.MainStatusBar, "OnPanelClick", new StatusBarPanelClickEventArgs(panel, MouseButtons.Left, 1, 0, 0));
			Assert.Equal(string.Empty, panel.Text);
		}
	}

	[Fact]
	public void AboutShowsTheVersionBox()
	{
		using (App app = new App())
		{
			string caption = null;
			using (Ui.Answer(box => { caption = box.Text; box.AcceptButton.PerformClick(); }))
			{
				// Help item 3 opens the box; the answer reads its caption before closing it.
				app.Menu(2, 3).PerformClick();
			}
			Assert.Equal("About ImageTrimmer", caption);
		}
	}

	[Fact]
	public void ExitClosesBothWindows()
	{
		using (App app = new App())
		{
			app.Drop(app.Picture("rect.png", 200, 100, Content));
			app.Main.Show();
			app.Frame.Show();
			// File item 6 hides both windows and releases the open image.
			app.Menu(0, 6).PerformClick();
			Assert.False(app.Main.Visible);
			Assert.False(app.Frame.Visible);
			Assert.Null(app.Main.MainImage);
		}
	}
}
