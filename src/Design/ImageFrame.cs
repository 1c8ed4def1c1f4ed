using System.Drawing;
using System.Windows.Forms;

namespace Syretra.Tools.ImageTrimmer.Design
{
	/// <summary>
	/// A form class of Image-Frame.<br/>
	/// The image-frame is form to display the original image
	/// and executed trimmed image.
	/// </summary>
	public class ImageFrame : Form
	{
		/// <summary>
		/// The controller class of this form.
		/// </summary>
		private ImageFrameController controller;

		/// <summary>
		/// Image now displaying.<br/>
		/// This value is clone image of when the SetDisplayImage() method is called.
		/// Image is clipped if over image-box size.
		/// </summary>
		private Bitmap image;

		/// <summary>
		/// Panel to display image.
		/// </summary>
		private PictureBox pictureBox;


		/// <summary>
		/// The controller class of this form.
		/// </summary>
		public ImageFrameController ImageController
		{
			get { return(controller); }
		}

		/// <summary>
		/// Image now displaying.<br/>
		/// This value is clone image of when the SetDisplayImage() method is called.
		/// Image is clipped if over image-box size.
		/// </summary>
		public Bitmap DisplayImage
		{
			get { return(this.image); }
		}

		/// <summary>
		/// Panel to display image.
		/// </summary>
		public PictureBox ImagePictureBox
		{
			get { return(this.pictureBox); }
		}




		/// <summary>
		/// Initialize form object.
		/// </summary>
		public ImageFrame(ImageFrameController controller)
		{
			this.controller = controller;
			this.image      = null;

			Point mainLocation = controller.AllControlManager.MainController.MainView.Location;
			this.Name                = "ImageTrimmer";
			this.Text                = string.Empty;
			this.ControlBox          = false;
			this.ShowInTaskbar       = false;
			// Manual start position is needed, or the SetDesktopLocation call below is overridden
			// when the form is first shown.
			this.StartPosition       = FormStartPosition.Manual;
			this.SetDesktopLocation(0, 0);
			this.Icon                = controller.AllControlManager.Resources.IconApplication;
			// With KeyPreview the form's KeyDown sees keys first, even when the picture box or
			// panel has focus.
			this.KeyPreview          = true;
			this.KeyDown            += new KeyEventHandler(controller.FormKeyEventHandler);

			this.SuspendLayout();

			this.SetPanelRoot();

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Set panel for root page.
		/// </summary>
		private void SetPanelRoot()
		{
			MouseEventHandler mouseDown = new MouseEventHandler(controller.FormMouseDownEventHandler);
			MouseEventHandler mouseMove = new MouseEventHandler(controller.FormMouseMoveEventHandler);

			// Panel of image.
			pictureBox = new PictureBox();
			// AutoSize makes the picture box take the image size; SetDisplayImage then copies that
			// size to the client area.
			pictureBox.SizeMode           = PictureBoxSizeMode.AutoSize;
			pictureBox.Image              = image;
			pictureBox.MouseDown         += mouseDown;
			pictureBox.MouseMove         += mouseMove;

			// Panel dock added in image-frame.
			Panel panel = new Panel();
			panel.Dock           = DockStyle.Fill;
			// AutoScroll lets images larger than the frame be scrolled instead of cut off.
			panel.AutoScroll     = true;
			panel.MouseDown     += mouseDown;
			panel.MouseMove     += mouseMove;
			panel.Controls.Add(pictureBox);			
			base.Controls.Add(panel);
		}

		/// <summary>
		/// Show this form if display image exist.
		/// </summary>
		new public void Show()
		{
			// Show does nothing until an image has been set, so an empty frame never appears.
			if(image != null)
			{
				base.Show();
			}
		}

		/// <summary>
		/// Set image to display.
		/// </summary>
		/// <param name="bitmap">Image cloning to set. (If null, image is not be set.)</param>
		public void SetDisplayImage(Bitmap bitmap)
		{
			// The frame owns its clone, so the previous one is disposed before it is replaced;
			// passing null clears the display.
			if(this.image != null)
			{
				this.image.Dispose();
			}
			this.image = null;

			if(bitmap != null)
			{
				// A clone is kept so the caller may dispose or change its own bitmap afterwards.
				this.image = bitmap.Clone(new Rectangle(new Point(0, 0), bitmap.Size), bitmap.PixelFormat);
			}
			// The picture box gets the image first, so its auto size is current when the client
			// size is taken from it. Mono sizes an auto-size box only in its parent's layout.
			pictureBox.Image = image;
			pictureBox.Parent.PerformLayout();
			this.ClientSize = pictureBox.Size;
		}
	}
}
