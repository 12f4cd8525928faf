/*
 * Runs the image processing wizard, opened by the main window's Process..., and checks the files
 * it writes under Dir/out. The checks cover size, aspect, rotation, quality, watermark, naming,
 * failures and stopping. Each test sets its options on the wizard's controls, and Start then jumps
 * to the last page, sets the target folder and presses Start. The same wizard is often run several
 * times in one test, each run overwriting tn_a.jpg. W1 shows that one run's settings come back in
 * the next wizard.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageBrowser;
using ImageProcessingWizard;
using Xunit;

public class WizardTests : UiTest
{
	readonly string output;
	string photo;

	public WizardTests() => output = Path.Combine(Dir, "out");

	/// <summary>A 400 x 300 picture, red on its left half and blue on its right.</summary>
	string MakePhoto(string name) => MakeImage(name, 400, 300, ImageFormat.Jpeg, Color.Blue, Color.Red);

	/// <summary>Opens the wizard with the main window's Process... on what select puts in the selection list.</summary>
	void Wizard(Action<frmMain> select, Action<ZenvatecForm> steps)
	{
		frmMain main = ShowMain();
		select(main);
		WithDialog(() => ClickToolbar(main, "Process..."), steps);
	}

	void OnPhoto(Action<ZenvatecForm> steps)
	{
		// The photo is made once per test instance, so repeated OnPhoto calls reuse in/a.jpg. With
		// the default prefix, its output is tn_a.jpg.
		photo ??= MakePhoto("in/a.jpg");
		Wizard(main => Call(main, "AddFileToSelectedList", photo), steps);
	}

	static T C<T>(ZenvatecForm w, string name) => Get<T>(w, name);

	static void Check(ZenvatecForm w, string radio) => C<RadioButton>(w, radio).Checked = true;

	/// <summary>Goes to the Process page, sets the target folder and presses Start.</summary>
	void Start(ZenvatecForm w, string folder = null)
	{
		// Index 4 is the Process page, where the target folder and Start are.
		C<TabControl>(w, "mainTab").SelectedIndex = 4;
		C<TextBox>(w, "txtSaveTo").Text = folder ?? output;
		C<Button>(w, "btnStart").PerformClick();
	}

	void Custom(ZenvatecForm w, string width, string height)
	{
		Check(w, "btnSizeCustom");
		C<TextBox>(w, "txtWidth").Text = width;
		C<TextBox>(w, "txtHeight").Text = height;
	}

	/// <summary>
	/// Reading through a MemoryStream leaves no lock on the output file, so the next run can
	/// overwrite it.
	/// </summary>
	Bitmap Output(string name) => new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(output, name))));

	Size OutputSize(string name = "tn_a.jpg")
	{
		using Bitmap b = Output(name);
		return b.Size;
	}

	[Fact]
	public void W1_Options_start_from_defaults_and_come_back_as_the_last_run_saved_them()
	{
		OnPhoto(w =>
		{
			Assert.True(C<RadioButton>(w, "btnSize32").Checked);
			Assert.Equal("900 x 600", C<ComboBox>(w, "selSize32").Text);
			Assert.Equal(("HighQuality", "High Quality Bicubic", 85), (C<ComboBox>(w, "selSmoothing").Text, C<ComboBox>(w, "selInterpolation").Text, C<TrackBar>(w, "trackQuality").Value));
			Assert.Equal(("tn_", "prefix", @"C:\Temp"), (C<TextBox>(w, "txtAddToFileName").Text, C<ComboBox>(w, "selAddToFilename").Text, C<TextBox>(w, "txtSaveTo").Text));

			Custom(w, "200", "100");
			Check(w, "btnAspectStretch");
			Check(w, "btnRotate270");
			Check(w, "btnWatermarkText");
			// Index 5 of the interpolation list is Nearest Neighbor and index 1 of the naming list
			// is suffix, as the second wizard reads back.
			C<ComboBox>(w, "selInterpolation").SelectedIndex = 5;
			C<TrackBar>(w, "trackQuality").Value = 40;
			C<TextBox>(w, "txtWatermarkText").Text = "mine";
			C<ComboBox>(w, "selAddToFilename").SelectedIndex = 1;
			// The settings are kept by this run. The second OnPhoto opens a new wizard that starts
			// from them, including the target folder Start set.
			Start(w);
		});
		OnPhoto(w =>
		{
			Assert.True(C<RadioButton>(w, "btnSizeCustom").Checked && C<RadioButton>(w, "btnAspectStretch").Checked);
			Assert.True(C<RadioButton>(w, "btnRotate270").Checked && C<RadioButton>(w, "btnWatermarkText").Checked);
			Assert.Equal(("200", "100", "Nearest Neighbor", 40), (C<TextBox>(w, "txtWidth").Text, C<TextBox>(w, "txtHeight").Text, C<ComboBox>(w, "selInterpolation").Text, C<TrackBar>(w, "trackQuality").Value));
			Assert.Equal(("mine", "suffix", output), (C<TextBox>(w, "txtWatermarkText").Text, C<ComboBox>(w, "selAddToFilename").Text, C<TextBox>(w, "txtSaveTo").Text));
		});
	}

	[Fact]
	public void W2_Back_and_Next_step_through_the_pages()
	{
		OnPhoto(w =>
		{
			TabControl tabs = C<TabControl>(w, "mainTab");
			Button back = C<Button>(w, "btnPageBack"), next = C<Button>(w, "btnPageNext");
			Assert.Equal(new[] { "Options", "Rotate", "Size", "Watermark", "Process" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
			Assert.False(back.Enabled);
			for (int i = 0; i < 5; i++)
				next.PerformClick();
			Assert.Equal((4, false, true), (tabs.SelectedIndex, next.Enabled, back.Enabled));
			back.PerformClick();
			Assert.Equal((3, true), (tabs.SelectedIndex, next.Enabled));
		});
	}

	[Fact]
	public void W3_Size_original_preset_or_custom_with_aspect_original_stretch_or_crop()
	{
		OnPhoto(w =>
		{
			Check(w, "btnSizeOriginal");
			Start(w);
			Assert.Equal(new Size(400, 300), OutputSize());

			Check(w, "btnSize43");
			C<ComboBox>(w, "selSize43").SelectedIndex = 7;
			Start(w);
			// Index 7 of the 4:3 presets gives 320 x 240.
			Assert.Equal(new Size(320, 240), OutputSize());

			Custom(w, "200", "200");
			Start(w);
			// With the original aspect, a 200 x 200 box fits the 400 x 300 photo by its width,
			// giving 200 x 150.
			Assert.Equal(new Size(200, 150), OutputSize());

			Check(w, "btnAspectStretch");
			Start(w);
			Assert.Equal(new Size(200, 200), OutputSize());

			Check(w, "btnAspectCrop");
			Start(w);
			using Bitmap cropped = Output("tn_a.jpg");
			Assert.Equal(new Size(200, 200), cropped.Size);
			// Crop fills the whole 200 x 200 box and keeps red on the left and blue on the right.
			Assert.True(Near(Color.Red, cropped.GetPixel(3, 3)) && Near(Color.Blue, cropped.GetPixel(196, 196)));
		});
	}

	[Fact]
	public void W4_Rotate_by_90_180_and_270_degrees()
	{
		OnPhoto(w =>
		{
			Check(w, "btnSizeOriginal");
			// The photo is red on its left and blue on its right. After 90° red is on top; after
			// 180° blue is on the left; after 270° blue is on top.
			foreach (var (radio, size, top, bottomRight) in new[] {
				("btnRotate90", new Size(300, 400), Color.Red, Color.Blue),
				("btnRotate180", new Size(400, 300), Color.Blue, Color.Red),
				("btnRotate270", new Size(300, 400), Color.Blue, Color.Red) })
			{
				Check(w, radio);
				Start(w);
				using Bitmap b = Output("tn_a.jpg");
				Assert.Equal(size, b.Size);
				Assert.True(Near(top, b.GetPixel(10, 10)) && Near(bottomRight, b.GetPixel(b.Width - 10, b.Height - 10)), radio);
			}
		});
	}

	[Fact]
	public void W5_Options_smoothing_interpolation_and_JPEG_quality_reach_the_file()
	{
		long[] sizes = new long[2];
		OnPhoto(w =>
		{
			Check(w, "btnSizeOriginal");
			C<ComboBox>(w, "selSmoothing").SelectedIndex = 1;
			C<ComboBox>(w, "selInterpolation").SelectedIndex = 5;
			for (int i = 0; i < 2; i++)
			{
				// Quality 5, then 100. A smaller file at 5 shows the track value reaches the JPEG
				// encoder.
				C<TrackBar>(w, "trackQuality").Value = i == 0 ? 5 : 100;
				Start(w);
				sizes[i] = new FileInfo(Path.Combine(output, "tn_a.jpg")).Length;
			}
			// No messages: the non-default smoothing and interpolation ran without failures.
			Assert.Empty(C<ListView>(w, "listMessages").Items);
		});
		Assert.True(sizes[0] < sizes[1], string.Join(" < ", sizes));
	}

	[Fact]
	public void W6_Watermark_text_or_image_is_drawn_at_its_position()
	{
		string white = MakeImage("in/w.jpg", 400, 300, ImageFormat.Jpeg, Color.White);
		string mark = MakeImage("mark.png", 20, 20, ImageFormat.Png, Color.Red);
		Wizard(main => Call(main, "AddFileToSelectedList", white), w =>
		{
			Check(w, "btnSizeOriginal");
			C<TrackBar>(w, "trackWatermarkTransparency").Value = 0;
			Check(w, "btnWatermarkText");
			C<TextBox>(w, "txtWatermarkText").Text = "WATERMARK";
			// Clicking a position panel chooses where the watermark is drawn.
			Raise(C<Panel>(w, "panelBottomRight"), "OnClick", EventArgs.Empty);
			Start(w);
			using (Bitmap b = Output("tn_w.jpg"))
			{
				// Text at the bottom right: some pixel in x 250 to 389 on row 280 is not white,
				// while row 15 from x 10 to 149 stays white.
				Assert.True(Enumerable.Range(250, 140).Any(x => !Near(Color.White, b.GetPixel(x, 280))), "text at the bottom right");
				Assert.All(Enumerable.Range(10, 140), x => Assert.True(Near(Color.White, b.GetPixel(x, 15))));
			}

			Check(w, "btnWatermarkImage");
			C<TextBox>(w, "txtWatermarkImage").Text = mark;
			// Image mark at the top left: red at (20,20) inside the 20 x 20 mark, white at (40,40)
			// outside it.
			Raise(C<Panel>(w, "panelTopLeft"), "OnClick", EventArgs.Empty);
			Start(w);
			using (Bitmap b = Output("tn_w.jpg"))
				Assert.True(Near(Color.Red, b.GetPixel(20, 20)) && Near(Color.White, b.GetPixel(40, 40)));
		});
	}

	[Fact]
	public void W7_Prefix_or_suffix_goes_into_the_names_and_the_example_line()
	{
		OnPhoto(w =>
		{
			Label sample = C<Label>(w, "lblSample");
			// The example line follows the naming options as they change.
			Assert.Equal("(example: a file named P7080298.JPG will be saved as tn_P7080298.JPG)", sample.Text);
			C<ComboBox>(w, "selAddToFilename").SelectedIndex = 1;
			C<TextBox>(w, "txtAddToFileName").Text = "_small";
			Assert.EndsWith("saved as P7080298_small.JPG)", sample.Text);
			Start(w);
			// With the box unchecked, names stay unchanged, so the second run writes a.jpg next to
			// a_small.jpg.
			C<CheckBox>(w, "chkAddToFileName").Checked = false;
			Assert.EndsWith("saved as P7080298.JPG)", sample.Text);
			Start(w);
		});
		Assert.Equal(new[] { "a.jpg", "a_small.jpg" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
	}

	[Fact]
	public void W8_Start_writes_files_folders_and_recursive_folders_and_lists_failures()
	{
		string file = MakePhoto("in/a.jpg");
		string bad = Path.Combine(Dir, "in", "bad.jpg");
		File.WriteAllText(bad, "not an image");
		string flat = Path.GetDirectoryName(MakeImage("in/flat/b.png", 60, 40, ImageFormat.Png, Color.Red));
		MakeImage("in/flat/sub/c.jpg", 60, 40, ImageFormat.Jpeg, Color.Red);
		string deep = Path.GetDirectoryName(MakeImage("in/deep/d.gif", 60, 40, ImageFormat.Gif, Color.Lime));
		MakeImage("in/deep/sub/e.jpg", 60, 40, ImageFormat.Jpeg, Color.Red);
		// Selection: one good file, one unreadable file, a flat folder and a recursive folder.
		Wizard(main =>
		{
			Call(main, "AddFileToSelectedList", file);
			Call(main, "AddFileToSelectedList", bad);
			Call(main, "AddFolderToSelectedList", flat, false);
			Call(main, "AddFolderToSelectedList", deep, true);
		}, w =>
		{
			Check(w, "btnSizeOriginal");
			Start(w);
			// The unreadable file is the only message. Progress counts 5 items: a.jpg, bad.jpg,
			// flat/b.png, deep/d.gif and deep/sub/e.jpg.
			Assert.Equal(bad, C<ListView>(w, "listMessages").Items.Cast<ListViewItem>().Single().Text);
			Assert.Equal((5, 5), (C<ProgressBar>(w, "progressBar1").Value, C<ProgressBar>(w, "progressBar1").Maximum));
			Assert.Equal("Processing Complete.", C<Label>(w, "lblStatus").Text);

			// A non-numeric width is rejected with a message, and nothing is written to the other
			// target folder.
			Custom(w, "wide", "100");
			Start(w, Path.Combine(Dir, "none"));
		});
		// Outputs keep the recursive folder's sub path and leave out flat/sub. Every output is
		// .jpg, even from PNG and GIF.
		Assert.Equal(new[] { "sub/tn_e.jpg", "tn_a.jpg", "tn_b.jpg", "tn_d.jpg" },
			Directory.GetFiles(output, "*", SearchOption.AllDirectories).Select(f => f.Substring(output.Length + 1)).OrderBy(f => f));
		using (Bitmap gif = Output("tn_d.jpg"))
			Assert.True(Near(Color.Lime, Center(gif)));
		Assert.Equal(new[] { "Processing Complete.", "Please enter valid values for Width and Height.", "Processing Complete." }, Messages);
		Assert.Empty(Directory.GetFiles(Path.Combine(Dir, "none")));
	}

	[Fact]
	public void W8_Stop_cancels_between_files()
	{
		string folder = null;
		string[] files = new string[10];
		for (int i = 0; i < 10; i++)
		{
			// in/ gets 10 large images and files/ 10 more, giving 20 possible outputs, all written
			// into one folder.
			folder = Path.GetDirectoryName(MakeImage("in/" + i + ".jpg", 1600, 1200, ImageFormat.Jpeg, Color.Red));
			files[i] = MakeImage("files/f" + i + ".jpg", 1600, 1200, ImageFormat.Jpeg, Color.Red);
		}
		// The folder's files come first; the listed files after it are not processed either.
		Wizard(main =>
		{
			Call(main, "AddFolderToSelectedList", folder, false);
			foreach (string file in files)
				Call(main, "AddFileToSelectedList", file);
		}, w =>
		{
			Button start = C<Button>(w, "btnStart");
			// Presses Stop once the button reads Stop and the first output file exists.
			When(() => start.Text == "Stop" && Directory.Exists(output) && Directory.GetFiles(output).Length > 0, () => start.PerformClick());
			Start(w);
		});
		// 1 to 8 outputs out of 20 shows the run wrote at least one file and stopped well before
		// the end.
		Assert.InRange(Directory.GetFiles(output).Length, 1, 8);
	}

	[Fact]
	public void W9_Clear_empties_the_messages()
	{
		string bad = Path.Combine(Dir, "bad.jpg");
		File.WriteAllText(bad, "not an image");
		Wizard(main => Call(main, "AddFileToSelectedList", bad), w =>
		{
			Start(w);
			// The unreadable file gives exactly one message, which Clear then removes.
			Assert.Single(C<ListView>(w, "listMessages").Items);
			C<Button>(w, "btnClear").PerformClick();
			Assert.Empty(C<ListView>(w, "listMessages").Items);
		});
	}
}
