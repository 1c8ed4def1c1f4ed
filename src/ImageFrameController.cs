using System;
using System.Drawing;
using System.Windows.Forms;

using Syretra.Tools.ImageTrimmer.Design;

namespace Syretra.Tools.ImageTrimmer
{
	/// <summary>
	/// A material of Image-Frame.<br/>
	/// The image-frame is form to display the original image
	/// and executed trimmed image.
	/// </summary>
	public class ImageFrameController
	{
		/// <summary>
		/// The manager class of this controller.
		/// </summary>
		private ControlManager controlManager;

		/// <summary>
		/// Image frame.
		/// </summary>
		private ImageFrame view;

		/// <summary>
		/// Mouse point of the frame start.
		/// </summary>
		private Point mousePoint;


		/// <summary>
		/// The manager class of this controller.
		/// </summary>
		public ControlManager AllControlManager
		{
			get { return(controlManager); }
		}

		/// <summary>
		/// Image frame.
		/// </summary>
		public ImageFrame ImageView
		{
			get { return(this.view); }
		}

		/// <summary>
		/// Initialize with the manager class and create the image frame.
		/// </summary>
		public ImageFrameController(ControlManager controlManager)
		{
			this.controlManager = controlManager;
			this.mousePoint     = Point.Empty;
			this.view           = new ImageFrame(this);
		}



		/// <summary>
		/// KeyDown event handler when Form's KeyPreview property is true.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		public void FormKeyEventHandler(object sender, KeyEventArgs e)
		{
			// Escape and F4 only hide the frame, so the same form and its image stay available to
			// show again.
			if(e.KeyCode == Keys.Escape || e.KeyCode == Keys.F4)
			{
				// Close the this form.
				view.Hide();
			}
			else if(e.KeyCode == Keys.F5)
			{
				// Trimming reloading with the same path.
				controlManager.MainController.MenuTrimmingEventHandler(this, EventArgs.Empty);
			}
			else if(e.KeyCode == Keys.F7)
			{
				// Trimming the same area.
				controlManager.MainController.MenuRedrawEventHandler(this, EventArgs.Empty);
			}
			else if(e.KeyCode == Keys.Tab)
			{
				// Return to main form.
				controlManager.MainController.MainView.BringToFront();
			}
		}

		/// <summary>
		/// MouseDown event handler of image-frame.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		public void FormMouseDownEventHandler(object sender, MouseEventArgs e)
		{
			// Store the start point negated, so the move handler's addition gives the distance
			// the pointer has moved since the button went down.
			if(e.Button == MouseButtons.Left)
			{
				this.mousePoint = new Point(-e.X, -e.Y);
			}
		}

		/// <summary>
		/// MouseMove event handler of image-frame.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		public void FormMouseMoveEventHandler(object sender, MouseEventArgs e)
		{
			// Does it need to move control?
			if(e.Button == MouseButtons.Left)
			{
				// While the left button is held, the frame is moved by the pointer position plus
				// the stored start point. Both the picture box and the panel route here, so
				// dragging works on the image and on the empty scroll area.
				view.SetDesktopLocation(
					view.Left + this.mousePoint.X + e.X,
					view.Top + this.mousePoint.Y + e.Y);
			}
		}
	}
}
