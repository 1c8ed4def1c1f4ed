using System;
using System.Drawing;
using System.Windows.Forms;

using Syretra.Tools.ImageTrimmer.Design;
using Syretra.Tools.ImageTrimmer.Model;

namespace Syretra.Tools.ImageTrimmer.Design
{
	/// <summary>
	/// Dialog for batch convert setting.
	/// </summary>
	public class BatchConvertDialog : Form
	{
		/// <summary>
		/// The manager class of this class.
		/// </summary>
		private ControlManager controlManager;

		/// <summary>
		/// Comment text block.
		/// </summary>
		private RichTextBox textBoxComment;

		/// <summary>
		/// Parent panel.
		/// </summary>
		private Panel panelParent;

		/// <summary>
		/// Panel of setup items.
		/// </summary>
		private Panel panelItems;

		/// <summary>
		/// Grid of setup items.
		/// </summary>
		private PropertyGrid setupGrid;

		/// <summary>
		/// Panel of buttons.
		/// </summary>
		private Panel panelButtons;

		/// <summary>
		/// Ok button.
		/// </summary>
		private Button buttonOk;

		/// <summary>
		/// Cancel button.
		/// </summary>
		private Button buttonCancel;

		/// <summary>
		/// Help button.
		/// </summary>
		private Button buttonHelp;

		/// <summary>
		/// Holder of convert information.
		/// </summary>
		private BatchConvertInformation convertInfo;

		/// <summary>
		/// BackUp of convert information.
		/// </summary>
		private BatchConvertInformation backupConvertInfo;


		/// <summary>
		/// The manager class of this class.
		/// </summary>
		public ControlManager AllControlManager
		{
			get { return(controlManager); }
		}

		/// <summary>
		/// Grid of setup items.
		/// </summary>
		public PropertyGrid BatchSetupGrid
		{
			get { return(this.setupGrid); }
		}

		/// <summary>
		/// Convert information.
		/// </summary>
		public BatchConvertInformation BatchOptions
		{
			get { return(this.convertInfo); }
			set { this.convertInfo = value; }
		}

		/// <summary>
		/// Initialize and Show the dialog.
		/// </summary>
		public BatchConvertDialog(ControlManager controlManager)
		{
			this.controlManager = controlManager;

			// Set dialog params.
			this.Size            = new Size(380, 420);
			this.Text            = ResourcesManager.GetResourceMessage("MBC006");
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			// The owner must be set for CenterParent to place the dialog over the main window.
			this.Owner           = controlManager.MainController.MainView;
			this.StartPosition   = FormStartPosition.CenterParent;
			this.ShowInTaskbar   = false;
			this.MaximizeBox     = false;
			this.MinimizeBox     = false;
			this.HelpButton      = false;
			this.DockPadding.All = SystemInformation.FixedFrameBorderSize.Width;

			// Set values.
			convertInfo             = new BatchConvertInformation();
			// The backup keeps only the input path, output path and overwrite prompt, the fields
			// Cancel restores.
			backupConvertInfo       = new BatchConvertInformation();

			this.SuspendLayout();

			this.SetPanelRoot();

			this.ResumeLayout(false);

			// Execute action.
			this.ChangeLabelText();
		}

		/// <summary>
		/// Set panel for root page.
		/// </summary>
		private void SetPanelRoot()
		{
			// Comment text block.
			Panel panelComment = new Panel();
			panelComment.Dock            = DockStyle.Top;
			panelComment.DockPadding.All = 1;
			panelComment.BorderStyle     = BorderStyle.FixedSingle;
			// One sixth of the dialog height: 420 / 6 = 70 pixels.
			panelComment.Height          = this.Size.Height / 6;
			   textBoxComment = new RichTextBox();
			   textBoxComment.Dock          = DockStyle.Fill;
			   textBoxComment.AutoWordSelection = true;
			   textBoxComment.BorderStyle   = BorderStyle.None;
			   textBoxComment.DetectUrls    = false;
			   textBoxComment.Multiline     = true;
			   textBoxComment.ReadOnly      = true;
			   textBoxComment.TabStop       = false;
			panelComment.Controls.Add(this.textBoxComment);

			// Parent panel.
			this.panelParent = new Panel();
			this.panelParent.Dock = DockStyle.Fill;
			this.SetPanelItems();

			// Buttons panel.
			this.panelButtons = new Panel();
			this.panelButtons.Dock = DockStyle.Bottom;
			this.SetPanelButtons();

			// Set panels.
			this.Controls.AddRange(new Control[] {
													 this.panelParent,
													 panelComment,
													 this.panelButtons
												 });
		}

		/// <summary>
		/// Set panel for items.
		/// </summary>
		private void SetPanelItems()
		{
			this.panelParent.DockPadding.All = SystemInformation.FixedFrameBorderSize.Width;

			// Item convert group box.
			GroupBox groupBoxSetupGrid = new GroupBox();
			// A two-pixel group box docked at the bottom acts as a separator line above the
			// buttons.
			groupBoxSetupGrid.Height = 2;
			groupBoxSetupGrid.Dock   = DockStyle.Bottom;
			groupBoxSetupGrid.FlatStyle = FlatStyle.Standard;
			this.panelParent.Controls.Add(groupBoxSetupGrid);

			// Item convert panel.
			this.panelItems = new Panel();
			this.panelItems.Dock = DockStyle.Fill;
			this.panelItems.DockPadding.All = SystemInformation.FixedFrameBorderSize.Width;
			this.panelItems.DockPadding.Bottom = SystemInformation.CaptionButtonSize.Height;
				this.setupGrid = new PropertyGrid();
				this.setupGrid.Dock = DockStyle.Fill;
				this.setupGrid.TabStop = true;
				this.setupGrid.TabIndex = 0;
				this.setupGrid.HelpVisible = true;
				this.setupGrid.LargeButtons = false;
				this.setupGrid.ToolbarVisible = false;
				this.setupGrid.PropertySort = PropertySort.Categorized;
				// The grid edits convertInfo directly, so edits persist on Cancel unless they are
				// restored.
				this.setupGrid.SelectedObject = this.convertInfo;
			this.panelItems.Controls.Add(this.setupGrid);
			this.panelParent.Controls.Add(this.panelItems);
		}

		/// <summary>
		/// Set panel for buttons.
		/// </summary>
		private void SetPanelButtons()
		{
			// The button row is 1.3 times the menu height, which leaves room for the button
			// borders.
			this.panelButtons.Height = (int)(1.3 * SystemInformation.MenuHeight);

			// OK button
			this.buttonOk = new Button();
			this.buttonOk.Text = ResourcesManager.GetResourceMessage("MBB000");
			this.buttonOk.FlatStyle = FlatStyle.System;
			this.buttonOk.Dock = DockStyle.Right;
			this.buttonOk.DialogResult = DialogResult.OK;
			// One quarter of the dialog width: 380 / 4 = 95; the other buttons copy this width.
			this.buttonOk.Width = this.Size.Width/4;
			this.buttonOk.Click += new EventHandler(ButtonOkEventHandler);
			this.panelButtons.Controls.Add(this.buttonOk);
			this.AcceptButton = this.buttonOk;

			// Cancel button
			this.buttonCancel = new Button();
			this.buttonCancel.Text = ResourcesManager.GetResourceMessage("MBB001");
			this.buttonCancel.FlatStyle = FlatStyle.System;
			this.buttonCancel.Dock = DockStyle.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Width = this.buttonOk.Width;
			this.buttonCancel.Click += new EventHandler(ButtonCancelEventHandler);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.CancelButton = this.buttonCancel;

			// Blank
			this.panelButtons.Controls.Add(CreateBlankPanel(DockStyle.Right));

			// Help button
			this.buttonHelp = new Button();
			this.buttonHelp.Text = ResourcesManager.GetResourceMessage("MBB007");
			this.buttonHelp.FlatStyle = FlatStyle.System;
			this.buttonHelp.Dock = DockStyle.Right;
			this.buttonHelp.Enabled = false;
			this.buttonHelp.Width = this.buttonOk.Width;
			this.buttonHelp.Click += new EventHandler(ButtonHelpEventHandler);
			this.panelButtons.Controls.Add(this.buttonHelp);
		}

		/// <summary>
		/// Create blank panel.
		/// </summary>
		/// <param name="style">Dock style of the panel.</param>
		/// <returns>Created panel.</returns>
		private Panel CreateBlankPanel(DockStyle style)
		{
			Panel panel = new Panel();
			panel.Size = SystemInformation.CaptionButtonSize;
			panel.Dock = style;
			return(panel);
		}

		/// <summary>
		/// Change comment text.
		/// </summary>
		private void ChangeLabelText()
		{
			Color foreColor = textBoxComment.ForeColor;

			// Comment for error and description.
			textBoxComment.Clear();
			// Selection indent and colour apply to the text appended next. The first message uses
			// the error colour with no indent.
			this.textBoxComment.SelectionIndent = 0;
			this.textBoxComment.SelectionColor  = Constants.ColorError;
			textBoxComment.AppendText(ResourcesManager.GetResourceMessage("FDD100"));
			textBoxComment.AppendText(Environment.NewLine);
			textBoxComment.AppendText(Environment.NewLine);
			// The following text is indented and returns to the box's original colour.
			this.textBoxComment.SelectionIndent = Constants.VALUE_INDENT;
			this.textBoxComment.SelectionColor  = foreColor;
			textBoxComment.AppendText(ResourcesManager.GetResourceMessage("FDD101"));
		}




		/// <summary>
		/// Set values when dialog return.
		/// </summary>
		public void SetDialogInformation()
		{
			string inputPath = this.controlManager.MainController.MainView.MainImageInfo.Location;
			// "None" and "Clipboard" are not file paths, so they give an empty input path.
			if(inputPath == "None" || inputPath == "Clipboard")
				convertInfo.InputPath = string.Empty;
			else
				convertInfo.InputPath = inputPath;

			convertInfo.OutputPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

			// Grid values start from the current working options.
			convertInfo.SetValues(controlManager.ConvertOptions);

			// The backup is taken after all values are loaded, so Cancel returns to what the
			// dialog opened with.
			this.backupConvertInfo.InputPath       = this.convertInfo.InputPath;
			this.backupConvertInfo.OutputPath      = this.convertInfo.OutputPath;
			this.backupConvertInfo.OverwritePrompt = this.convertInfo.OverwritePrompt;
		}




		/// <summary>
		/// Click event handler of ok button.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		private void ButtonOkEventHandler(object sender, EventArgs e)
		{
			// Set working setup.
			controlManager.ConvertOptions.SetValues(convertInfo);
			// The main setup grid is refreshed because it shows the options that were just
			// overwritten.
			this.controlManager.MainController.MainView.MainSetupGrid.Refresh();
		}

		/// <summary>
		/// Click event handler of cancel button.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		private void ButtonCancelEventHandler(object sender, EventArgs e)
		{
			// Back path information.
			this.convertInfo.InputPath  = this.backupConvertInfo.InputPath;
			// Only the paths and the overwrite prompt are restored. Other grid edits stay in
			// convertInfo but are not copied to ConvertOptions.
			this.convertInfo.OutputPath = this.backupConvertInfo.OutputPath;
			this.convertInfo.OverwritePrompt = this.backupConvertInfo.OverwritePrompt;
		}

		/// <summary>
		/// Click event handler of help button.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		private void ButtonHelpEventHandler(object sender, EventArgs e)
		{
		}
	}
}
