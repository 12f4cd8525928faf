/*
 * Opens the image viewer through the main window's ViewImage on three files in one folder: a large
 * red JPEG, a blue BMP and a green PNG. Tests check fitting to the screen, stepping, the slide
 * show, copy, move and delete, printing and resizing. Replies for file and message dialogs are
 * queued before the action. Each test's steps run while the viewer is open, and the final asserts
 * run after it closes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageBrowser;
using Xunit;

public class ViewerTests : UiTest
{
	/// <summary>
	/// Made in the constructor, so every test starts with the same three files. a.jpg, b.bmp and
	/// c.png sort in that order, giving positions 1/3, 2/3 and 3/3.
	/// </summary>
	readonly string big, bmp, png;

	public ViewerTests()
	{
		big = MakeImage("a.jpg", 2400, 1200, ImageFormat.Jpeg, Color.Red);
		bmp = MakeImage("b.bmp", 300, 200, ImageFormat.Bmp, Color.Blue);
		png = MakeImage("c.png", 300, 200, ImageFormat.Png, Color.Lime);
	}

	/// <summary>Opens the viewer on file as the main window's double-click does, and runs steps in it.</summary>
	void View(string file, Action<ImageViewerForm> steps) =>
		WithDialog<ImageViewerForm>(() => Call(ShowMain(), "ViewImage", file), steps);

	static string[] Status(ImageViewerForm v) =>
		Get<StatusBar>(v, "statusBar1").Panels.Cast<StatusBarPanel>().Select(p => p.Text).ToArray();

	static PictureBox Picture(ImageViewerForm v) => Get<PictureBox>(v, "pictureBox1");

	[Fact]
	public void V1_Show_fits_the_picture_to_the_screen_and_fills_the_status_bar()
	{
		// Status panels: position, pixel size, whole KB by integer division, then the full path.
		View(bmp, v => Assert.Equal(new[] { "2/3", "300 x 200", (new FileInfo(bmp).Length / 1024) + " KB", bmp }, Status(v)));
		View(big, v =>
		{
			Rectangle screen = Screen.GetWorkingArea(v);
			Size shown = Picture(v).Size;
			// The 2400 x 1200 picture must be scaled down to fit the working area with 60 pixels
			// to spare across and 120 down.
			Assert.True(shown.Width <= screen.Width - 60 && shown.Height <= screen.Height - 120, shown.ToString());
			Assert.True(Near(Color.Red, OnScreen(Picture(v))));
		});
	}

	[Fact]
	public void V2_Previous_and_Next_step_through_the_folder_and_stop_at_its_ends()
	{
		View(big, v =>
		{
			// Previous on the first file stays on it.
			ClickToolbar(v, "Previous");
			Assert.Equal(big, v.file);
			Image shown = Picture(v).Image;
			ClickToolbar(v, "Next");
			// Next disposes the previous Image, so reading its Width throws ArgumentException.
			Assert.Throws<ArgumentException>(() => shown.Width);
			Assert.Equal(new[] { "2/3", "300 x 200" }, Status(v).Take(2));
			// PageDown and PageUp step like Next and Previous.
			Raise(v, "OnKeyDown", new KeyEventArgs(Keys.PageDown));
			Assert.Equal(png, v.file);
			// Next on the last file stays on 3/3.
			ClickToolbar(v, "Next");
			Assert.Equal("3/3", Status(v)[0]);
			Raise(v, "OnKeyDown", new KeyEventArgs(Keys.PageUp));
			Assert.Equal(bmp, v.file);
		});
	}

	[Fact]
	public void V3_Slide_show_steps_on_every_two_seconds_and_wraps_to_the_first_picture()
	{
		View(png, v =>
		{
			ClickToolbar(v, "Slide Show");
			DateTime start = DateTime.Now;
			// Starting on the last file, the next tick wraps round to the first. Taking more than
			// 1.5 s shows the two-second interval.
			WaitFor(() => v.file == big, 3000);
			Assert.True(DateTime.Now - start > TimeSpan.FromSeconds(1.5));
			ClickToolbar(v, "Slide Show");
			// The second click turns the slide show off and disables timer1.
			Assert.False(Get<Timer>(v, "timer1").Enabled);
		});
	}

	[Fact]
	public void V4_Copy_File_copies_to_the_chosen_path_overwriting_it()
	{
		string target = Path.Combine(Dir, "copy.png");
		File.WriteAllText(target, "old");
		FileAnswers.Enqueue(target);
		MessageAnswers.Enqueue("OK");
		View(png, v => ClickToolbar(v, "Copy File..."));
		// target already held text, so identical bytes show the copy overwrote it.
		Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(target));
	}

	[Fact]
	public void V5_Move_File_moves_the_file_and_steps_on_but_not_onto_an_existing_file()
	{
		string moved = Path.Combine(Dir, "moved");
		Directory.CreateDirectory(moved);
		File.WriteAllText(Path.Combine(moved, "c.png"), "already there");
		View(bmp, v =>
		{
			FileAnswers.Enqueue(Path.Combine(moved, "b.bmp"));
			ClickToolbar(v, "Move File...");
			// After the move the viewer steps on to the next file, c.png.
			Assert.Equal(png, v.file);
			Assert.False(File.Exists(bmp));
			Assert.True(File.Exists(Path.Combine(moved, "b.bmp")));

			FileAnswers.Enqueue(Path.Combine(moved, "c.png"));
			MessageAnswers.Enqueue("OK");
			// Moving onto an existing c.png is refused: the source stays and the target keeps its
			// text. Two message boxes are recorded across both moves.
			ClickToolbar(v, "Move File...");
		});
		Assert.True(File.Exists(png));
		Assert.Equal("already there", File.ReadAllText(Path.Combine(moved, "c.png")));
		Assert.Equal(2, Messages.Count);
	}

	[Fact]
	public void V6_Delete_asks_then_shows_the_next_picture_and_deletes_the_file()
	{
		MessageAnswers.Enqueue("Yes");
		View(big, v =>
		{
			ClickToolbar(v, "Delete");
			// After the first file is deleted, the viewer shows the next one, b.bmp.
			Assert.Equal(bmp, v.file);
		});
		Assert.Equal(new[] { "Are you sure you want to delete this image file ?" }, Messages);
		Assert.False(File.Exists(big));
	}

	[Fact]
	public void V7_Print_draws_the_picture_scaled_into_the_margins()
	{
		using Bitmap page = new Bitmap(850, 1100);
		using Graphics g = Graphics.FromImage(page);
		g.Clear(Color.White);
		PageSettings settings = new PageSettings { Margins = new Margins(100, 100, 100, 100) };
		// An 850 x 1100 page with 100 margins gives a 650 x 900 box. The 2:1 picture scaled to its
		// width is 650 x 325, covering (100,100) to (750,425); the pixels below check inside and
		// just outside that area.
		PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), settings);
		// The print handler is called directly with the bitmap's Graphics, so nothing is sent to a
		// printer.
		View(big, v => Call(v, "pd_PrintPage", null, e));

		Assert.True(Near(Color.Red, page.GetPixel(105, 105)));
		Assert.True(Near(Color.Red, page.GetPixel(745, 420)));
		Assert.Equal(Color.White.ToArgb(), page.GetPixel(95, 105).ToArgb());
		Assert.Equal(Color.White.ToArgb(), page.GetPixel(755, 105).ToArgb());
		Assert.Equal(Color.White.ToArgb(), page.GetPixel(400, 430).ToArgb());
		// The picture fits on one page.
		Assert.False(e.HasMorePages);
	}

	[Fact]
	public void V8_Resize_fits_the_picture_between_toolbar_and_status_bar()
	{
		View(big, v =>
		{
			// At 800 x 600 the picture must sit between the toolbar and the status bar and be
			// wider than 700, so it is scaled to fill the space, not only shrunk.
			v.Size = new Size(800, 600);
			Rectangle shown = Picture(v).Bounds;
			Assert.True(shown.Top >= Get<ToolBar>(v, "toolBar1").Bottom && shown.Bottom <= Get<StatusBar>(v, "statusBar1").Top, shown.ToString());
			Assert.True(shown.Width <= v.Width - 4 && shown.Width > 700, shown.ToString());
		});
	}

	[Fact]
	public void V9_Close_closes_the_viewer()
	{
		View(png, v =>
		{
			ClickToolbar(v, "Close");
			Assert.False(v.Visible);
		});
	}
}
