/*
 * Runs the main image browser window: a folder tree drives a thumbnail list of the images in the
 * selected folder, and selecting a thumbnail shows a scaled preview while double-clicking one
 * opens a viewer. Files and folders reach the lower selection list through toolbar buttons, menu
 * items, dialogs or drag and drop; for drag and drop, the tree and thumbnail list send
 * tab-separated text that the selection list parses. Each selection row carries a FileOrFolderInfo
 * tag, and UpdateSelectedFilesStatus totals these tags into the labels and nTotalFiles, which the
 * processing wizard receives along with the list. ResizeImage scales every thumbnail and preview,
 * and GetKnownFiles supplies the image files for both browsing and counting. Most user actions
 * first call CheckRegistration.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;

using Microsoft.Win32;

using Shell32;

using Furty.Windows.Forms;

namespace ImageBrowser
{
	/// <summary>
	/// Main image browser window.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Rectangle centred on the last mouse press over a tree node or thumbnail, shared by both
		/// controls. A move with the left button held that leaves it starts a drag; Rectangle.Empty
		/// means no drag may start.
		/// </summary>
		private Rectangle dragBoxFromMouseDown;
		/// <summary>
		/// Tree node under the last press; its FolderItem tag supplies the path sent when a drag
		/// starts from the tree.
		/// </summary>
		private TreeNode tniUnderMouseToDrag;
		/// <summary>
		/// Thumbnail under the last press; it only decides whether the drag box is armed, since the
		/// drag itself sends every selected thumbnail.
		/// </summary>
		private ListViewItem lviUnderMouseToDrag;
		/// <summary>
		/// Selection list item under the cursor, updated on each DragOver that carries string data.
		/// </summary>
		private ListViewItem lviUnderMouseToDrop;
		/// <summary>
		/// Location of the screen working area, captured when a drag starts; the QueryContinueDrag
		/// handlers subtract it from the cursor position before testing against the form bounds.
		/// </summary>
		private Point screenOffset;
		/// <summary>
		/// Total files over all selection rows, recomputed by UpdateSelectedFilesStatus and passed
		/// to the processing wizard.
		/// </summary>
		private int nTotalFiles;
		/// <summary>
		/// True while treeFolders_AfterSelect fills the thumbnail list; clearing it, as Exit does,
		/// ends that loop at its next pass.
		/// </summary>
		private bool bLoading;
		/// <summary>
		/// Time Main started; frmMain_Load keeps the splash screen up until ten seconds after this
		/// moment.
		/// </summary>
		private static DateTime startTime;
		/// <summary>
		/// Setting this to true ends the splash wait in frmMain_Load at its next 100 ms poll.
		/// </summary>
		public static bool bStopSplash;
		private ManualResetEvent loadListImagesDone = new ManualResetEvent(true);
		/// <summary>
		/// Maps a file extension, as FileInfo.Extension gives it, to the index of its small shell
		/// icon in selectedImageList, so each extension's icon is added only once. String keys
		/// compare case-sensitively, so .JPG and .jpg get separate entries.
		/// </summary>
		private Hashtable iconsDictionary = new Hashtable();

		public frmMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code



		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Panel panel00;
		private System.Windows.Forms.Panel panel01;
		private System.Windows.Forms.Panel panel02;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel6;
		/// <summary>
		/// Thumbnail list for the folder selected in the tree; each item's tag is a FileInfo and
		/// its ImageIndex points into browserImageList.
		/// </summary>
		private System.Windows.Forms.ListView listImages;
		/// <summary>
		/// Selection list; each row's tag is a FileOrFolderInfo, and btnProcess_Click hands this
		/// control itself to the wizard.
		/// </summary>
		private System.Windows.Forms.ListView listSelected;
		private System.Windows.Forms.PictureBox picturePreview;
		/// <summary>
		/// Shell folder tree whose node tags are cast to Shell32 FolderItem when a drag starts from
		/// it.
		/// </summary>
		private FolderTreeView treeFolders;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label lblFiles;
		/// <summary>
		/// Holds the 72 x 48 thumbnails made by ResizeImage; it is cleared together with listImages
		/// so item image indexes stay aligned with it.
		/// </summary>
		private System.Windows.Forms.ImageList browserImageList;
		/// <summary>
		/// Small icons for selection rows: images loaded from resources, which folder rows use,
		/// plus shell icons appended per extension.
		/// </summary>
		private System.Windows.Forms.ImageList selectedImageList;
		private System.Windows.Forms.Label lblFolders;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.Label lblDim;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton btnAddFolderRecursive;
		private System.Windows.Forms.ImageList toolbarImageList;
		private System.Windows.Forms.ToolBarButton btnAddFolder;
		private System.Windows.Forms.ToolBarButton btnAddFile;
		private System.Windows.Forms.ToolBarButton btnRemoveFile;
		private System.Windows.Forms.ToolBarButton btnClearSelectedList;
		private System.Windows.Forms.ToolBarButton btnProcess;
		private System.Windows.Forms.ToolBarButton btnAbout;
		private System.Windows.Forms.ToolBarButton btnExit;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuSelection;
		private System.Windows.Forms.MenuItem menuSelectionAddImages;
		private System.Windows.Forms.MenuItem menuSelectionAddFolder;
		private System.Windows.Forms.MenuItem menuSelectionRemoveImages;
		private System.Windows.Forms.MenuItem menuSelectionClearList;
		private System.Windows.Forms.MenuItem menuSelectionProcess;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuHelpIndex;
		private System.Windows.Forms.MenuItem menuHelpAbout;
		private System.Windows.Forms.MenuItem menuSelectionAddFolders;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.ToolBarButton btnSeparator1;
		private System.Windows.Forms.ToolBarButton btnSeparator2;

		/// <summary>
		/// Initialize components
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.panel01 = new System.Windows.Forms.Panel();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.btnAddFolderRecursive = new System.Windows.Forms.ToolBarButton();
			this.btnAddFolder = new System.Windows.Forms.ToolBarButton();
			this.btnAddFile = new System.Windows.Forms.ToolBarButton();
			this.btnRemoveFile = new System.Windows.Forms.ToolBarButton();
			this.btnClearSelectedList = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.btnProcess = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.btnAbout = new System.Windows.Forms.ToolBarButton();
			this.btnExit = new System.Windows.Forms.ToolBarButton();
			this.toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.panel00 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.picturePreview = new System.Windows.Forms.PictureBox();
			this.lblSize = new System.Windows.Forms.Label();
			this.lblDim = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel3 = new System.Windows.Forms.Panel();
			this.treeFolders = new Furty.Windows.Forms.FolderTreeView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.lblFolders = new System.Windows.Forms.Label();
			this.lblFiles = new System.Windows.Forms.Label();
			this.listSelected = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.selectedImageList = new System.Windows.Forms.ImageList(this.components);
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.panel5 = new System.Windows.Forms.Panel();
			this.listImages = new System.Windows.Forms.ListView();
			this.browserImageList = new System.Windows.Forms.ImageList(this.components);
			this.panel02 = new System.Windows.Forms.Panel();
			this.lblStatus = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuSelection = new System.Windows.Forms.MenuItem();
			this.menuSelectionAddFolders = new System.Windows.Forms.MenuItem();
			this.menuSelectionAddFolder = new System.Windows.Forms.MenuItem();
			this.menuSelectionAddImages = new System.Windows.Forms.MenuItem();
			this.menuSelectionRemoveImages = new System.Windows.Forms.MenuItem();
			this.menuSelectionClearList = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuSelectionProcess = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuHelpIndex = new System.Windows.Forms.MenuItem();
			this.menuHelpAbout = new System.Windows.Forms.MenuItem();
			this.panel01.SuspendLayout();
			this.panel00.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel02.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel01
			// 
			this.panel01.Controls.Add(this.toolBar1);
			this.panel01.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel01.Location = new System.Drawing.Point(0, 0);
			this.panel01.Name = "panel01";
			this.panel01.Size = new System.Drawing.Size(688, 55);
			this.panel01.TabIndex = 0;
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.btnAddFolderRecursive,
																						this.btnAddFolder,
																						this.btnAddFile,
																						this.btnRemoveFile,
																						this.btnClearSelectedList,
																						this.btnSeparator1,
																						this.btnProcess,
																						this.btnSeparator2,
																						this.btnAbout,
																						this.btnExit});
			this.toolBar1.ButtonSize = new System.Drawing.Size(84, 44);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.toolbarImageList;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(688, 50);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// btnAddFolderRecursive
			// 
			this.btnAddFolderRecursive.ImageIndex = 7;
			this.btnAddFolderRecursive.Text = "Add Folder(s)...";
			// 
			// btnAddFolder
			// 
			this.btnAddFolder.ImageIndex = 8;
			this.btnAddFolder.Text = "Add Folder...";
			// 
			// btnAddFile
			// 
			this.btnAddFile.ImageIndex = 9;
			this.btnAddFile.Text = "Add Images...";
			// 
			// btnRemoveFile
			// 
			this.btnRemoveFile.ImageIndex = 3;
			this.btnRemoveFile.Text = "Remove Images";
			// 
			// btnClearSelectedList
			// 
			this.btnClearSelectedList.ImageIndex = 10;
			this.btnClearSelectedList.Text = "Clear List";
			// 
			// btnSeparator1
			// 
			this.btnSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnProcess
			// 
			this.btnProcess.ImageIndex = 6;
			this.btnProcess.Text = "Process...";
			// 
			// btnSeparator2
			// 
			this.btnSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnAbout
			// 
			this.btnAbout.ImageIndex = 0;
			this.btnAbout.Text = "About...";
			// 
			// btnExit
			// 
			this.btnExit.ImageIndex = 4;
			this.btnExit.Text = "Exit";
			// 
			// toolbarImageList
			// 
			this.toolbarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.toolbarImageList.ImageSize = new System.Drawing.Size(24, 24);
			this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
			this.toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel00
			// 
			this.panel00.Controls.Add(this.panel1);
			this.panel00.Controls.Add(this.splitter1);
			this.panel00.Controls.Add(this.panel2);
			this.panel00.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel00.Location = new System.Drawing.Point(0, 0);
			this.panel00.Name = "panel00";
			this.panel00.Size = new System.Drawing.Size(688, 480);
			this.panel00.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.splitter2);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(3, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(216, 480);
			this.panel1.TabIndex = 0;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.picturePreview);
			this.panel4.Controls.Add(this.lblSize);
			this.panel4.Controls.Add(this.lblDim);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 283);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(216, 197);
			this.panel4.TabIndex = 2;
			// 
			// picturePreview
			// 
			this.picturePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.picturePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picturePreview.Location = new System.Drawing.Point(2, 0);
			this.picturePreview.Name = "picturePreview";
			this.picturePreview.Size = new System.Drawing.Size(212, 160);
			this.picturePreview.TabIndex = 0;
			this.picturePreview.TabStop = false;
			this.picturePreview.Resize += new System.EventHandler(this.picturePreview_Resize);
			// 
			// lblSize
			// 
			this.lblSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblSize.Location = new System.Drawing.Point(120, 171);
			this.lblSize.Name = "lblSize";
			this.lblSize.Size = new System.Drawing.Size(88, 16);
			this.lblSize.TabIndex = 22;
			this.lblSize.Text = "File size";
			// 
			// lblDim
			// 
			this.lblDim.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblDim.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDim.Location = new System.Drawing.Point(8, 171);
			this.lblDim.Name = "lblDim";
			this.lblDim.Size = new System.Drawing.Size(104, 16);
			this.lblDim.TabIndex = 22;
			this.lblDim.Text = "Image size";
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 280);
			this.splitter2.MinExtra = 40;
			this.splitter2.MinSize = 60;
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(216, 3);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.treeFolders);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(216, 280);
			this.panel3.TabIndex = 0;
			// 
			// treeFolders
			// 
			this.treeFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeFolders.Cursor = System.Windows.Forms.Cursors.Default;
			this.treeFolders.ImageIndex = -1;
			this.treeFolders.Location = new System.Drawing.Point(2, 57);
			this.treeFolders.Name = "treeFolders";
			this.treeFolders.SelectedImageIndex = -1;
			this.treeFolders.ShowRootLines = false;
			this.treeFolders.Size = new System.Drawing.Size(212, 220);
			this.treeFolders.TabIndex = 0;
			this.treeFolders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeFolders_MouseDown);
			this.treeFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeFolders_AfterSelect);
			this.treeFolders.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.treeFolders_QueryContinueDrag);
			this.treeFolders.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeFolders_MouseUp);
			this.treeFolders.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeFolders_MouseMove);
			this.treeFolders.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.treeFolders_GiveFeedback);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(0, 0);
			this.splitter1.MinExtra = 200;
			this.splitter1.MinSize = 100;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 480);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel6);
			this.panel2.Controls.Add(this.splitter3);
			this.panel2.Controls.Add(this.panel5);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(688, 480);
			this.panel2.TabIndex = 2;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.lblFolders);
			this.panel6.Controls.Add(this.lblFiles);
			this.panel6.Controls.Add(this.listSelected);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(0, 219);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(688, 261);
			this.panel6.TabIndex = 2;
			// 
			// lblFolders
			// 
			this.lblFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblFolders.Location = new System.Drawing.Point(224, 235);
			this.lblFolders.Name = "lblFolders";
			this.lblFolders.Size = new System.Drawing.Size(100, 16);
			this.lblFolders.TabIndex = 22;
			this.lblFolders.Text = "Folders:";
			// 
			// lblFiles
			// 
			this.lblFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblFiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblFiles.Location = new System.Drawing.Point(336, 235);
			this.lblFiles.Name = "lblFiles";
			this.lblFiles.Size = new System.Drawing.Size(100, 16);
			this.lblFiles.TabIndex = 22;
			this.lblFiles.Text = "Files:";
			// 
			// listSelected
			// 
			this.listSelected.AllowDrop = true;
			this.listSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listSelected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeader1,
																							this.columnHeader2,
																							this.columnHeader3});
			this.listSelected.Location = new System.Drawing.Point(221, 1);
			this.listSelected.Name = "listSelected";
			this.listSelected.Size = new System.Drawing.Size(465, 223);
			this.listSelected.SmallImageList = this.selectedImageList;
			this.listSelected.TabIndex = 0;
			this.listSelected.View = System.Windows.Forms.View.Details;
			this.listSelected.DragOver += new System.Windows.Forms.DragEventHandler(this.listSelected_DragOver);
			this.listSelected.DragDrop += new System.Windows.Forms.DragEventHandler(this.listSelected_DragDrop);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Path";
			this.columnHeader1.Width = 180;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "File Size [KB]";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader2.Width = 80;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Image Size / Files Count";
			this.columnHeader3.Width = 80;
			// 
			// selectedImageList
			// 
			this.selectedImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.selectedImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("selectedImageList.ImageStream")));
			this.selectedImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter3
			// 
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter3.Location = new System.Drawing.Point(0, 216);
			this.splitter3.MinExtra = 185;
			this.splitter3.MinSize = 55;
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(688, 3);
			this.splitter3.TabIndex = 1;
			this.splitter3.TabStop = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.listImages);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(688, 216);
			this.panel5.TabIndex = 0;
			// 
			// listImages
			// 
			this.listImages.AllowDrop = true;
			this.listImages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listImages.HideSelection = false;
			this.listImages.LargeImageList = this.browserImageList;
			this.listImages.Location = new System.Drawing.Point(221, 57);
			this.listImages.Name = "listImages";
			this.listImages.Size = new System.Drawing.Size(465, 156);
			this.listImages.SmallImageList = this.browserImageList;
			this.listImages.TabIndex = 0;
			this.listImages.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listImages_MouseDown);
			this.listImages.DoubleClick += new System.EventHandler(this.listImages_DoubleClick);
			this.listImages.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listImages_MouseUp);
			this.listImages.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.listImages_QueryContinueDrag);
			this.listImages.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listImages_MouseMove);
			this.listImages.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.listImages_GiveFeedback);
			this.listImages.SelectedIndexChanged += new System.EventHandler(this.listImages_SelectedIndexChanged);
			// 
			// browserImageList
			// 
			this.browserImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.browserImageList.ImageSize = new System.Drawing.Size(72, 48);
			this.browserImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel02
			// 
			this.panel02.Controls.Add(this.lblStatus);
			this.panel02.Controls.Add(this.progressBar1);
			this.panel02.Controls.Add(this.statusBar1);
			this.panel02.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel02.Location = new System.Drawing.Point(0, 480);
			this.panel02.Name = "panel02";
			this.panel02.Size = new System.Drawing.Size(688, 20);
			this.panel02.TabIndex = 0;
			// 
			// lblStatus
			// 
			this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStatus.Location = new System.Drawing.Point(8, 4);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(200, 12);
			this.lblStatus.TabIndex = 2;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(224, 4);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(448, 12);
			this.progressBar1.TabIndex = 1;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 4);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(688, 16);
			this.statusBar1.TabIndex = 0;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuSelection,
																					  this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileExit});
			this.menuFile.Text = "File";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 0;
			this.menuFileExit.Text = "Exit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuSelection
			// 
			this.menuSelection.Index = 1;
			this.menuSelection.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuSelectionAddFolders,
																						  this.menuSelectionAddFolder,
																						  this.menuSelectionAddImages,
																						  this.menuSelectionRemoveImages,
																						  this.menuSelectionClearList,
																						  this.menuItem13,
																						  this.menuSelectionProcess});
			this.menuSelection.Text = "Selection";
			// 
			// menuSelectionAddFolders
			// 
			this.menuSelectionAddFolders.Index = 0;
			this.menuSelectionAddFolders.Text = "Add Folders...";
			this.menuSelectionAddFolders.Click += new System.EventHandler(this.menuSelectionAddFolders_Click);
			// 
			// menuSelectionAddFolder
			// 
			this.menuSelectionAddFolder.Index = 1;
			this.menuSelectionAddFolder.Text = "Add Folder...";
			this.menuSelectionAddFolder.Click += new System.EventHandler(this.menuSelectionAddFolder_Click);
			// 
			// menuSelectionAddImages
			// 
			this.menuSelectionAddImages.Index = 2;
			this.menuSelectionAddImages.Text = "Add Images...";
			this.menuSelectionAddImages.Click += new System.EventHandler(this.menuSelectionAddImages_Click);
			// 
			// menuSelectionRemoveImages
			// 
			this.menuSelectionRemoveImages.Index = 3;
			this.menuSelectionRemoveImages.Text = "Remove Images";
			this.menuSelectionRemoveImages.Click += new System.EventHandler(this.menuSelectionRemoveImages_Click);
			// 
			// menuSelectionClearList
			// 
			this.menuSelectionClearList.Index = 4;
			this.menuSelectionClearList.Text = "Clear List";
			this.menuSelectionClearList.Click += new System.EventHandler(this.menuSelectionClearList_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 5;
			this.menuItem13.Text = "-";
			// 
			// menuSelectionProcess
			// 
			this.menuSelectionProcess.Index = 6;
			this.menuSelectionProcess.Text = "Process...";
			this.menuSelectionProcess.Click += new System.EventHandler(this.menuSelectionProcess_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 2;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuHelpIndex,
																					 this.menuHelpAbout});
			this.menuHelp.Text = "Help";
			// 
			// menuHelpIndex
			// 
			this.menuHelpIndex.Index = 0;
			this.menuHelpIndex.Text = "Index";
			this.menuHelpIndex.Click += new System.EventHandler(this.menuHelpIndex_Click);
			// 
			// menuHelpAbout
			// 
			this.menuHelpAbout.Index = 1;
			this.menuHelpAbout.Text = "About..";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 500);
			this.Controls.Add(this.panel01);
			this.Controls.Add(this.panel00);
			this.Controls.Add(this.panel02);
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "zenvatec - Image Browser";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.panel01.ResumeLayout(false);
			this.panel00.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel02.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Entry point: records the start time, shows the splash screen, then runs the main form on
		/// this single-threaded apartment thread, which WinForms drag and drop and the common
		/// dialogs need.
		/// </summary>
		[STAThread]
		static void Main()
		{
			startTime = System.DateTime.Now;
			bStopSplash = false;

			SplashScreen.ShowSplashScreen();

			Application.Run(new frmMain());
		}

		#region events

		/// <summary>
		/// Fills the folder tree, then blocks the UI thread in 100 ms sleeps until ten seconds
		/// after Main started or until bStopSplash turns true, and then closes the splash. For
		/// example, if loading took 3,000 ms, tLeft is 7,000 and the loop sleeps at most 70 times;
		/// if loading took over 10,000 ms, there is no wait at all.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			treeFolders.InitFolderTreeView();

			// close splash and go to the main form
			TimeSpan dt = System.DateTime.Now - startTime;
			double tLeft = 10000 - dt.TotalMilliseconds;
			if(tLeft > 0)
			{
				double t;
				double dStep = 100;
				for(t = 0; !bStopSplash && t < tLeft; t += dStep)
					Thread.Sleep((int) dStep);
			}
			SplashScreen.CloseForm();
			this.BringToFront();
		}

		/// <summary>
		/// Rebuilds the thumbnail list for the folder just selected: it clears the items and the
		/// thumbnails together, then adds one item per known image file, with its FileInfo as the
		/// tag, showing progress per file. An empty path leaves the list empty.
		/// </summary>
		private void treeFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			bLoading = true;
			CheckRegistration();

			//get selected node path
			string path = treeFolders.GetSelectedNodePath();
			Cursor.Current = Cursors.WaitCursor;
			listImages.Clear();
			browserImageList.Images.Clear();
			if(path != "")
			{
				//index files in these folders
				string[] files = GetKnownFiles(path);
				int nFiles = files.Length;
				progressBar1.Minimum = 0;
				progressBar1.Maximum = nFiles;
				progressBar1.Value = 0;
				for(int f=0; f<nFiles; f++)
				{
					string sLabel = "Loading file " + (f+1).ToString() + " of " + nFiles.ToString();
					lblStatus.Text = sLabel;
					// DoEvents keeps the window painting and handling input during a long load,
					// and lets Exit or another event clear bLoading, which stops the loop before
					// the next file.
					Application.DoEvents();
					if(!bLoading)
						break;

					FileInfo fi = new FileInfo(files[f]);
					string sFile = fi.Name;
					string sPath = fi.FullName;
					ListViewItem lvi = new ListViewItem(sFile);
 					lvi.Tag = fi;
					listImages.Items.Add(lvi);

					// AddImageToImageList returns -1 for a file it cannot read or scale, which
					// leaves the item without a thumbnail; progress still advances by one per
					// file.
					lvi.ImageIndex = AddImageToImageList(browserImageList, sPath);
					progressBar1.Value = f+1;
				}
			}
			Cursor.Current = Cursors.Default;
			lblStatus.Text = "Ready";
			progressBar1.Value = 0;
			bLoading = false;
		}

		/// <summary>
		/// Starts LoadListImagesThreadFn on a new STA thread.
		/// </summary>
		private void LoadListImages()
		{
			ThreadStart myThreadDelegate = new ThreadStart(LoadListImagesThreadFn);
			Thread thread = new Thread(myThreadDelegate);
			thread.SetApartmentState(ApartmentState.STA);
			// loadListImagesDone starts signaled. Resetting it before Start makes waiters block
			// until the thread function sets it.
			loadListImagesDone.Reset();
			thread.Start();
		}

		/// <summary>
		/// Only signals loadListImagesDone, which releases anything waiting on it.
		/// </summary>
		private void LoadListImagesThreadFn()
		{
			loadListImagesDone.Set();
		}

		/// <summary>
		/// Loads the file, scales it to the image list's ImageSize with ResizeImage (centred), and
		/// adds the result. Returns its index, or -1 when loading, scaling or adding throws or when
		/// scaling returns null.
		/// </summary>
		static private int AddImageToImageList(ImageList il, string fileName)
		{
			int iRet = -1;
			Image image = null;
			Image imageResized = null;
			try
			{
				image = Image.FromFile(fileName);
				imageResized = ResizeImage(image, il.ImageSize, true);
				if (imageResized != null)
				{
					iRet = il.Images.Add(imageResized, Color.FromName(""));
				}
			} 
			catch (Exception)
			{
			} 
			finally
			{
				// The image list keeps the thumbnail it was given and draws it later, so the
				// thumbnail is disposed only when it was not added. The original is always disposed.
				if (imageResized != null && iRet == -1)
				{
					imageResized.Dispose();
				}
				if (image != null)
				{
					image.Dispose();
				}
			}

			return iRet;
		}

		/// <summary>
		/// Each change of thumbnail selection re-checks registration and then refreshes the
		/// preview.
		/// </summary>
		private void listImages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CheckRegistration();
			DisplayPreview();
		}

		/// <summary>
		/// The preview is rendered at the box's exact size rather than stretched, so it is rebuilt
		/// whenever the box is resized.
		/// </summary>
		private void picturePreview_Resize(object sender, System.EventArgs e)
		{
			DisplayPreview();
		}

		/// <summary>
		/// Shows the first selected thumbnail's file scaled to fit the preview box, and writes its
		/// pixel dimensions and byte length into the labels. The previous preview is disposed only
		/// after the new one is assigned, so the box never holds a disposed image. If the file
		/// cannot be loaded, the preview and labels stay as they were; with no selection nothing
		/// changes.
		/// </summary>
		private void DisplayPreview()
		{
			if(listImages.SelectedItems != null && listImages.SelectedItems.Count > 0)
			{
				Image image = null;
				string sFile = "";
				try
				{
					FileInfo fi = (FileInfo)listImages.SelectedItems[0].Tag;
					sFile = fi.FullName;
					// The loaded original is disposed in finally, which also releases the lock
					// that Image.FromFile holds on the file.
					image = Image.FromFile(sFile);
					Size size = picturePreview.Size;
					lblDim.Text = image.Width.ToString() + " x " + image.Height.ToString();
					lblSize.Text = fi.Length.ToString() + " bytes";
					Image oldPreview = picturePreview.Image;
					picturePreview.Image = ResizeImage(image, size, true);
					if (oldPreview != null)
					{
						oldPreview.Dispose();
					}
				} 
				catch (Exception)
				{
				} 
				finally
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Checks registration, then shows the file in a modal ImageViewerForm; the call returns
		/// only after that form closes.
		/// </summary>
		private void ViewImage(string filePath)
		{
			CheckRegistration();

			ImageViewerForm myForm = new ImageViewerForm();
			myForm.file = filePath;
			myForm.ShowDialog();
		}

		#region scale image
		/// <summary>
		/// Scales srcImage to fit inside newSize, keeping its aspect ratio by using the smaller of
		/// the two axis ratios, and never enlarges it. With bCenter, the result is a newSize bitmap
		/// with the image centred and the margin left transparent; otherwise it is only as big as
		/// the scaled image. Example: a 400 x 300 source into 72 x 48 gives scaleX 0.18 and scaleY
		/// 0.16, so it is drawn 64 x 48 at (4, 0); a 40 x 30 source keeps its size and sits at (16,
		/// 9). Returns null if creating the bitmap throws, or an undrawn bitmap if drawing throws.
		/// </summary>
		public static Image ResizeImage(Image srcImage, Size newSize, bool bCenter)
		{
			Image dstImage = null;
			Graphics gr = null;
			Size sizeSrc = srcImage.Size;
			Size sizeDst = sizeSrc;
			Point pDest = new Point(0, 0);
			Point pO = new Point(0, 0);

			float scaleX = (float) newSize.Width / (float) sizeSrc.Width;
			float scaleY = (float) newSize.Height / (float) sizeSrc.Height;

			float scale = (scaleY < scaleX) ? scaleY : scaleX;

			//don't make it bigger
			if(scale < 1)
			{
				// The casts truncate, so a scale of 0.333 applied to 100 pixels gives 33.
				sizeDst.Width = (int)(sizeSrc.Width * scale);
				sizeDst.Height = (int)(sizeSrc.Height * scale);
			}

			if(bCenter)
			{
				// Math.Round on a half uses banker's rounding, so an odd margin of 5 pixels gives
				// an offset of 2.
				pDest.X = (int)Math.Round((double) (newSize.Width - sizeDst.Width) / 2);
				pDest.Y = (int)Math.Round((double) (newSize.Height - sizeDst.Height) / 2);
			}
			try
			{
				// Always 32-bit ARGB: Graphics cannot draw on an indexed format, such as a GIF's, and
				// Mono leaves a 24-bit bitmap made here blank on the screen.
				if(bCenter)
					dstImage = new Bitmap(newSize.Width, newSize.Height);
				else
					dstImage = new Bitmap(sizeDst.Width, sizeDst.Height);
				gr = Graphics.FromImage(dstImage);
				gr.SmoothingMode = SmoothingMode.HighQuality;
				gr.InterpolationMode = InterpolationMode.HighQualityBicubic;

				Rectangle rcDest = new Rectangle(pDest, sizeDst);
				Rectangle rcSrc = new Rectangle(pO, sizeSrc);
				// Giving both rectangles in pixels makes DrawImage scale the whole source into
				// rcDest, whatever resolution the source file declares.
				gr.DrawImage(srcImage, rcDest, rcSrc, GraphicsUnit.Pixel);
			} 
			catch (Exception)
			{
			} 
			finally
			{
				if (gr != null)
				{
					gr.Dispose();
				}
			}
			return dstImage;
		}


		#endregion

		/////////////DRAG AND DROP
		#region drag and drop

		private void listImages_MouseDown(object sender, MouseEventArgs e)
		{
			// GetItemAt returns null over empty space, which disarms the drag below.
			lviUnderMouseToDrag = listImages.GetItemAt(e.X, e.Y);
			if(lviUnderMouseToDrag != null)
			{
				// Remember the point where the mouse down occurred. 
				// The DragSize indicates the size that the mouse can move 
				// before a drag event should be started.                
				Size dragSize = SystemInformation.DragSize;

				// Create a rectangle using the DragSize, with the mouse position being
				// at the center of the rectangle.
				dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width/2), e.Y - (dragSize.Height/2)), dragSize);
			}
			else
				// Reset the rectangle if the mouse is not over an item in the ListView.
				dragBoxFromMouseDown = Rectangle.Empty;
		}

		/// <summary>
		/// Releasing the button disarms any drag, so a later move with the button held needs a new
		/// press on an item.
		/// </summary>
		private void listImages_MouseUp(object sender, MouseEventArgs e)
		{
			dragBoxFromMouseDown = Rectangle.Empty;
		}

		/// <summary>
		/// Once the cursor leaves the drag box with the left button held, this offers every
		/// selected thumbnail as copy text, one line per file. DoDragDrop does not return until the
		/// drag ends.
		/// </summary>
		private void listImages_MouseMove(object sender, MouseEventArgs e)
		{
			// If the left mouse button is not pressed, return.
			if((e.Button & MouseButtons.Left) != MouseButtons.Left)
				return;

			// If the mouse moves outside the rectangle, start the drag.
			if(dragBoxFromMouseDown != Rectangle.Empty &&
				!dragBoxFromMouseDown.Contains(e.X, e.Y))
			{
				// Retrieve the working area for the current screen and store it as an offset.
				screenOffset = SystemInformation.WorkingArea.Location;

				// Proceed with the drag and drop.  
				string dataString = "";
				// With two files selected, the text is two lines, each made of code 2, a tab, the
				// full path and a newline.
				int n = listImages.SelectedItems.Count;
				FileInfo fi;
				for(int i=0; i<n; i++)
				{
					fi = (FileInfo)listImages.SelectedItems[i].Tag;
					dataString += "2\t" + fi.FullName + "\n";

				}
				listImages.DoDragDrop(dataString, DragDropEffects.Copy);
			}
		}

		private void listImages_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// Use the default cursor.
			e.UseDefaultCursors = true;
		}


		/// <summary>
		/// Cancels the drag whenever the cursor, shifted by screenOffset, falls outside the form's
		/// desktop bounds; the empty branch lets the drag go on. The test includes all four edges.
		/// </summary>
		private void listImages_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			ListView lv = sender as ListView;
			if (lv != null)
			{
				Form form = lv.FindForm();
				if ((Control.MousePosition.X - screenOffset.X >= form.DesktopBounds.Left) &&
					(Control.MousePosition.X - screenOffset.X <= form.DesktopBounds.Right) && 
					(Control.MousePosition.Y - screenOffset.Y >= form.DesktopBounds.Top) &&
					(Control.MousePosition.Y - screenOffset.Y <= form.DesktopBounds.Bottom))
				{
				}              
				else 
				{
					// Cancel the drag if the mouse moves off the form.
					e.Action = DragAction.Cancel;
				}
			}
		}

		//******************
		private void treeFolders_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Arms a drag for a folder node exactly as listImages_MouseDown does for a thumbnail,
			// sharing the same dragBoxFromMouseDown.
			tniUnderMouseToDrag = treeFolders.GetNodeAt(e.X, e.Y);
			if(tniUnderMouseToDrag != null)
			{
				// Remember the point where the mouse down occurred. 
				// The DragSize indicates the size that the mouse can move 
				// before a drag event should be started.                
				Size dragSize = SystemInformation.DragSize;

				// Create a rectangle using the DragSize, with the mouse position being
				// at the center of the rectangle.
				dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width/2), e.Y - (dragSize.Height/2)), dragSize);
			}
			else
				// Reset the rectangle if the mouse is not over a node in the TreeView.
				dragBoxFromMouseDown = Rectangle.Empty;
		}


		private void treeFolders_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			dragBoxFromMouseDown = Rectangle.Empty;		
		}

		/// <summary>
		/// Sends the pressed node's folder as a single line of code 1, a tab and its path, with no
		/// trailing newline; the drop side adds it as a recursive folder. The cast throws if the
		/// node's tag is not a Shell32 FolderItem.
		/// </summary>
		private void treeFolders_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// If the left mouse button is not pressed, return.
			if((e.Button & MouseButtons.Left) != MouseButtons.Left)
				return;

			// If the mouse moves outside the rectangle, start the drag.
			if(dragBoxFromMouseDown != Rectangle.Empty && 
				!dragBoxFromMouseDown.Contains(e.X, e.Y))
			{
				// Retrieve the working area for the current screen and store it as an offset.
				screenOffset = SystemInformation.WorkingArea.Location;

				// Proceed with the drag and drop, passing in the folder path.                    
				TreeNode node = tniUnderMouseToDrag;
				Shell32.FolderItem fi = (Shell32.FolderItem)node.Tag;
				string dataString = "1\t" + fi.Path;
				listImages.DoDragDrop(dataString, DragDropEffects.Copy);
			}
		}

		private void treeFolders_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			// Use the default cursor.
			e.UseDefaultCursors = true;		
		}

		/// <summary>
		/// Same off-form cancel rule as listImages_QueryContinueDrag.
		/// </summary>
		private void treeFolders_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
		{
			System.Windows.Forms.TreeView tv = sender as System.Windows.Forms.TreeView;
			if (tv != null)
			{
				Form form = tv.FindForm();
				if ((Control.MousePosition.X - screenOffset.X >= form.DesktopBounds.Left) &&
					(Control.MousePosition.X - screenOffset.X <= form.DesktopBounds.Right) && 
					(Control.MousePosition.Y - screenOffset.Y >= form.DesktopBounds.Top) &&
					(Control.MousePosition.Y - screenOffset.Y <= form.DesktopBounds.Bottom))
				{
				}              
				else 
				{
					// Cancel the drag if the mouse moves off the form.
					e.Action = DragAction.Cancel;
				}
			}		
		}

		/// <summary>
		/// Accepts only string data offered with Copy allowed, showing the copy cursor; any other
		/// drag shows no-drop. For string data, the item under the cursor is recorded whether or
		/// not Copy is allowed.
		/// </summary>
		private void listSelected_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(string)) == false)
			{
				e.Effect = DragDropEffects.None;
				return;
			}    
			else if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
			{
				e.Effect = DragDropEffects.Copy;                
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}

			// Retrieve the client coordinates of the drop location.
			Point targetPoint = listSelected.PointToClient(new Point(e.X, e.Y));

			// Retrieve the item under the drop location.
			lviUnderMouseToDrop = listSelected.GetItemAt(targetPoint.X, targetPoint.Y);
		}

		/// <summary>
		/// Splits the dropped text into lines and adds each folder or file through the same methods
		/// the dialogs use, so paths already in the list are skipped.
		/// </summary>
		private void listSelected_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(string)) && 
				e.Effect == DragDropEffects.Copy)
			{
				string s = e.Data.GetData(typeof(string)).ToString();
				// RemoveEmptyEntries drops the empty piece that follows the trailing newline of a
				// thumbnail drag.
				string[] lines = s.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string item in lines) 
				{
					// Create the item and subitems.
					string[] line = item.Split(new char[]{'\t'});
					// The drag text holds one entry per line as a type code, a tab and a path.
					// Code 1 is a folder from the tree, added recursively. Code 2 is a file from
					// the thumbnail list. Any other code is ignored, and so is a line without a
					// tab, such as text dragged from another program.
					if(line.Length < 2 || (line[0] != "1" && line[0] != "2"))
						continue;
					int nType = Convert.ToInt32(line[0]);
					string sPath = line[1];

					if(nType == 1)
					{
						AddFolderToSelectedList(sPath, true);
					}
					else if(nType == 2)
					{
						AddFileToSelectedList(sPath);
					}
				}

			}
		}

		#endregion // drag and drop

		/// <summary>
		/// Builds the dialog filter from knownExtensions joined with "; ", using the result as both
		/// label and pattern, so the first filter matches *.jpg; *.bmp; *.gif; *.png; *.tif and the
		/// second matches all files. Each chosen file goes through AddFileToSelectedList.
		/// </summary>
		private void btnAddFiles_Click(object sender, System.EventArgs e)
		{
			CheckRegistration();

			string kFilter = "";
			foreach (string ext in knownExtensions)
			{
				if(kFilter != "")
					kFilter += "; ";
				kFilter += ext;
			}
			string filter = "Image files (" + kFilter + ")|" + kFilter + "|All files (*.*)|*.*";

			OpenFileDialog myDialog = new OpenFileDialog();
			myDialog.Filter = filter;
			myDialog.FilterIndex = 1;
			myDialog.Multiselect = true;
			DialogResult dr = myDialog.ShowDialog();
			if(dr == DialogResult.OK)
			{
				string[] fileNames = myDialog.FileNames;
				foreach(string fileName in fileNames)
				{
					AddFileToSelectedList(fileName);
				}
			}
		}

		/// <summary>
		/// Adds one file row unless its path is already listed, ignoring case; the row gets a small
		/// shell icon shared per extension, its size in whole kilobytes and its pixel dimensions.
		/// The tag is a FileOrFolderInfo of kind File counting one file and no folders. A file that
		/// Image.FromFile cannot read is still added, showing 0 x 0.
		/// </summary>
		private void AddFileToSelectedList(string fileName)
		{
			if(ExistsInList(listSelected, fileName))
				return;

			int imageIndex = -1;
			FileInfo fi = new FileInfo(fileName);
			long sizeFiles = fi.Length;
			string ext = fi.Extension;
			// Indexing a Hashtable with a missing key returns null instead of throwing, which
			// marks an extension not seen yet.
			object index = iconsDictionary[ext];
			if(index == null)
			{
				Icon icon = ImageProcessingWizard.IconHelper.GetIcon(fileName, ImageProcessingWizard.IconHelper.IconSize.Small);
				selectedImageList.Images.Add(icon);
				imageIndex = selectedImageList.Images.Count-1;
				iconsDictionary.Add(ext, imageIndex);
			}
			else
			{
				imageIndex = Convert.ToInt32(index);
			}
			ListViewItem lvi = listSelected.Items.Add(fileName);
			lvi.ImageIndex = imageIndex;
			Size s = new Size(0, 0);
			Image image;
			try
			{
				image = Image.FromFile(fileName);
				s = image.Size;
				image.Dispose();
			}
			catch(Exception)
			{
			}
			lvi.Tag = new ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo(ImageProcessingWizard.ZenvatecForm.FileOrFolder.File, 1, 0, sizeFiles, s);
			// Integer division truncates: a 1,500-byte file shows as 1 and a 900-byte file as 0,
			// and the format adds group separators, as in 2,048.
			long length = sizeFiles/1024;
			lvi.SubItems.Add(length.ToString("#,##0"));
			lvi.SubItems.Add(s.Width.ToString() + " x " + s.Height.ToString());
			UpdateSelectedFilesStatus();
		}

		/// <summary>
		/// Adds a chosen folder counting only its own image files; a cancelled dialog adds nothing.
		/// </summary>
		private void btnAddFolder_Click(object sender, System.EventArgs e)
		{
			CheckRegistration();
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.ShowNewFolderButton = true;
			fbd.Description = "Select a folder:";
			DialogResult dr = fbd.ShowDialog();
			if(dr == DialogResult.OK)
			{
				AddFolderToSelectedList(fbd.SelectedPath, false);
			}
		}


		/// <summary>
		/// Like btnAddFolder_Click, but the folder is counted together with all its subfolders.
		/// </summary>
		private void btnAddFolderRecursive_Click(object sender, System.EventArgs e)
		{
			CheckRegistration();
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.ShowNewFolderButton = true;
			fbd.Description = "Select a folder:";
			DialogResult dr = fbd.ShowDialog();
			if(dr == DialogResult.OK)
			{
				AddFolderToSelectedList(fbd.SelectedPath, true);
			}
 		}

		/// <summary>
		/// Adds a folder row unless its path is already listed, ignoring case. Image index 1 marks
		/// a recursive entry and 0 a single folder; the counts come from CountFiles at the moment
		/// the row is added.
		/// </summary>
		private void AddFolderToSelectedList(string folderPath, bool bRecursive)
		{
			if(ExistsInList(listSelected, folderPath))
				return;

			ListViewItem lvi = listSelected.Items.Add(folderPath);
			
			lvi.ImageIndex = bRecursive ? 1 : 0;
			
			ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo fi = CountFiles(folderPath, bRecursive);
			lvi.Tag = fi;
			long length = fi.fileSize/1024;
			lvi.SubItems.Add(length.ToString("#,##0"));
			lvi.SubItems.Add(fi.nFiles.ToString() + " files");

			UpdateSelectedFilesStatus();
		}

		/// <summary>
		/// Linear scan comparing each item's text with the given text after upper-casing both, so
		/// C:\A and c:\a match; it returns at the first match.
		/// </summary>
		bool ExistsInList(ListView list, string text)
		{
			bool bRet = false;

			int n = list.Items.Count;
			for(int i=0; i<n; i++)
			{
				if(list.Items[i].Text.ToUpper() == text.ToUpper())
				{
					bRet = true;
					break;
				}
			}
			return bRet;
		}

		/// <summary>
		/// Sums FileInfo.Length over the given paths into a long, so totals above 2 GB do not
		/// overflow.
		/// </summary>
		private long CountFileSizeSum(string[] files)
		{
			long nSum = 0;
			for(int i=0; i<files.Length; i++)
			{
				FileInfo fi = new FileInfo(files[i]);
				nSum += fi.Length;
			}
			return nSum;
		}

		/// <summary>
		/// Returns the count and byte size of known image files directly in path. With bRecursive,
		/// it adds each subfolder's totals by recursion, and nFolders counts this folder plus every
		/// subfolder visited, even those without images. Example: a folder with 3 images and one
		/// subfolder holding 2 gives nFiles 5 and nFolders 2. An empty path returns zero counts
		/// with the kind still set.
		/// </summary>
		private ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo CountFiles(string path, bool bRecursive)
		{
			ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo fi = new ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo(
				bRecursive ? ImageProcessingWizard.ZenvatecForm.FileOrFolder.Recursive : ImageProcessingWizard.ZenvatecForm.FileOrFolder.Folder, 
				0, 0, 0, new Size(0, 0));
			if(path != "")
			{
				//index files in these folders
				string[] files = GetKnownFiles(path);
				long nFiles = files.Length;

				fi.nFiles = nFiles;
				fi.nFolders = 1;
				fi.fileSize = CountFileSizeSum(files);
				if(bRecursive)
				{
					string[] subfolders = Directory.GetDirectories(path);
					for(int i=0; i < subfolders.GetLength(0); i++)
					{
						ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo fisub = CountFiles(subfolders[i], bRecursive);
						fi.nFiles += fisub.nFiles;
						fi.nFolders += fisub.nFolders;
						fi.fileSize += fisub.fileSize;
					}
				}
			}
			return fi;
		}

		/// <summary>
		/// Removes the selected rows, then recomputes the totals from what remains.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in listSelected.SelectedItems) 
			{
				listSelected.Items.Remove(lvi);
			}

			//recount files
			UpdateSelectedFilesStatus();
		}

		/// <summary>
		/// Recomputes the totals from the tags of all rows rather than adjusting running counts, so
		/// they are right after any add, remove or clear; every row's tag must be a
		/// FileOrFolderInfo. nTotalFiles keeps the file total narrowed to int.
		/// </summary>
		private void UpdateSelectedFilesStatus()
		{
			long nFiles = 0;
			long nFolders = 0;
			foreach(ListViewItem lvi in listSelected.Items)
			{
				ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo fi = (ImageProcessingWizard.ZenvatecForm.FileOrFolderInfo)lvi.Tag;
				nFiles += fi.nFiles;
				nFolders += fi.nFolders;
			}
			nTotalFiles = (int) nFiles;

			lblFiles.Text = "Files: " + nFiles.ToString();
			lblFolders.Text = "Folders: " + nFolders.ToString();
		}

		/// <summary>
		/// Hands the wizard the selection list control itself and the file total, then waits until
		/// the modal wizard closes.
		/// </summary>
		private void btnProcess_Click(object sender, System.EventArgs e)
		{
			CheckRegistration();
			ImageProcessingWizard.ZenvatecForm iw = new ImageProcessingWizard.ZenvatecForm();

			iw.listSelected = listSelected;
			iw.nTotalFiles = nTotalFiles;
			iw.ShowDialog();
		}

		#region contruct file list
		/// <summary>
		/// Search patterns passed one at a time to Directory.GetFiles; their order sets both the
		/// order of GetKnownFiles' result and the order shown in the dialog filter.
		/// </summary>
		static string[] knownExtensions = {"*.jpg", "*.bmp", "*.gif", "*.png", "*.tif"};
		static int extLen = knownExtensions.Length;

		/// <summary>
		/// Collects the files directly in path that match each pattern and concatenates the groups
		/// in pattern order. A first pass counts them so the output array is allocated once at the
		/// exact size. With 3 .jpg and 2 .png files, the result has 5 entries: the jpg paths at 0
		/// to 2 and the png paths at 3 and 4. On Windows, GetFiles lets a three-letter pattern such
		/// as *.tif also match .tiff.
		/// </summary>
		public static string[] GetKnownFiles(string path)
		{
			string[][] files = new string[extLen][];
			int nFiles = 0;
			for(int e=0; e < extLen; e++)
			{
				files[e] = Directory.GetFiles(path, knownExtensions[e]);
				nFiles += files[e].Length;
			}
			string[] outFiles = new string[nFiles];

			int nExtCounter = 0;
			for(int e = 0; e < extLen; e++)
			{
				files[e].CopyTo(outFiles, nExtCounter);
				nExtCounter += files[e].Length;
			}
			return outFiles;
		}

		/// <summary>
		/// Empties the selection list and resets the totals to zero.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			listSelected.Items.Clear();
			UpdateSelectedFilesStatus();
		}


		#endregion

		/// <summary>
		/// Opens the first selected thumbnail's file in the viewer.
		/// </summary>
		private void listImages_DoubleClick(object sender, System.EventArgs e)
		{
			if(listImages.SelectedItems != null && listImages.SelectedItems.Count > 0)
			{
				ListViewItem lvi = listImages.SelectedItems[0];
				FileInfo fi = (FileInfo)lvi.Tag;
				ViewImage(fi.FullName);
			}
		}

		private void btnAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm af = new AboutForm();
			af.ShowDialog();		
		}

		#endregion events

		#region Toolbar handling
		/// <summary>
		/// Dispatches on the clicked button's position in toolBar1.Buttons, so the case numbers
		/// follow the order set in InitializeComponent, where positions 5 and 7 are the separators.
		/// Reordering or inserting buttons means renumbering these cases.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			int index = toolBar1.Buttons.IndexOf(e.Button);
			switch(index)
			{
				case 0:
					btnAddFolderRecursive_Click(sender, e);
					break;
				case 1:
					btnAddFolder_Click(sender, e);
					break;
				case 2:
					btnAddFiles_Click(sender, e);
					break;
				case 3:
					btnRemove_Click(sender, e);
					break;
				case 4:
					btnClear_Click(sender, e);
					break;
				case 6:
					btnProcess_Click(sender, e);
					break;
				case 8:
					btnAbout_Click(sender, e);
					break;
				case 9:
					Exit();
					break;
				case 5:
				case 7:
					//nothing
					break;
			}		
		}
		#endregion //Toolbar handling

		#region menu handling

		/// <summary>
		/// Clears bLoading so a thumbnail load in progress stops at its next pass, then closes the
		/// form.
		/// </summary>
		private void Exit()
		{
			bLoading = false;
			this.Close();
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			Exit();		
		}

		private void menuSelectionAddFolders_Click(object sender, System.EventArgs e)
		{
			btnAddFolderRecursive_Click(sender, e);
		}

		private void menuSelectionAddFolder_Click(object sender, System.EventArgs e)
		{
			btnAddFolder_Click(sender, e);		
		}

		private void menuSelectionAddImages_Click(object sender, System.EventArgs e)
		{
			btnAddFiles_Click(sender, e);		
		}

		private void menuSelectionRemoveImages_Click(object sender, System.EventArgs e)
		{
			btnRemove_Click(sender, e);
		}

		private void menuSelectionClearList_Click(object sender, System.EventArgs e)
		{
			btnClear_Click(sender, e);		
		}

		private void menuSelectionProcess_Click(object sender, System.EventArgs e)
		{
			btnProcess_Click(sender, e);		
		}

		/// <summary>
		/// Opens the help index through a static helper on the wizard form.
		/// </summary>
		private void menuHelpIndex_Click(object sender, System.EventArgs e)
		{
			ImageProcessingWizard.ZenvatecForm.NavigateToHomeUrl();
		}

		private void menuHelpAbout_Click(object sender, System.EventArgs e)
		{
			btnAbout_Click(sender, e);		
		}


		#endregion

		#region registration
		/// <summary>
		/// Writes the email and key as values of a Registration subkey under the current user's
		/// SOFTWARE key, creating keys as needed. Exceptions are caught and discarded, and the keys
		/// are closed innermost first.
		/// </summary>
		public static void RegisterProduct(string email, string key)
		{
			RegistryKey regKeyLM = null;
			RegistryKey regKeySOFTWARE = null;
			RegistryKey regKeyApp = null;
			try
			{
				regKeyLM = Registry.CurrentUser.CreateSubKey("SOFTWARE");
				regKeySOFTWARE = regKeyLM.CreateSubKey("Sample Vendor's zenvatec");
				regKeyApp = regKeySOFTWARE.CreateSubKey("Registration");
				regKeyApp.SetValue("EmailAddress", email);
				regKeyApp.SetValue("ProductKey", key);
			}
			catch(Exception e)
			{
				e.ToString();
			}
			finally
			{
				if(regKeyApp != null) regKeyApp.Close();
				if(regKeySOFTWARE != null) regKeySOFTWARE.Close();
				if(regKeyLM != null) regKeyLM.Close();
			}
		}

		/// <summary>
		/// Reads the two values that RegisterProduct writes. Both outputs start empty; if a key or
		/// value is missing, the resulting null dereference is caught, so values read before it are
		/// kept and the rest stay empty.
		/// </summary>
		public static void ReadRegistration(out string email, out string key)
		{
			email = "";
			key = "";
			RegistryKey regKeyLM = null;
			RegistryKey regKeySOFTWARE = null;
			RegistryKey regKeyApp = null;
			try
			{
				regKeyLM = Registry.CurrentUser.OpenSubKey("SOFTWARE");
				regKeySOFTWARE = regKeyLM.OpenSubKey("Sample Vendor's zenvatec");
				regKeyApp = regKeySOFTWARE.OpenSubKey("Registration");
				email = regKeyApp.GetValue("EmailAddress").ToString();
				key = regKeyApp.GetValue("ProductKey").ToString();
			}
			catch(Exception e)
			{
				e.ToString();
			}
			finally
			{
				if(regKeyApp != null) regKeyApp.Close();
				if(regKeySOFTWARE != null) regKeySOFTWARE.Close();
				if(regKeyLM != null) regKeyLM.Close();
			}
		}

		/// <summary>
		/// Shows the modal registration form when the stored email or key is empty or when the key
		/// differs from the one KeyGen.GenerateKey derives from the email. It returns once that
		/// form closes and does not check again.
		/// </summary>
		public static void CheckRegistration()
		{
			string email;
			string key;
			ReadRegistration(out email, out key);
			if(email.Length == 0 || key.Length == 0 || key != KeyGen.KeyGen.GenerateKey(0, email))
			{
				RegForm rf = new RegForm();
				rf.ShowDialog();
			}
		}

		#endregion

	}
}
