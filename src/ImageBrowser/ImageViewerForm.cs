/*
 * Shows one image file scaled to fit the window, with toolbar buttons and PageUp/PageDown keys for
 * stepping through the files that frmMain.GetKnownFiles returns for the image's folder. The public
 * `file` field names the current image and must be set before the form loads. Load draws it with a
 * full layout pass that sizes and centers the window, while Resize and navigation redraw inside
 * the current size. A 2-second slide show and the copy, move, delete and print actions all work on
 * `file`; move and delete first advance to the next image, wrapping around, and then act on the
 * saved old path.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace ImageBrowser
{
	public class ImageViewerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// When true, printing skips the page setup dialog and instead asks for margins per page
		/// through PrintOptionsForm inside pd_PrintPage.
		/// </summary>
		bool			bUseCustomPageSetup;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.StatusBarPanel statusBarPanel3;
		private System.Windows.Forms.StatusBarPanel statusBarPanel4;
		/// <summary>
		/// Tracks whether timer1 has been started by the slide show button; btnSlideShow_Click
		/// toggles it.
		/// </summary>
		private bool bSlideShowRunning = false;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton btnSlideShow;
		private System.Windows.Forms.ToolBarButton separator1;
		private System.Windows.Forms.ToolBarButton btnPrev;
		private System.Windows.Forms.ToolBarButton btnNext;
		private System.Windows.Forms.ToolBarButton separator2;
		private System.Windows.Forms.ToolBarButton btnFileCopy;
		private System.Windows.Forms.ToolBarButton btnFileMove;
		private System.Windows.Forms.ToolBarButton btnFileDelete;
		private System.Windows.Forms.ToolBarButton separator3;
		private System.Windows.Forms.ToolBarButton btnPrint;
		private System.Windows.Forms.ToolBarButton separator4;
		private System.Windows.Forms.ToolBarButton btnClose;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ImageList toolbarImageList;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Full path of the shown image, matched by exact string equality against GetKnownFiles
		/// entries, so its spelling must match theirs.
		/// </summary>
		public string file;

		public ImageViewerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageViewerForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel4 = new System.Windows.Forms.StatusBarPanel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.btnSlideShow = new System.Windows.Forms.ToolBarButton();
			this.separator1 = new System.Windows.Forms.ToolBarButton();
			this.btnPrev = new System.Windows.Forms.ToolBarButton();
			this.btnNext = new System.Windows.Forms.ToolBarButton();
			this.separator2 = new System.Windows.Forms.ToolBarButton();
			this.btnFileCopy = new System.Windows.Forms.ToolBarButton();
			this.btnFileMove = new System.Windows.Forms.ToolBarButton();
			this.btnFileDelete = new System.Windows.Forms.ToolBarButton();
			this.separator3 = new System.Windows.Forms.ToolBarButton();
			this.btnPrint = new System.Windows.Forms.ToolBarButton();
			this.separator4 = new System.Windows.Forms.ToolBarButton();
			this.btnClose = new System.Windows.Forms.ToolBarButton();
			this.toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureBox1.Location = new System.Drawing.Point(32, 56);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(652, 438);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// statusBar1
			// 
			this.statusBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusBar1.Dock = System.Windows.Forms.DockStyle.None;
			this.statusBar1.Location = new System.Drawing.Point(0, 532);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1,
																						  this.statusBarPanel2,
																						  this.statusBarPanel3,
																						  this.statusBarPanel4});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(692, 16);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 5;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Text = "888/999";
			this.statusBarPanel1.Width = 80;
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.Text = "3456x2345";
			this.statusBarPanel2.Width = 80;
			// 
			// statusBarPanel3
			// 
			this.statusBarPanel3.Text = "1234 kB";
			this.statusBarPanel3.Width = 80;
			// 
			// statusBarPanel4
			// 
			this.statusBarPanel4.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel4.Width = 452;
			// 
			// timer1
			// 
			this.timer1.Interval = 2000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.btnSlideShow,
																						this.separator1,
																						this.btnPrev, 
																						this.btnNext, 
																						this.separator2,
																						this.btnFileCopy,
																						this.btnFileMove, 
																						this.btnFileDelete, 
																						this.separator3, 
																						this.btnPrint,
																						this.separator4, 
																						this.btnClose});
			this.toolBar1.ButtonSize = new System.Drawing.Size(84, 44);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.toolbarImageList;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(712, 50);
			this.toolBar1.TabIndex = 7;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// btnSlideShow
			// 
			this.btnSlideShow.ImageIndex = 0;
			this.btnSlideShow.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnSlideShow.Text = "Slide Show";
			this.btnSlideShow.ToolTipText = "Start/Stop Slide Show";
			// 
			// separator1
			// 
			this.separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnPrev
			// 
			this.btnPrev.ImageIndex = 1;
			this.btnPrev.Text = "Previous";
			this.btnPrev.ToolTipText = "Go To Previous Image";
			// 
			// btnNext
			// 
			this.btnNext.ImageIndex = 2;
			this.btnNext.Text = "Next";
			this.btnNext.ToolTipText = "Go To Next Image";
			// 
			// separator2
			// 
			this.separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnFileCopy
			// 
			this.btnFileCopy.ImageIndex = 3;
			this.btnFileCopy.Text = "Copy File...";
			this.btnFileCopy.ToolTipText = "Copy File to another location";
			// 
			// btnFileMove
			// 
			this.btnFileMove.ImageIndex = 4;
			this.btnFileMove.Text = "Move File...";
			this.btnFileMove.ToolTipText = "Move File to another location";
			// 
			// btnFileDelete
			// 
			this.btnFileDelete.ImageIndex = 5;
			this.btnFileDelete.Text = "Delete";
			this.btnFileDelete.ToolTipText = "Delete File";
			// 
			// separator3
			// 
			this.separator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnPrint
			// 
			this.btnPrint.ImageIndex = 6;
			this.btnPrint.Text = "Print";
			this.btnPrint.ToolTipText = "Print current image";
			// 
			// separator4
			// 
			this.separator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnClose
			// 
			this.btnClose.ImageIndex = 7;
			this.btnClose.Text = "Close";
			this.btnClose.ToolTipText = "Close Image Viewer Window";
			// 
			// toolbarImageList
			// 
			this.toolbarImageList.ImageSize = new System.Drawing.Size(24, 24);
			this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
			this.toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ImageViewerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(712, 549);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.pictureBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(720, 576);
			this.Name = "ImageViewerForm";
			this.ShowInTaskbar = false;
			this.Text = "zenvatec - Image Viewer";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageViewerForm_KeyDown);
			this.Resize += new System.EventHandler(this.ImageViewerForm_Resize);
			this.Load += new System.EventHandler(this.ImageViewerForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void ImageViewerForm_Load(object sender, System.EventArgs e)
		{
			ShowImageFromFile(file, true);
		}

		/// <summary>
		/// With bRecalcLayout true, the image is fitted to the screen working area less 60 x 120
		/// pixels and the window is resized and centered to fit it; with false, it is fitted to the
		/// space between toolbar and status bar. For example, a 1280x1000 working area gives a
		/// 1220x880 fit area.
		/// </summary>
		private void ShowImageFromFile(string file, bool bRecalcLayout)
		{
			Image image = null;
			try
			{
				image = Image.FromFile(file);
				Size s = image.Size;
				FileInfo fi = new FileInfo(file);
				long kb = fi.Length / 1024;

				// Both stay 0 when the directory is empty or the file is not in the list, so the
				// counter reads "1/0" or "1/count".
				int index = 0, count = 0;
				string dir = fi.DirectoryName;
				if (dir != "")
				{
					string[] files = frmMain.GetKnownFiles(dir);
					count = files.Length;

					for (int i=0; i<count; i++)
					{
						if (files[i] == file)
						{
							index = i;
							break;
						}
					}
				}

				statusBar1.Panels[0].Text = (index+1).ToString() + "/" + count.ToString();
				statusBar1.Panels[1].Text = s.Width.ToString() + " x " + s.Height.ToString();
				// Integer division truncates, so a 1500-byte file shows "1 KB"; the format adds
				// thousands separators.
				statusBar1.Panels[2].Text = kb.ToString("#,##0 KB");
				statusBar1.Panels[3].Text = file;

				Size imageArea;
				if (bRecalcLayout)
				{
					Rectangle workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
				
					imageArea = new Size(workingArea.Width - 60, workingArea.Height - 120);
				}
				else
				{
					// Form width less 4, and the height from toolbar bottom to status bar top less
					// 2.
					imageArea = new Size(this.Width - 4, statusBar1.Top - toolBar1.Bottom - 2);
				}
				Image scaledImage = frmMain.ResizeImage(image, imageArea, true);

				Size sClient;
				if (bRecalcLayout)
				{
					// Width is at least 200; height adds toolbar, status bar, caption and 12
					// pixels, e.g. an 800x600 image with 50, 16 and 18 gives 804x696.
					sClient = new Size(Math.Max(scaledImage.Width + 4, 200), 
						scaledImage.Height + toolBar1.Height + statusBar1.Height + SystemInformation.CaptionHeight + 12);

					// If this changes the size, Resize fires and runs ShowImageFromFile(file,
					// false) before this call goes on.
					Size = sClient;
				}
				else
				{
					sClient = Size;
				}

				pictureBox1.Size = scaledImage.Size;
				pictureBox1.Left = (sClient.Width - scaledImage.Width) / 2;
				// Centers the image between toolbar bottom and status bar top, e.g. (532 + 50 -
				// 400 + 2) / 2 = 92 for a 400-pixel-high image.
				pictureBox1.Top = (statusBar1.Top + toolBar1.Bottom - scaledImage.Height + 2) / 2;
				// The old image is disposed only after the picture box holds the new one, so it
				// never shows a disposed image.
				Image oldImage = pictureBox1.Image;
				pictureBox1.Image = scaledImage;
				if (oldImage != null)
				{
					oldImage.Dispose();
				}
				if (bRecalcLayout)
				{
					CenterToScreen();
				}
			}
			catch (Exception exc)
			{
				// On any failure, such as a file that is not an image, the message is shown and
				// the previous image stays displayed.
				MessageBox.Show(this, exc.Message, "File Open Error");
			}
			finally
			{
				// Only the loaded original is disposed here; the picture box keeps scaledImage
				// and the one it replaces was disposed above.
				if (image != null)
				{
					image.Dispose();
				}
			}
		}

		private void btnPrev_Click(object sender, System.EventArgs e)
		{
			MovePrev(false);
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			MoveNext(false);
		}

		/// <summary>
		/// Finds `file` in the folder list and steps one back; at the first entry it wraps to the
		/// last only when bCircular is set. If `file` is not in the list, nothing changes.
		/// </summary>
		private void MovePrev(bool bCircular)
		{
			FileInfo fi = new FileInfo(file);
			string dir = fi.DirectoryName;
			if (dir != "")
			{
				string[] files = frmMain.GetKnownFiles(dir);

				for (int i=0; i<files.Length; i++)
				{
					if (files[i] == file)
					{
						if (i > 0)
						{
							file = files[i-1];
							ShowImageFromFile(file, false);
						}
						else if (bCircular)
						{
							file = files[files.Length-1];
							ShowImageFromFile(file, false);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of MovePrev: steps forward and wraps from the last entry to the first only when
		/// bCircular is set, as the slide show and move/delete do.
		/// </summary>
		private void MoveNext(bool bCircular)
		{
			FileInfo fi = new FileInfo(file);
			string dir = fi.DirectoryName;
			if (dir != "")
			{
				string[] files = frmMain.GetKnownFiles(dir);

				for (int i=0; i<files.Length; i++)
				{
					if (files[i] == file)
					{
						if (i < files.Length-1)
						{
							file = files[i+1];
							ShowImageFromFile(file, false);
						}
						else if (bCircular)
						{
							file = files[0];
							ShowImageFromFile(file, false);
						}
						break;
					}
				}
			}
		}

		private void ImageViewerForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Navigate(e.KeyCode);
		}

		/// <summary>
		/// Keys.Next is PageDown and Keys.Prior is PageUp; neither wraps at the ends of the list.
		/// </summary>
		private void Navigate(Keys k)
		{
			switch (k)
			{
				case Keys.Next:
					MoveNext(false);
					break;
				case Keys.Prior:
					MovePrev(false);
					break;
				default:
					break;
			}
		}

		private void btnSlideShow_Click(object sender, System.EventArgs e)
		{
			bSlideShowRunning = !bSlideShowRunning;

			if (bSlideShowRunning)
			{
				timer1.Start();
			}
			else
			{
				timer1.Stop();
			}
		}

		/// <summary>
		/// Fires every 2000 ms while the slide show runs and loops back to the first image after
		/// the last.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			MoveNext(true);
		}

		private void ImageViewerForm_Resize(object sender, System.EventArgs e)
		{
			ShowImageFromFile(file, false);
		}

		private void btnFileCopy_Click(object sender, System.EventArgs e)
		{
			FileInfo fiSrc = new FileInfo(file);
			string ext = fiSrc.Extension;
			// For ".jpg" this gives "Image files (*.jpg)|*.jpg|All files (*.*)|*.*", so the dialog
			// first lists files with the same extension.
			string filter = "Image files (*" + ext + ")|*" + ext + "|All files (*.*)|*.*";

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = "Copy Image To...";
			dlg.InitialDirectory = fiSrc.DirectoryName;
			dlg.FileName = fiSrc.Name;
			dlg.Filter = filter;
			dlg.FilterIndex = 1;
			DialogResult dr = dlg.ShowDialog();

			if (dr == System.Windows.Forms.DialogResult.OK)
			{
				// The overwrite flag replaces an existing destination with no prompt beyond the
				// save dialog's own.
				try
				{
					// Copy
					File.Copy(file, dlg.FileName, true);
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(this, exc.Message, "File Copy Error");
				}
			}
		}

		private void btnFileMove_Click(object sender, System.EventArgs e)
		{
			FileInfo fiSrc = new FileInfo(file);
			string ext = fiSrc.Extension;
			string filter = "Image files (*" + ext + ")|*" + ext + "|All files (*.*)|*.*";

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = "Move Image To...";
			dlg.InitialDirectory = fiSrc.DirectoryName;
			dlg.FileName = fiSrc.Name;
			dlg.Filter = filter;
			dlg.FilterIndex = 1;
			DialogResult dr = dlg.ShowDialog();

			if (dr == System.Windows.Forms.DialogResult.OK)
			{
				try
				{
					// The path is saved because MoveNext reassigns `file`. With a single file in
					// the folder, MoveNext(true) wraps to that same file, so `file` still names
					// the moved path.
					string s = file;
					MoveNext(true);
					// File.Move does not overwrite an existing target; that case throws into the
					// catch after the view has already advanced.
					File.Move(s, dlg.FileName);
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(this, exc.Message, "File Move Error");
				}
			}
		}

		private void btnFileDelete_Click(object sender, System.EventArgs e)
		{
			DialogResult dr = MessageBox.Show(this, "Are you sure you want to delete this image file ?", 
				"Confirm File Delete", 
				System.Windows.Forms.MessageBoxButtons.YesNo);

			if (dr == System.Windows.Forms.DialogResult.Yes)
			{
				try
				{
					// As in move, the path is saved before MoveNext changes `file`, and the
					// displayed image has already been loaded into a scaled copy and its original
					// disposed.
					string s = file;
					MoveNext(true);
					File.Delete(s);
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(this, exc.Message, "File Delete Error");
				}
			}
		}

		/// <summary>
		/// The page setup dialog lets the user change the document's page settings before printing;
		/// Cancel prints nothing.
		/// </summary>
		private void btnFilePrint_Click(object sender, System.EventArgs e)
		{
			PrintDocument pd = new PrintDocument();

			pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
			if (bUseCustomPageSetup)
			{
				pd.Print();
			}
			else
			{
				PageSetupDialog pgdlg = new PageSetupDialog();
				pgdlg.Document = pd;
				DialogResult dr = pgdlg.ShowDialog();

				if (dr == DialogResult.OK)
				{
					pd.Print();
				}
			}
		}

		/// <summary>
		/// The print area is the page bounds less the margins. For example, 850x1100 bounds with
		/// 100 on each side give a 650x900 area drawn at (100, 100).
		/// </summary>
		private void pd_PrintPage(object sender, PrintPageEventArgs ev)
		{
			int top, left, width, height;
			if (bUseCustomPageSetup)
			{
				// Show dialog to allow user to customize the layout
				PrinterResolution resolution = ev.PageSettings.PrinterResolution;
				Margins margins = ev.PageSettings.Margins;

				PrintOptionsForm dlg = new PrintOptionsForm();
				dlg.dpix = resolution.X;
				dlg.dpiy = resolution.Y;
				dlg.marginTop = margins.Top;
				dlg.marginLeft = margins.Left;
				dlg.marginRight = margins.Right;
				dlg.marginBottom = margins.Bottom;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					top = dlg.marginTop;
					left = dlg.marginLeft;
					width = ev.PageBounds.Size.Width - dlg.marginLeft - dlg.marginRight;
					height = ev.PageBounds.Size.Height - dlg.marginTop - dlg.marginBottom;
				}
				else
				{
					// Cancelling the dialog stops the whole print job.
					ev.Cancel = true;
					return;
				}
			}
			else
			{
				Margins margins = ev.PageSettings.Margins;
				top = margins.Top;
				left = margins.Left;
				width = ev.PageBounds.Size.Width - margins.Right - margins.Left;
				height = ev.PageBounds.Size.Height - margins.Bottom - margins.Top;
			}

			Image origImage = null;
			try
			{
				// Reloads the file from disk so printing scales from full resolution instead of
				// the window-sized copy.
				origImage = Image.FromFile(file);

				// First, resize the image so that it's the same size as the print area
				Size sz = new Size();
				sz.Width = width;
				sz.Height = height;
				Image scaledImage = frmMain.ResizeImage(origImage, sz, false);

				// Then, print the image at the top left corner of the print area
				ev.Graphics.DrawImage(scaledImage, left, top);
				scaledImage.Dispose();
				// The image is always printed on one page.
				ev.HasMorePages = false;
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
			finally
			{
				if (origImage != null)
				{
					origImage.Dispose();
				}
			}
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by position, and separators count too: indexes 1, 4, 8 and 10
			// fall to default. Reordering the toolbar in InitializeComponent needs these cases
			// changed to match.
			switch (toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0:
					btnSlideShow_Click(sender, e);
					break;
				case 2:
					btnPrev_Click(sender, e);
					break;
				case 3:
					btnNext_Click(sender, e);
					break;
				case 5:
					btnFileCopy_Click(sender, e);
					break;
				case 6:
					btnFileMove_Click(sender, e);
					break;
				case 7:
					btnFileDelete_Click(sender, e);
					break;
				case 9:
					btnFilePrint_Click(sender, e);
					break;
				case 11:
					Close();
					break;
				default:
					break;
			}
		}
	}
}
