/*
 * Drives the main window through its real handlers: starting the program, opening the About and
 * registration dialogs, browsing a folder, previewing, and filling the selection list from
 * dialogs, drops and direct calls. Each test queues its dialog replies (NagAnswers, FileAnswers)
 * before acting, and Nags counts how often the registration reminder appeared.
 * BrowseAndSelectTests writes images with known colours and sizes under Dir before the main window
 * first reads a folder. The asserts check labels, list rows, image indexes and file and folder
 * counts.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ImageBrowser;
using Xunit;

/// <summary>
/// Program start, the About dialog and registration, each checked against its own main window.
/// </summary>
public class MainWindowTests : UiTest
{
	[Fact]
	public void M1_Start_shows_the_splash_until_clicked_then_the_main_window_with_this_machines_folders()
	{
		bool splashShown = false;
		// This thread plays the user while Main blocks the test thread in the message loop. It
		// polls every 10 ms, up to 500 times (5 s), for a visible splash, waits half a second,
		// then raises the click through BeginInvoke so it runs on the splash's UI thread.
		Thread user = new Thread(() =>
		{
			SplashScreen splash = null;
			for (int i = 0; i < 500 && splash == null; i++, Thread.Sleep(10))
				splash = Application.OpenForms.OfType<SplashScreen>().FirstOrDefault(f => f.Visible);
			splashShown = splash != null;
			Thread.Sleep(500);
			splash?.BeginInvoke(new MethodInvoker(() => Raise(splash, "OnClick", EventArgs.Empty)));
		});
		string title = null;
		string[] folders = null;
		// Runs once the main window is open and no registration dialog is in front of it. It reads
		// the title and the first-level folders, then closes the window so that Main can return.
		When(() => Open<frmMain>() != null && Open<RegForm>() == null, () =>
		{
			frmMain main = Open<frmMain>();
			title = main.Text;
			TreeNode root = Get<TreeView>(main, "treeFolders").Nodes[0];
			// Each first-level node's Tag holds a Shell32.FolderItem, and its Path is compared
			// with the file system below.
			folders = root.Nodes.Cast<TreeNode>().Select(n => ((Shell32.FolderItem)n.Tag).Path).ToArray();
			main.Close();
		});
		Stopwatch clock = Stopwatch.StartNew();
		user.Start();
		Call(typeof(frmMain), "Main");
		Rethrow();

		Assert.True(splashShown);
		// Without the click the splash would stay for 10 s. The 8 s limit leaves room for the 5 s
		// poll and the half-second wait while still proving the click cut it short.
		Assert.True(clock.Elapsed.TotalSeconds < 8, "the click ends the splash before its 10 s");
		Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is SplashScreen);
		Assert.Equal("zenvatec - Image Browser", title);
		// Both sides are sorted, so the tree's node order does not matter. On this machine the
		// root folders are those under "/".
		Assert.Equal(Directory.GetDirectories("/").OrderBy(p => p), folders.OrderBy(p => p));
	}

	[Fact]
	public void M12_About_opens_from_the_toolbar_and_the_help_menu()
	{
		frmMain main = ShowMain();
		int shown = 0;
		// The same check runs once for each way of opening the dialog. shown counts completed
		// runs, so a dialog that never opens makes the final assert fail.
		foreach (Action open in new Action[] { () => ClickToolbar(main, "About..."), () => ClickMenu(main, "Help", "About..") })
			WithDialog<AboutForm>(open, about =>
			{
				Assert.Contains(Controls<Label>(about), l => l.Text == "zenvatec");
				shown++;
				Press(about, "OK");
			});
		Assert.Equal(2, shown);
	}

	[Fact]
	public void M15_Registration_stores_email_and_key_and_a_key_the_vendor_did_not_issue_keeps_the_reminder()
	{
		// The queued reply fills the reminder's two text boxes and presses Register the first time
		// the reminder appears.
		NagAnswers.Enqueue(reg =>
		{
			Controls<TextBox>(reg).First(t => t.Name == "txtEmail").Text = "user@example.com";
			Controls<TextBox>(reg).First(t => t.Name == "txtKey").Text = "ABCD-EFGH-1234";
			Press(reg, "Register");
		});
		frmMain main = ShowMain();
		// One reminder at start; the reply stored the pair, which ReadRegistration reads back
		// unchanged.
		Assert.Equal(1, Nags);
		frmMain.ReadRegistration(out string email, out string key);
		Assert.Equal(("user@example.com", "ABCD-EFGH-1234"), (email, key));

		TreeView tree = Get<TreeView>(main, "treeFolders");
		// Selecting a folder node brings the reminder back, so the stored key did not register the
		// program.
		tree.SelectedNode = tree.Nodes[0].Nodes[0];
		Assert.Equal(2, Nags);
	}
}

/// <summary>
/// Browsing a folder, the preview, opening the viewer, and the selection list with its file and
/// folder counts.
/// </summary>
public class BrowseAndSelectTests : UiTest
{
	frmMain mainForm;
	string jpg, png, gif, bmp, folder;

	/// <summary>
	/// The window is created on first access, after the test has written its files. xUnit makes a
	/// new instance for each test, so each test gets one window.
	/// </summary>
	frmMain main => mainForm ??= ShowMain();
	ListView selected => Get<ListView>(main, "listSelected");

	void MakeImages()
	{
		// Three solid colours tell the thumbnails apart, and the text file must be left out as not
		// an image.
		jpg = MakeImage("a.jpg", 300, 200, ImageFormat.Jpeg, Color.Red);
		png = MakeImage("b.png", 300, 200, ImageFormat.Png, Color.Blue);
		gif = MakeImage("c.gif", 300, 200, ImageFormat.Gif, Color.Lime);
		File.WriteAllText(Path.Combine(Dir, "d.txt"), "not an image");
	}

	/// <summary>A folder with two known images and a text file, and a subfolder with one image.</summary>
	void MakeFolder()
	{
		// Writing f/a.jpg creates folder f, so the folder path is taken from that image's path.
		folder = Path.GetDirectoryName(MakeImage("f/a.jpg", 300, 200, ImageFormat.Jpeg, Color.Red));
		bmp = MakeImage("f/b.bmp", 600, 400, ImageFormat.Bmp, Color.Blue);
		File.WriteAllText(Path.Combine(folder, "c.txt"), "not an image");
		// The image in sub is counted only by recursive adds (M7, M8), not by flat ones (M6).
		MakeImage("f/sub/d.png", 30, 20, ImageFormat.Png, Color.Blue);
	}

	/// <summary>
	/// Cell texts of one selection row: the path, the size in KB, then either the pixel size or a
	/// file count.
	/// </summary>
	string[] Row(int i) => selected.Items[i].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();

	string Counts() => Get<Label>(main, "lblFiles").Text + ", " + Get<Label>(main, "lblFolders").Text;

	/// <summary>
	/// Sums the byte lengths and integer-divides by 1024 before formatting. For example, 3000 +
	/// 2000 bytes gives 5000 / 1024 = 4, not 4.88. The size column must show this same truncated
	/// figure.
	/// </summary>
	static string KB(params string[] files) => (files.Sum(f => new FileInfo(f).Length) / 1024).ToString("#,##0");

	[Fact]
	public void M2_Browse_lists_a_thumbnail_for_each_known_image_in_the_folder()
	{
		MakeImages();
		SelectFolder(main, Dir);

		ListView list = Get<ListView>(main, "listImages");
		// Items come grouped by extension (jpg, then gif, then png), not by name, and d.txt is
		// absent.
		Assert.Equal(new[] { "a.jpg", "c.gif", "b.png" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
		ImageList thumbs = Get<ImageList>(main, "browserImageList");
		// Each ImageIndex points into browserImageList. Sampling the thumbnail's centre shows each
		// item got its own file's thumbnail and not a neighbour's.
		Color[] colors = list.Items.Cast<ListViewItem>().Select(i => Center(thumbs.Images[i.ImageIndex])).ToArray();
		Assert.True(Near(Color.Red, colors[0]) && Near(Color.Lime, colors[1]) && Near(Color.Blue, colors[2]), string.Join(" ", colors));
		// Refresh and DoEvents let pending painting and posted messages run before the status text
		// is read.
		list.Refresh();
		Application.DoEvents();
		Assert.Equal("Ready", Get<Label>(main, "lblStatus").Text);
		// One progress step per listed image; the text file adds none.
		Assert.Equal(3, Get<ProgressBar>(main, "progressBar1").Maximum);
		// Two reminders: one at start and one for selecting the folder.
		Assert.Equal(2, Nags);
	}

	[Fact]
	public void M3_Preview_shows_the_selected_thumbnail_with_its_pixel_and_byte_size()
	{
		MakeImages();
		SelectFolder(main, Dir);

		// Index 1 is c.gif, because of the extension order checked in M2.
		Get<ListView>(main, "listImages").Items[1].Selected = true;
		Assert.Equal("300 x 200", Get<Label>(main, "lblDim").Text);
		// The size label shows the raw byte count, not KB.
		Assert.Equal(new FileInfo(gif).Length + " bytes", Get<Label>(main, "lblSize").Text);
		Assert.True(Near(Color.Lime, OnScreen(Get<PictureBox>(main, "picturePreview"))));
		// Going back to a.jpg shows that the preview is replaced on each selection, not drawn only
		// once.
		Get<ListView>(main, "listImages").Items[0].Selected = true;
		Assert.True(Near(Color.Red, OnScreen(Get<PictureBox>(main, "picturePreview"))));
	}

	[Fact]
	public void M4_View_double_clicking_a_thumbnail_opens_the_viewer_on_it()
	{
		MakeImages();
		SelectFolder(main, Dir);
		ListView list = Get<ListView>(main, "listImages");
		list.Items[2].Selected = true;

		string viewed = null;
		// The double-click is raised on the list itself, and the viewer opens on the selected
		// item, index 2, which is b.png.
		WithDialog<ImageViewerForm>(() => Raise(list, "OnDoubleClick", EventArgs.Empty), viewer => viewed = viewer.file);
		Assert.Equal(png, viewed);
	}

	[Fact]
	public void M5_Add_Images_lists_each_file_once_with_its_size_and_icon()
	{
		MakeImages();
		bmp = MakeImage("e.bmp", 600, 400, ImageFormat.Bmp, Color.Blue);
		// Each FileAnswers entry is the path the next file dialog returns. bmp is added from both
		// the toolbar and the menu but appears only once.
		FileAnswers.Enqueue(bmp);
		ClickToolbar(main, "Add Images...");
		FileAnswers.Enqueue(bmp);
		ClickMenu(main, "Selection", "Add Images...");
		FileAnswers.Enqueue(jpg);
		ClickMenu(main, "Selection", "Add Images...");

		Assert.Equal(2, selected.Items.Count);
		Assert.Equal(new[] { bmp, KB(bmp), "600 x 400" }, Row(0));
		Assert.Equal(new[] { jpg, KB(jpg), "300 x 200" }, Row(1));
		// The image list starts with the folder icon (0, M6) and the recursive-folder icon (1,
		// M7). Each added file gets its own icon after them, here 2 and 3, four in all.
		Assert.Equal(new[] { 2, 3 }, selected.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
		Assert.Equal(4, Get<ImageList>(main, "selectedImageList").Images.Count);
		Assert.Equal("Files: 2, Folders: 0", Counts());
	}

	[Fact]
	public void M6_Add_Folder_lists_the_folder_with_its_images_count_and_size()
	{
		MakeFolder();
		// Adding the same folder twice leaves one row. false means no subfolders, so only a.jpg
		// and b.bmp count; c.txt and sub/d.png do not.
		Call(main, "AddFolderToSelectedList", folder, false);
		Call(main, "AddFolderToSelectedList", folder, false);

		Assert.Equal(new[] { folder, KB(folder + "/a.jpg", bmp), "2 files" }, Row(0));
		Assert.Equal(0, selected.Items[0].ImageIndex);
		Assert.Equal("Files: 2, Folders: 1", Counts());
	}

	[Fact]
	public void M7_Add_Folders_counts_the_subfolders_too()
	{
		MakeFolder();
		Call(main, "AddFolderToSelectedList", folder, true);

		Assert.Equal(new[] { folder, KB(folder + "/a.jpg", bmp, folder + "/sub/d.png"), "3 files" }, Row(0));
		// Image index 1 marks a recursive entry. The folder count includes sub, giving 2.
		Assert.Equal(1, selected.Items[0].ImageIndex);
		Assert.Equal("Files: 3, Folders: 2", Counts());
	}

	[Fact]
	public void M8_Dropping_thumbnails_and_a_tree_folder_adds_them()
	{
		MakeImages();
		MakeFolder();
		// Drag text has one entry per line: a type code, a tab, then a path. Here code 2 marks
		// thumbnails and code 1 a tree folder.
		foreach (string text in new[] { "2\t" + jpg + "\n2\t" + gif + "\n", "1\t" + folder })
		{
			DragEventArgs e = new DragEventArgs(new DataObject(text), 0, 0, 0, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
			Raise(selected, "OnDragOver", e);
			// DragOver must choose Copy even though Move is also allowed.
			Assert.Equal(DragDropEffects.Copy, e.Effect);
			Raise(selected, "OnDragDrop", e);
		}
		// Plain text from another program: a line without a type code, and one without a tab.
		DragEventArgs plain = new DragEventArgs(new DataObject("a\tb\nplain text"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
		// Neither line may add a row or change the counts.
		Raise(selected, "OnDragDrop", plain);

		Assert.Equal(new[] { jpg, gif, folder }, selected.Items.Cast<ListViewItem>().Select(i => i.Text));
		Assert.Equal("3 files", Row(2)[2]);
		// 5 files = 2 dropped images + 3 in the folder, which was added recursively; 2 folders = f
		// and f/sub.
		Assert.Equal("Files: 5, Folders: 2", Counts());
	}

	[Fact]
	public void M9_Remove_Images_drops_the_selected_entries()
	{
		MakeImages();
		MakeFolder();
		Call(main, "AddFileToSelectedList", jpg);
		Call(main, "AddFolderToSelectedList", folder, true);
		Call(main, "AddFileToSelectedList", png);
		// Removing the file row and the recursive folder row also takes that folder's 3 files and
		// 2 folders off the counts.
		selected.Items[0].Selected = true;
		selected.Items[1].Selected = true;
		ClickToolbar(main, "Remove Images");

		Assert.Equal(new[] { png }, selected.Items.Cast<ListViewItem>().Select(i => i.Text));
		Assert.Equal("Files: 1, Folders: 0", Counts());
	}

	[Fact]
	public void M10_Clear_List_empties_the_selection()
	{
		MakeFolder();
		Call(main, "AddFolderToSelectedList", folder, true);
		ClickMenu(main, "Selection", "Clear List");

		Assert.Empty(selected.Items);
		Assert.Equal("Files: 0, Folders: 0", Counts());
	}

	[Fact]
	public void M11_Process_opens_the_wizard_on_the_selection_and_its_file_count()
	{
		MakeImages();
		MakeFolder();
		Call(main, "AddFileToSelectedList", jpg);
		Call(main, "AddFolderToSelectedList", folder, true);

		ImageProcessingWizard.ZenvatecForm wizard = null;
		// The wizard gets the main window's own ListView, not a copy. Its total of 4 files is the
		// one file plus the 3 under the recursive folder.
		WithDialog<ImageProcessingWizard.ZenvatecForm>(() => ClickToolbar(main, "Process..."), w => wizard = w);
		Assert.Same(selected, wizard.listSelected);
		Assert.Equal(4, wizard.nTotalFiles);
	}

	[Fact]
	public void M13_Help_Index_opens_the_home_page()
	{
		// This machine has no URL handler, so Process.Start's own exception ends the call.
		Exception e = Record.Exception(() => ClickMenu(main, "Help", "Index"));
		Assert.IsType<System.ComponentModel.Win32Exception>(e);
		// The stack trace ties the failure to the Help > Index path through NavigateToHomeUrl.
		Assert.Contains("NavigateToHomeUrl", e.StackTrace);
	}

	[Fact]
	public void M14_Exit_closes_the_main_window_and_stops_a_folder_that_is_loading()
	{
		// Ten 2000 x 1500 images keep the folder loading long enough for Exit to arrive while
		// items are still being added.
		for (int i = 0; i < 10; i++)
			MakeImage("big" + i + ".jpg", 2000, 1500, ImageFormat.Jpeg, Color.Red);
		ListView list = Get<ListView>(main, "listImages");
		// Exit is clicked from inside the load once two items are listed. Fewer than five
		// afterwards shows that the load stopped instead of running on.
		When(() => list.Items.Count >= 2, () => ClickMenu(main, "File", "Exit"));
		SelectFolder(main, Dir);
		Assert.True(list.Items.Count < 5);
		Assert.True(main.IsDisposed);

		// A second window checks the toolbar Exit on its own.
		frmMain second = ShowMain();
		ClickToolbar(second, "Exit");
		Assert.True(second.IsDisposed);
	}

	[Fact]
	public void Known_files_are_grouped_by_extension_in_a_fixed_order()
	{
		foreach (string name in new[] { "z.png", "y.tif", "x.gif", "w.bmp", "v.jpg", "u.txt", "t.jpeg", "s.jpg" })
			File.WriteAllText(Path.Combine(Dir, name), "");
		string[] names = frmMain.GetKnownFiles(Dir).Select(Path.GetFileName).ToArray();
		// Names are checked sorted; extensions are checked in returned order: jpg, then bmp, gif,
		// png and tif. u.txt and t.jpeg are not known files.
		Assert.Equal(new[] { "s.jpg", "v.jpg", "w.bmp", "x.gif", "y.tif", "z.png" }, names.OrderBy(n => n));
		Assert.Equal(new[] { "jpg", "jpg", "bmp", "gif", "png", "tif" }, names.Select(n => n.Split('.')[1]));
	}

	[Fact]
	public void Count_files_adds_every_level_of_subfolders_and_an_empty_path_counts_nothing()
	{
		MakeImage("r/a.jpg", 10, 10, ImageFormat.Jpeg, Color.Red);
		for (int i = 0; i < 3; i++)
		{
			MakeImage("r/s1/" + i + ".png", 10, 10, ImageFormat.Png, Color.Red);
			MakeImage("r/s2/deep/" + i + ".gif", 10, 10, ImageFormat.Gif, Color.Red);
		}
		// r holds a.jpg, s1 holds 3 png and s2/deep holds 3 gif. Recursive counts 7 files in 4
		// folders (r, s1, s2, deep); flat counts r alone, 1 file in 1 folder.
		var all = (ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo)Call(main, "CountFiles", Path.Combine(Dir, "r"), true);
		var flat = (ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo)Call(main, "CountFiles", Path.Combine(Dir, "r"), false);
		var none = (ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo)Call(main, "CountFiles", "", true);

		Assert.Equal((7L, 4L, ImageProcessingWizard.ZenvatecForm.FileOrFolder.Recursive), (all.nFiles, all.nFolders, all.fileOrFolder));
		Assert.Equal((1L, 1L, ImageProcessingWizard.ZenvatecForm.FileOrFolder.Folder), (flat.nFiles, flat.nFolders, flat.fileOrFolder));
		// An empty path gives zero files, zero folders and zero size.
		Assert.Equal((0L, 0L, 0L), (none.nFiles, none.nFolders, none.fileSize));
	}
}
