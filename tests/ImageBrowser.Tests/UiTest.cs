using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ImageBrowser;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program's forms as a user would. A timer on the test thread answers the dialogs
/// that the forms open: the registration reminder is closed, message boxes get the button asked
/// for (OK otherwise), file dialogs get the path asked for.
/// </summary>
public abstract class UiTest : IDisposable
{
	protected const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	protected readonly string Dir = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N"));
	protected int Nags;
	protected readonly List<string> Messages = new();
	protected readonly Queue<string> MessageAnswers = new();
	protected readonly Queue<string> FileAnswers = new();
	protected readonly Queue<Action<RegForm>> NagAnswers = new();
	/// <summary>Run once each, from the timer, when their condition holds.</summary>
	readonly List<(Func<bool> when, Action then)> hooks = new();
	readonly HashSet<Form> answered = new();
	readonly Dictionary<Form, DateTime> firstSeen = new();
	System.Windows.Forms.Timer timer;
	Control invoker;
	Exception failure;

	static UiTest()
	{
		Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
	}

	protected UiTest()
	{
		Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Sample Vendor's zenvatec", false);
		Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Image Processing Wizard", false);
		Directory.CreateDirectory(Dir);
	}

	/// <summary>
	/// Starts the timer on the thread that runs the test, which xunit may not have used for the
	/// constructor; a Windows Forms timer ticks only on its own thread.
	/// </summary>
	void Begin()
	{
		if (timer != null)
			return;
		invoker = new Control();
		invoker.CreateControl();
		timer = new System.Windows.Forms.Timer { Interval = 20 };
		timer.Tick += Tick;
		timer.Start();
	}

	public virtual void Dispose()
	{
		timer?.Dispose();
		invoker?.Dispose();
		foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
			f.Dispose();
		Directory.Delete(Dir, true);
	}

	void Tick(object sender, EventArgs e)
	{
		foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
		{
			if (!f.Visible || answered.Contains(f))
				continue;
			if (f is RegForm reg)
				Answer(f, () =>
				{
					Nags++;
					if (NagAnswers.Count > 0)
						NagAnswers.Dequeue()(reg);
					else
						Press(f, "Close");
				});
			else if (f.GetType().Name == "MessageBoxForm")
				Answer(f, () =>
				{
					Messages.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
					Press(f, MessageAnswers.Count > 0 ? MessageAnswers.Dequeue() : "OK");
				});
			else if (FileAnswers.Count > 0 && f.GetType().FullName.Contains("DialogForm") && Settled(f))
			{
				string path = FileAnswers.Dequeue();
				Answer(f, () =>
				{
					// Where the dialog shows a virtual folder, such as Desktop, a whole path does not
					// open, and the user goes to the folder first.
					foreach (string text in new[] { path, Path.GetDirectoryName(path), Path.GetFileName(path) })
					{
						if (f.DialogResult != DialogResult.None)
							break;
						Controls<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = text;
						Controls<Button>(f).First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
					}
				});
			}
		}
		foreach (var hook in hooks.ToArray())
			if (hook.when())
			{
				hooks.Remove(hook);
				Later(hook.then);
			}
	}

	/// <summary>
	/// Mono's file dialog makes thumbnails on a thread of its own, and closing it before they
	/// are done can hang it; a user takes a second to type, too.
	/// </summary>
	bool Settled(Form f)
	{
		if (!firstSeen.ContainsKey(f))
			firstSeen[f] = DateTime.Now;
		return DateTime.Now - firstSeen[f] > TimeSpan.FromSeconds(1);
	}

	void Answer(Form f, Action act)
	{
		answered.Add(f);
		Later(() =>
		{
			try { act(); }
			catch { f.Close(); throw; }
		});
	}

	/// <summary>Runs act from the message queue, outside the timer's tick, keeping its failure.</summary>
	void Later(Action act)
	{
		invoker.BeginInvoke(new MethodInvoker(() =>
		{
			try { act(); }
			catch (Exception ex) { failure ??= ex; }
		}));
	}

	protected void When(Func<bool> when, Action then)
	{
		Begin();
		hooks.Add((when, then));
	}

	/// <summary>Opens a modal form with open() and runs steps on it while it is up, then closes it.</summary>
	protected void WithDialog<T>(Action open, Action<T> steps) where T : Form
	{
		When(() => Open<T>() != null, () =>
		{
			T f = Open<T>();
			try { steps(f); }
			finally { if (!f.IsDisposed) f.Close(); }
		});
		open();
		Rethrow();
	}

	protected void Rethrow()
	{
		if (failure != null)
			ExceptionDispatchInfo.Capture(failure).Throw();
	}

	protected static T Open<T>() where T : Form =>
		Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);

	protected void WaitFor(Func<bool> condition, int ms = 5000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(ms);
		while (!condition() && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Rethrow();
		Assert.True(condition(), "timed out");
	}

	protected static void Press(Control parent, string text) =>
		Controls<Button>(parent).First(b => b.Text.Replace("&", "") == text).PerformClick();

	protected static IEnumerable<T> Controls<T>(Control parent) where T : Control
	{
		foreach (Control c in parent.Controls)
		{
			if (c is T t)
				yield return t;
			foreach (T inner in Controls<T>(c))
				yield return inner;
		}
	}

	protected static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Any).GetValue(o);

	protected static object Call(object o, string method, params object[] args) =>
		((o as Type) ?? o.GetType()).GetMethod(method, Any).Invoke(o is Type ? null : o, args);

	/// <summary>Raises a protected On... event method, as the control does for user input.</summary>
	protected static void Raise(object control, string onEvent, EventArgs e) =>
		control.GetType().GetMethod(onEvent, Any).Invoke(control, new object[] { e });

	protected static void ClickToolbar(Form f, string text)
	{
		ToolBar bar = Get<ToolBar>(f, "toolBar1");
		ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().First(b => b.Text == text);
		Raise(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
	}

	protected static void ClickMenu(Form f, params string[] path)
	{
		Menu menu = f.Menu;
		foreach (string text in path)
			menu = menu.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
		((MenuItem)menu).PerformClick();
	}

	/// <summary>Writes a picture of one colour, or of two with leftHalf on its left half.</summary>
	protected string MakeImage(string name, int width, int height, ImageFormat format, Color color, Color? leftHalf = null)
	{
		string path = Path.Combine(Dir, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (Bitmap b = new Bitmap(width, height))
		{
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(color);
				if (leftHalf != null)
					g.FillRectangle(new SolidBrush(leftHalf.Value), 0, 0, width / 2, height);
			}
			b.Save(path, format);
		}
		return path;
	}

	protected static bool Near(Color a, Color b) =>
		Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;

	protected static Color Center(Image image) =>
		((Bitmap)image).GetPixel(image.Width / 2, image.Height / 2);

	/// <summary>The colour that the screen shows at the middle of a control, as the user sees it.</summary>
	protected static Color OnScreen(Control c)
	{
		c.FindForm().Refresh();
		Application.DoEvents();
		using Bitmap shot = new Bitmap(1, 1);
		using (Graphics g = Graphics.FromImage(shot))
			g.CopyFromScreen(c.PointToScreen(new Point(c.Width / 2, c.Height / 2)), Point.Empty, new Size(1, 1));
		return shot.GetPixel(0, 0);
	}

	/// <summary>Selects a folder in the main window's tree, as a user opens it node by node.</summary>
	protected static void SelectFolder(frmMain main, string path)
	{
		TreeView tree = Get<TreeView>(main, "treeFolders");
		TreeNode node = tree.Nodes[0];
		foreach (string part in path.Split('/').Where(p => p != ""))
		{
			node.Expand();
			node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
		}
		tree.SelectedNode = node;
	}

	/// <summary>The main window as Main opens it, shown, with the reminder its tree brings closed.</summary>
	protected frmMain ShowMain()
	{
		Begin();
		frmMain main = new frmMain();
		main.Show();
		Application.DoEvents();
		WaitFor(() => main.Visible && Open<RegForm>() == null);
		return main;
	}
}
