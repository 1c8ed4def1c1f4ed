/*
 * Tests batch conversion through ControlManager.ExecuteBatchConversion, which opens modal windows.
 * Run queues one answer per window. The first answer fills the batch dialog with the input folder,
 * the output folder and PNG, then accepts it. Any further answers handle later prompts, in the
 * order they appear.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Syretra.Tools.ImageTrimmer.Model;
using Xunit;

public class BatchTests
{
	private static void Run(App app, string input, string output, params Action<Form>[] more)
	{
		// Slot 0 is kept for the batch dialog, so the array is one longer than the extra answers.
		Action<Form>[] answers = new Action<Form>[more.Length + 1];
		answers[0] = form =>
		{
			BatchConvertInformation options = ((Syretra.Tools.ImageTrimmer.Design.BatchConvertDialog)form).BatchOptions;
			options.InputPath = input;
			options.OutputPath = output;
			options.Format = ImageFormatType.PNG;
			form.AcceptButton.PerformClick();
		};
		// The extra answers start at index 1, so they answer the windows that open after the
		// dialog.
		more.CopyTo(answers, 1);
		// Disposing the answering timer when the conversion returns keeps it from answering
		// windows in a later test.
		using (Ui.Answer(answers))
		{
			app.Manager.ExecuteBatchConversion();
		}
	}

	[Fact]
	public void FolderIsTrimmedAndCounted()
	{
		using (App app = new App())
		{
			// BMP is set before the run so that the check after the run shows the dialog's PNG
			// choice stayed in ConvertOptions.
			app.Manager.ConvertOptions.Format = ImageFormatType.BMP;
			string output = Directory.CreateDirectory(Path.Combine(app.Folder, "out")).FullName;
			app.Picture("alpha.png", 60, 40, new Rectangle(5, 5, 10, 6));
			app.Picture("beta.bmp", 60, 40, new Rectangle(30, 20, 20, 8));
			app.Picture("gamma.bmp", 60, 40, new Rectangle(1, 2, 30, 9));
			// Both gamma files trim to the same output name, gamma.png, so only one gamma.png can
			// be written.
			app.Picture("gamma.png", 60, 40, new Rectangle(1, 2, 30, 9));
			app.Picture("delta.png", 60, 40, new Rectangle(3, 3, 3, 3));
			File.WriteAllText(Path.Combine(app.Folder, "notes.txt"), "not an image");
			// A folder in the way makes the save of delta fail.
			Directory.CreateDirectory(Path.Combine(output, "delta.png"));

			// The single extra answer clicks "No" on the one prompt that opens during the run.
			Run(app, app.Folder, output, prompt => Ui.Click(prompt, "No"));

			Assert.Equal(ImageFormatType.PNG, app.Manager.ConvertOptions.Format);
			Assert.Equal(3, Directory.GetFiles(output).Length);
			string[] names = { "alpha", "beta", "gamma" };
			// Each trimmed size is the size of the black rectangle drawn in that picture; for
			// example, alpha's 10 by 6 block at (5, 5) gives 10 by 6.
			Size[] sizes = { new Size(10, 6), new Size(20, 8), new Size(30, 9) };
			for (int i = 0; i < names.Length; i++)
			{
				using (Bitmap bitmap = new Bitmap(Path.Combine(output, names[i] + ".png")))
				{
					Assert.Equal(sizes[i], bitmap.Size);
				}
			}
			Assert.Contains("Skipped.", app.Messages);
			Assert.Contains("The image could not be saved.", app.Messages);
			// EndsWith requires the summary to be the last text written.
			Assert.EndsWith("Batch conversion finished." + Environment.NewLine + "2 failed, 3 converted." + Environment.NewLine, app.Messages);
		}
	}

	[Fact]
	public void MissingFolderGivesRedError()
	{
		using (App app = new App())
		{
			string missing = Path.Combine(app.Folder, "missing");
			// With no extra answers, only the batch dialog is answered.
			Run(app, missing, app.Folder);
			Assert.Equal(Color.Red.ToArgb(), app.ColorOf("The folder does not exist.").ToArgb());
			Assert.Contains("The folder does not exist." + Environment.NewLine + "\"" + missing + "\"", app.Messages);
			// The missing summary shows the run stops at the folder check.
			Assert.DoesNotContain("Batch conversion finished.", app.Messages);
		}
	}

	[Fact]
	public void CancelRestoresThePaths()
	{
		using (App app = new App())
		{
			Syretra.Tools.ImageTrimmer.Design.BatchConvertDialog dialog = null;
			using (Ui.Answer(form =>
			{
				dialog = (Syretra.Tools.ImageTrimmer.Design.BatchConvertDialog)form;
				dialog.BatchOptions.InputPath = app.Folder;
				dialog.BatchOptions.Format = ImageFormatType.TIFF;
				form.CancelButton.PerformClick();
			}))
			{
				app.Manager.ExecuteBatchConversion();
			}
			// InputPath had been set to the folder, yet it reads empty after Cancel.
			Assert.Equal(string.Empty, dialog.BatchOptions.InputPath);
			Assert.Equal(ImageFormatType.PNG, app.Manager.ConvertOptions.Format);
			Assert.Equal(string.Empty, app.Messages);
		}
	}
}
