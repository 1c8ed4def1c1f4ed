using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Syretra.Tools.ImageTrimmer;
using Syretra.Tools.ImageTrimmer.Design;
using Xunit;

// The tests drive one set of windows at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's objects as ControlManager joins them; disposes the forms it made.
/// </summary>
internal sealed class App : IDisposable
{
	public readonly ControlManager Manager = new ControlManager();
	public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

	public MainFrame Main { get { return Manager.MainController.MainView; } }
	public ImageFrame Frame { get { return Manager.ImageController.ImageView; } }
	public string Messages { get { return Main.MainMessageBox.Text; } }

	public MenuItem Menu(int top, int item) { return Main.Menu.MenuItems[top].MenuItems[item]; }

	/// <summary>The colour the message box shows the given text in.</summary>
	public Color ColorOf(string text)
	{
		int at = Messages.IndexOf(text);
		Assert.True(at >= 0, Messages);
		Main.MainMessageBox.Select(at, text.Length);
		return Main.MainMessageBox.SelectionColor;
	}

	/// <summary>Writes a 24-bit white picture with black rectangles.</summary>
	public string Picture(string name, int width, int height, params Rectangle[] content)
	{
		string path = Path.Combine(Folder, name);
		using (Bitmap bitmap = Ui.Picture(width, height, content))
		{
			bitmap.Save(path, Path.GetExtension(name) == ".bmp" ? ImageFormat.Bmp : ImageFormat.Png);
		}
		return path;
	}

	/// <summary>Drops a file on the thumbnail, as a user opens one.</summary>
	public void Drop(string path)
	{
		DataObject data = new DataObject(DataFormats.FileDrop, new string[] { path });
		Ui.Raise(Main.MainThumbnailImageBox, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
	}

	public void Dispose()
	{
		Frame.Dispose();
		Main.Dispose();
		Directory.Delete(Folder, true);
	}
}

internal static class Ui
{
	public static Bitmap Picture(int width, int height, params Rectangle[] content)
	{
		Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.White);
			foreach (Rectangle r in content) g.FillRectangle(Brushes.Black, r);
		}
		return bitmap;
	}

	/// <summary>Calls a control's protected On... method, as Windows Forms does on an event.</summary>
	public static void Raise(object target, string method, EventArgs e)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null)
			.Invoke(target, new object[] { e });
	}

	/// <summary>Presses a shortcut key in a form.</summary>
	public static void Press(Form form, Keys keys)
	{
		object[] args = { new Message(), keys };
		typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
	}

	/// <summary>Answers the modal windows opened next, one action each, in turn.</summary>
	public static Timer Answer(params Action<Form>[] answers)
	{
		Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
		List<Form> answered = new List<Form>();
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.Modal && form.Visible && !answered.Contains(form))
				{
					answered.Add(form);
					queue.Dequeue()(form);
					if (queue.Count == 0) timer.Stop();
					return;
				}
			}
		};
		timer.Start();
		return timer;
	}

	public static void Click(Form form, string text)
	{
		foreach (Control control in form.Controls)
		{
			if (control is Button && control.Text == text) ((Button)control).PerformClick();
		}
	}
}
