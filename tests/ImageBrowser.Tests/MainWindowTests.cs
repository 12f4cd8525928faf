using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ImageBrowser;
using Xunit;

public class MainWindowTests : UiTest
{
	[Fact]
	public void M1_Start_shows_the_splash_until_clicked_then_the_main_window_with_this_machines_folders()
	{
		bool splashShown = false;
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
		When(() => Open<frmMain>() != null && Open<RegForm>() == null, () =>
		{
			frmMain main = Open<frmMain>();
			title = main.Text;
			TreeNode root = Get<TreeView>(main, "treeFolders").Nodes[0];
			folders = root.Nodes.Cast<TreeNode>().Select(n => ((Shell32.FolderItem)n.Tag).Path).ToArray();
			main.Close();
		});
		Stopwatch clock = Stopwatch.StartNew();
		user.Start();
		Call(typeof(frmMain), "Main");
		Rethrow();

		Assert.True(splashShown);
		Assert.True(clock.Elapsed.TotalSeconds < 8, "the click ends the splash before its 10 s");
		Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is SplashScreen);
		Assert.Equal("zenvatec - Image Browser", title);
		Assert.Equal(Directory.GetDirectories("/").OrderBy(p => p), folders.OrderBy(p => p));
	}

	[Fact]
	public void M12_About_opens_from_the_toolbar_and_the_help_menu()
	{
		frmMain main = ShowMain();
		int shown = 0;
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
		frmMain main = new frmMain();
		NagAnswers.Enqueue(reg =>
		{
			Controls<TextBox>(reg).First(t => t.Name == "txtEmail").Text = "user@example.com";
			Controls<TextBox>(reg).First(t => t.Name == "txtKey").Text = "ABCD-EFGH-1234";
			Press(reg, "Register");
		});
		main.Show();
		WaitFor(() => main.Visible && Open<RegForm>() == null && Nags == 1);
		frmMain.ReadRegistration(out string email, out string key);
		Assert.Equal(("user@example.com", "ABCD-EFGH-1234"), (email, key));

		TreeView tree = Get<TreeView>(main, "treeFolders");
		tree.SelectedNode = tree.Nodes[0].Nodes[0];
		Assert.Equal(2, Nags);
	}
}
