/*
 * Checks the texts the program shows at start and how it behaves when started with a file that is
 * not an image.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Walks the grid item tree depth first and gathers every label.
	/// </summary>
	private static void Labels(GridItem item, List<string> labels)
	{
		labels.Add(item.Label);
		foreach (GridItem child in item.GridItems) Labels(child, labels);
	}

	[Fact]
	public void MainWindowShowsResourceTexts()
	{
		using (App app = new App())
		{
			Assert.Equal(new[] { "&File", "&Tools", "&Help" }, new[] { app.Main.Menu.MenuItems[0].Text, app.Main.Menu.MenuItems[1].Text, app.Main.Menu.MenuItems[2].Text });
			Assert.Equal("&Trim", app.Menu(1, 2).Text);
			Assert.Equal(8, app.Main.MainToolBar.Buttons.Count);

			// Climbing from the selected item to the root makes the walk cover the whole grid.
			GridItem root = app.Main.MainSetupGrid.SelectedGridItem;
			while (root.Parent != null) root = root.Parent;
			List<string> labels = new List<string>();
			Labels(root, labels);
			Assert.Contains("Output", labels);
			Assert.Contains("JPEG Quality", labels);
			Assert.Contains("Copy Exif", labels);
			// The grid shows display texts such as "Copy Exif", not the property name
			// "ExifDuplicate".
			Assert.DoesNotContain("ExifDuplicate", labels);
		}
	}

	[Fact]
	public void StartWithAFileThatIsNotAnImageOpensTheMainWindow()
	{
		string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ImageTrimmer.exe");
		string notes = Path.GetTempFileName();
		File.WriteAllText(notes, "not an image");
		// The test starts the built program under mono, passing the path of a text file.
		using (Process process = Process.Start("mono", "\"" + exe + "\" \"" + notes + "\""))
		{
			// A process still running after ten seconds means the main window stayed open; the
			// test then kills it.
			bool exited = process.WaitForExit(10000);
			if (!exited) process.Kill();
			// The temporary file is deleted before the assertion, so it goes away whatever the
			// outcome.
			File.Delete(notes);
			Assert.False(exited);
		}
	}
}
