/*
 * Batch-processes image files through a tabbed wizard dialog: it resizes, rotates and watermarks
 * each one and saves the result as a JPEG. On load, ImageOptions.Load fills the shared options
 * field from the current user's registry, falling back to built-in defaults, and every control is
 * set from it. On Start, ProcessFiles copies the controls back into options and saves them. It
 * then walks listSelected, sending each file, alone or through ProcessFolder, to ProcessFile,
 * which scales, rotates, watermarks and encodes it. Cancellation depends on Application.DoEvents:
 * a second click on the Start/Stop button re-enters btnStart_Click and clears bRunning, which the
 * file loops check before each file.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using ImageBrowser;

namespace ImageProcessingWizard
{
	public class ZenvatecForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Handed to the shell by NavigateToHomeUrl.
		/// </summary>
		public const string homeUrl = @"http://www.photo-resizer.example";

		// Windows Registry
		private const string APP_REGISTRY_KEY = "Image Processing Wizard";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl mainTab;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnPageBack;
		private System.Windows.Forms.Button btnPageNext;
		private System.Windows.Forms.TextBox txtHeight;
		private System.Windows.Forms.TextBox txtWidth;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton btnSizeOriginal;
		private System.Windows.Forms.RadioButton btnSize43;
		private System.Windows.Forms.RadioButton btnSize32;
		private System.Windows.Forms.RadioButton btnSizeCustom;
		private System.Windows.Forms.ComboBox selSize43;
		private System.Windows.Forms.ComboBox selSize32;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton btnAspectOriginal;
		private System.Windows.Forms.RadioButton btnAspectStretch;
		private System.Windows.Forms.RadioButton btnAspectCrop;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox selInterpolation;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox selSmoothing;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TrackBar trackQuality;
		private System.Windows.Forms.Label lblQuality;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label lblSample;
		private System.Windows.Forms.ComboBox selAddToFilename;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox txtAddToFileName;
		private System.Windows.Forms.CheckBox chkAddToFileName;
		private System.Windows.Forms.TextBox txtSaveTo;
		private System.Windows.Forms.Button btnSaveTo;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.TabPage tabPage9;
		private System.Windows.Forms.TabPage tabPage7;
		private System.Windows.Forms.RadioButton btnWatermarkText;
		private System.Windows.Forms.RadioButton btnWatermarkImage;
		private System.Windows.Forms.RadioButton btnWatermarkNone;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.TextBox txtWatermarkText;
		private System.Windows.Forms.Button btnBrowseWatermark;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtWatermarkFont;
		private System.Windows.Forms.Button btnWatermarkFont;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox txtWatermarkColor;
		private System.Windows.Forms.Button btnWatermarkColor;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.TextBox txtWatermarkImage;
		private System.Windows.Forms.TrackBar trackWatermarkTransparency;
		private System.Windows.Forms.Label lblWatermarkTransparency;
		private System.Windows.Forms.CheckBox chkWatermarkShadow;
		private System.Windows.Forms.Panel panelTopLeft;
		private System.Windows.Forms.Panel panelTopMiddle;
		private System.Windows.Forms.Panel panelTopRight;
		private System.Windows.Forms.Panel panelCenter;
		private System.Windows.Forms.Panel panelBottomMiddle;
		private System.Windows.Forms.Panel panelBottomLeft;
		private System.Windows.Forms.Panel panelBottomRight;
		private System.Windows.Forms.Panel panelMiddleLeft;
		private System.Windows.Forms.Panel panelMiddleRight;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.TextBox txtWatermarkMarginH;
		private System.Windows.Forms.TextBox txtWatermarkMarginV;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Back colours for the nine position panels: UpdateWatermarkPosition paints the panel
		/// matching options.watermark.position with the first and the other eight with the second.
		/// </summary>
		private static Color selectedPanelColor = SystemColors.ActiveCaption;
		private static Color ordinaryPanelColor = SystemColors.Window;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.RadioButton btnRotateNone;
		private System.Windows.Forms.RadioButton btnRotate90;
		private System.Windows.Forms.RadioButton btnRotate180;
		private System.Windows.Forms.RadioButton btnRotate270;

		// application options
		private bool bRunning;
		/// <summary>
		/// Settings shared by the load code, the dialog and panel handlers and the processing code.
		/// Because it is a mutable struct held in a field, assignments such as
		/// options.watermark.font = ... change it in place, while ProcessFolder and ProcessFile
		/// receive copies taken at the moment they are called.
		/// </summary>
		private ImageOptions options = new ImageOptions();

		/// <summary>
		/// Not assigned anywhere in this class, so it must be set before Start is pressed; each
		/// item's Text is the path and its Tag must hold a FileOrFolderInfo.
		/// </summary>
		public ListView listSelected;
		private System.Windows.Forms.ListView listMessages;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		/// <summary>
		/// Becomes the progress bar's Maximum and the "of N" in the status line; ProcessFile
		/// advances the bar once per attempted file.
		/// </summary>
		public int nTotalFiles = 0;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;

		/// <summary>
		/// How ProcessFile applies the chosen size: Original fits the image inside the box and
		/// keeps its proportions, Stretch draws it at exactly that size, and Crop scales it to
		/// cover the box and centres it so the excess falls outside the canvas. Stored in the
		/// registry as its integer value, so member order matters.
		/// </summary>
		private enum Aspect
		{
			Original,
			Stretch,
			Crop
		}

		/// <summary>
		/// Selects where the size comes from on the Size tab; Original stores size (0,0), which
		/// ProcessFile reads as no resizing.
		/// </summary>
		private enum SizeOption
		{
			Original,
			Screen_4x3,
			Photo_3x2,
			Custom
		}

		/// <summary>
		/// Clockwise quarter turns, built into a Matrix in ProcessFile; persisted as the integer
		/// value.
		/// </summary>
		private enum RotateOption
		{
			None,
			Rotate90,
			Rotate180,
			Rotate270
		}

		/// <summary>
		/// None skips the watermark step, Text draws a string with font, colour and optional
		/// shadow, and Image blends another image file onto the result.
		/// </summary>
		private enum WatermarkType
		{
			None,
			Text,
			Image
		}

		/// <summary>
		/// Nine cells of a 3 x 3 grid in reading order, one per position panel;
		/// GetWatermarkPosition turns each into coordinates. Persisted as an int, so reordering the
		/// members changes the meaning of stored settings.
		/// </summary>
		private enum WatermarkPosition
		{
			TopLeft,
			TopMiddle,
			TopRight,
			MiddleLeft,
			Centered,
			MiddleRight,
			BottomLeft,
			BottomMiddle,
			BottomRight
		}

		/// <summary>
		/// Watermark part of the settings, stored under the Watermark subkey; the font, colour and
		/// file-path dialogs write into it directly, and the remaining fields are copied from the
		/// controls at Start.
		/// </summary>
		private struct WatermarkOptions
		{
			public WatermarkType type;
			public WatermarkPosition position;
			public int marginH;
			public int marginV;
			public int transparency;

			public string text;
			public Font font;
			public Color color;
			public bool shadow;

			public string filePath;

			/// <summary>
			/// Builds the text for the read-only font box; e.g. the default Arial at 10 points
			/// gives "Arial [10]", and a bold italic variant "Arial [10] bold italic". font must
			/// not be null, and Load sets a default before anything else.
			/// </summary>
			public string GetFontDescription()
			{
				string s = font.Name + " [" + font.SizeInPoints.ToString() + "]";
				if (font.Bold)
					s += " bold";
				if (font.Italic)
					s += " italic";
				return s;
			}
			/// <summary>
			/// Shows only the RGB channels; the default colour gives "R=250, G=250, B=100".
			/// </summary>
			public string GetColorDescription()
			{
				string s = "R=" + color.R.ToString() + ", G=" + color.G.ToString()
					+ ", B=" + color.B.ToString();
				return s;
			}
		}

		/// <summary>
		/// Every setting for a run; all but the watermark part go to the Options subkey. format is
		/// not saved, and Load resets it to JPEG.
		/// </summary>
		private struct ImageOptions
		{
			public Aspect aspect;
			public SizeOption sizeOption;
			public Size size;
			public RotateOption rotate;
			public int smoothing;
			public int interpolation;
			public int jpegQuality;
			public WatermarkOptions watermark;
			public ImageFormat format;
			public string savePath;
			public bool bAddToFileName;
			public string addToFileName;
			public bool b0prefix1suffix;

			/// <summary>
			/// Opens or creates HKCU\SOFTWARE\&lt;regKey&gt; and writes both subkeys. CreateSubKey
			/// returns an existing key, so repeated saves overwrite the same values. Any exception
			/// is swallowed, so values written before the failure stay and the rest are not
			/// written.
			/// </summary>
			public void Save(string regKey)
			{
				RegistryKey key1 = null;
				RegistryKey key2 = null;
				RegistryKey key3 = null;
				RegistryKey key4 = null;

				try
				{
					key1 = Registry.CurrentUser.CreateSubKey("SOFTWARE");
					key2 = key1.CreateSubKey(regKey);

					key3 = key2.CreateSubKey("Options");
					// Enums are written as their integer values; Load casts them back, and a cast
					// to an enum accepts any integer.
					key3.SetValue("Aspect", (int)this.aspect);
					key3.SetValue("SizeOption", (int)this.sizeOption);
					key3.SetValue("RotateOption", (int)this.rotate);
					key3.SetValue("SizeX", this.size.Width);
					key3.SetValue("SizeY", this.size.Height);
					key3.SetValue("Smoothing", this.smoothing);
					key3.SetValue("Interpolation", this.interpolation);
					key3.SetValue("JpegQuality", this.jpegQuality);
					key3.SetValue("SavePath", this.savePath);
					key3.SetValue("AddToFileName", this.bAddToFileName);
					key3.SetValue("TextToAdd", this.addToFileName);
					key3.SetValue("PrefixOrSuffix", this.b0prefix1suffix);

					key4 = key2.CreateSubKey("Watermark");
					key4.SetValue("Type", (int)(this.watermark.type));
					key4.SetValue("Position", (int)(this.watermark.position));
					key4.SetValue("MarginH", this.watermark.marginH);
					key4.SetValue("MarginV", this.watermark.marginV);
					key4.SetValue("Transparency", this.watermark.transparency);
					key4.SetValue("Text", this.watermark.text);
					// Only the name, size and style of the font are kept; Load builds a new Font
					// from them.
					key4.SetValue("FontName", this.watermark.font.Name);
					key4.SetValue("FontSize", this.watermark.font.Size);
					key4.SetValue("FontStyle", (int)(this.watermark.font.Style));
					// Alpha is not stored; Load rebuilds the colour with Color.FromArgb(r, g, b),
					// which makes it opaque.
					key4.SetValue("ColorR", this.watermark.color.R);
					key4.SetValue("ColorG", this.watermark.color.G);
					key4.SetValue("ColorB", this.watermark.color.B);
					key4.SetValue("Shadow", this.watermark.shadow);
					key4.SetValue("FilePath", this.watermark.filePath);
				}
				catch (Exception)
				{
					// ignore
				}
				finally
				{
					// Each key is closed only if it was opened, because an exception can stop the
					// try at any step; subkeys close before their parents.
					if (key3 != null)
						key3.Close();
					if (key4 != null)
						key4.Close();
					if (key2 != null)
						key2.Close();
					if (key1 != null)
						key1.Close();
				}
			}

			/// <summary>
			/// Sets every field to its default first, then overwrites the fields from the registry
			/// one by one. The first exception ends reading: values read so far are kept and the
			/// remaining fields keep their defaults. For example, a missing key makes OpenSubKey
			/// return null, so the next call on it throws and all defaults stay.
			/// </summary>
			public void Load(string regKey)
			{
				// any reg value might be missing or wrong when we try to read it, 
				// so in each case, we load it separately
				this.aspect = Aspect.Original;
				// 900 x 600 is item 4 of sizes32, so the 3:2 combo finds it at load; smoothing 3
				// ("HighQuality") and interpolation 7 ("High Quality Bicubic") are indexes into
				// smoothingOptions and interpolationOptions.
				this.sizeOption = SizeOption.Photo_3x2;
				this.size = new Size(900, 600);
				this.rotate = RotateOption.None;
				this.smoothing = 3;	// default smoothing mode
				this.interpolation = 7;		// high quality bicubic
				this.jpegQuality = 85;		// JPEG quality
				this.format = ImageFormat.Jpeg;
				this.savePath = @"C:\Temp";
				this.bAddToFileName = true;
				this.addToFileName = "tn_";
				this.b0prefix1suffix = false;

				this.watermark = new WatermarkOptions();
				this.watermark.type = WatermarkType.None;
				this.watermark.position = WatermarkPosition.TopLeft;
				this.watermark.marginH = 10;
				this.watermark.marginV = 10;
				// On the 0–255 slider; ProcessFile turns it into alpha 255 - 100 = 155.
				this.watermark.transparency = 100;
				this.watermark.text = "<watermark>";
				this.watermark.font = new Font("Arial", 10);
				this.watermark.color = Color.FromArgb(250, 250, 100);
				this.watermark.shadow = false;
				this.watermark.filePath = "";

				RegistryKey key1 = null;
				RegistryKey key2 = null;
				RegistryKey key3 = null;
				RegistryKey key4 = null;

				try
				{
					key1 = Registry.CurrentUser.OpenSubKey("SOFTWARE");
					key2 = key1.OpenSubKey(regKey);

					key3 = key2.OpenSubKey("Options");
					// Convert.ToInt32 and Convert.ToBoolean turn a missing (null) value into 0 or
					// false instead of throwing, so absent numbers and flags load as zero. A
					// missing string throws on ToString and ends the load at that point.
					this.aspect = (Aspect)(Convert.ToInt32(key3.GetValue("Aspect")));
					this.sizeOption = (SizeOption)(Convert.ToInt32(key3.GetValue("SizeOption")));
					this.rotate = (RotateOption)Convert.ToInt32(key3.GetValue("RotateOption"));
					this.size = new Size(Convert.ToInt32(key3.GetValue("SizeX")), Convert.ToInt32(key3.GetValue("SizeY")));
					this.smoothing = Convert.ToInt32(key3.GetValue("Smoothing"));
					this.interpolation = Convert.ToInt32(key3.GetValue("Interpolation"));
					this.jpegQuality = Convert.ToInt32(key3.GetValue("JpegQuality"));
					this.savePath = key3.GetValue("SavePath").ToString();
					this.bAddToFileName = Convert.ToBoolean(key3.GetValue("AddToFileName"));
					this.addToFileName = key3.GetValue("TextToAdd").ToString();
					this.b0prefix1suffix = Convert.ToBoolean(key3.GetValue("PrefixOrSuffix"));

					key4 = key2.OpenSubKey("Watermark");
					this.watermark.type = (WatermarkType)(Convert.ToInt32(key4.GetValue("Type")));
					this.watermark.position = (WatermarkPosition)Convert.ToInt32(key4.GetValue("Position"));
					this.watermark.marginH = (Convert.ToInt32(key4.GetValue("MarginH")));
					this.watermark.marginV = (Convert.ToInt32(key4.GetValue("MarginV")));
					this.watermark.transparency = (Convert.ToInt32(key4.GetValue("Transparency")));
					this.watermark.text = (key4.GetValue("Text").ToString());
					// A name, size or style that the Font constructor rejects throws here, which
					// leaves the default font and default values for the remaining watermark
					// fields.
					this.watermark.font = new Font(key4.GetValue("FontName").ToString(), Convert.ToSingle(key4.GetValue("FontSize")), (FontStyle)(Convert.ToInt32(key4.GetValue("FontStyle"))));
					// Color.FromArgb throws for a channel outside 0–255, which ends the load here
					// too.
					this.watermark.color = Color.FromArgb(Convert.ToInt32(key4.GetValue("ColorR")), Convert.ToInt32(key4.GetValue("ColorG")), Convert.ToInt32(key4.GetValue("ColorB")));
					this.watermark.shadow = Convert.ToBoolean(key4.GetValue("Shadow"));
					this.watermark.filePath = key4.GetValue("FilePath").ToString();
				}
				catch (Exception)
				{
					// ignore
				}
				finally
				{
					if (key3 != null)
						key3.Close();
					if (key4 != null)
						key4.Close();
					if (key2 != null)
						key2.Close();
					if (key1 != null)
						key1.Close();
				}
			}
		}

		/// <summary>
		/// Picks the path in ProcessFiles: File processes one image, Folder the known files
		/// directly inside a folder, and Recursive also its subfolders, which are mirrored under
		/// the save path.
		/// </summary>
		public enum FileOrFolder
		{
			File, Folder, Recursive
		}

		/// <summary>
		/// Stored in the Tag of each listSelected item; in this class ProcessFiles reads only
		/// fileOrFolder.
		/// </summary>
		public struct FileOrFolderInfo
		{
			public FileOrFolder fileOrFolder;
			public long nFiles;
			public long nFolders;
			public long fileSize;
			public Size imageSize;

			public FileOrFolderInfo(FileOrFolder f, long files, long folders, 
				long fileSize, Size imageSize)
			{
				this.fileOrFolder = f;
				this.nFiles = files;
				this.nFolders = folders;
				this.fileSize = fileSize;
				this.imageSize = imageSize;
			}
		}

		/// <summary>
		/// Flat width/height pairs. Combo item i is built from entries 2i and 2i+1, so item 4 is
		/// 800 x 600, and ProcessFiles maps the selected index back the same way.
		/// </summary>
		private static int[] sizes43 = {  
			1920, 1440, 
			1600, 1200, 
			1280, 960, 
			1024, 768, 
			800, 600, 
			640, 480, 
			480, 360, 
			320, 240, 
			240, 180, 
			160, 120, 
			120, 90,
			100, 75};	// dimensions of predefined 4:3 sizes

		/// <summary>
		/// Same layout for 3:2; item 4 (entries 8 and 9) is 900 x 600, the default set in
		/// ImageOptions.Load.
		/// </summary>
		private static int[] sizes32 = {
			2100, 1400, 
			1800, 1200, 
			1500, 1000, 
			1200, 800, 
			900, 600, 
			600, 400, 
			480, 320,
			360, 240, 
			240, 160, 
			180, 120, 
			120, 80,
			90, 60 };	// dimensions of predefined 3:2 sizes

		/// <summary>
		/// Display names parallel to interpolationValues. The combo index saved in
		/// options.interpolation selects a mode by position, so both arrays must keep the same
		/// order and length.
		/// </summary>
		private static string[] interpolationOptions = {
			"Default", 
			"Low Quality",
			"High Quality",
			"Bilinear", 
			"Bicubic",
			"Nearest Neighbor",
			"High Quality Bilinear",
			"High Quality Bicubic" };
		private static InterpolationMode[] interpolationValues = {
			InterpolationMode.Default,
			InterpolationMode.Low,
			InterpolationMode.High,
			InterpolationMode.Bilinear,
			InterpolationMode.Bicubic,
			InterpolationMode.NearestNeighbor,
			InterpolationMode.HighQualityBilinear,
			InterpolationMode.HighQualityBicubic
		};

		/// <summary>
		/// Parallel to smoothingValues in the same way; options.smoothing stores the index into
		/// both.
		/// </summary>
		private static string[] smoothingOptions = {
			"Default",
			"None",
			"AntiAlias",
			"HighQuality",
			"HighSpeed"
		};
		private static SmoothingMode[] smoothingValues = {
			SmoothingMode.Default,
			SmoothingMode.None,
			SmoothingMode.AntiAlias,
			SmoothingMode.HighQuality,
			SmoothingMode.HighSpeed
		};

		/// <summary>
		/// Only builds the controls; settings are applied later in ZenvatecForm_Load.
		/// </summary>
		public ZenvatecForm()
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
				// components owns the tooltip and image list created in InitializeComponent.
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ZenvatecForm));
			this.mainTab = new System.Windows.Forms.TabControl();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.lblQuality = new System.Windows.Forms.Label();
			this.trackQuality = new System.Windows.Forms.TrackBar();
			this.selInterpolation = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.selSmoothing = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.label11 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnRotateNone = new System.Windows.Forms.RadioButton();
			this.btnRotate90 = new System.Windows.Forms.RadioButton();
			this.btnRotate180 = new System.Windows.Forms.RadioButton();
			this.btnRotate270 = new System.Windows.Forms.RadioButton();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.label12 = new System.Windows.Forms.Label();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnAspectCrop = new System.Windows.Forms.RadioButton();
			this.btnAspectStretch = new System.Windows.Forms.RadioButton();
			this.btnAspectOriginal = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.selSize32 = new System.Windows.Forms.ComboBox();
			this.selSize43 = new System.Windows.Forms.ComboBox();
			this.btnSizeCustom = new System.Windows.Forms.RadioButton();
			this.btnSize32 = new System.Windows.Forms.RadioButton();
			this.btnSize43 = new System.Windows.Forms.RadioButton();
			this.btnSizeOriginal = new System.Windows.Forms.RadioButton();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPage7 = new System.Windows.Forms.TabPage();
			this.lblWatermarkTransparency = new System.Windows.Forms.Label();
			this.trackWatermarkTransparency = new System.Windows.Forms.TrackBar();
			this.panelTopLeft = new System.Windows.Forms.Panel();
			this.txtWatermarkMarginH = new System.Windows.Forms.TextBox();
			this.chkWatermarkShadow = new System.Windows.Forms.CheckBox();
			this.btnWatermarkColor = new System.Windows.Forms.Button();
			this.txtWatermarkColor = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnWatermarkFont = new System.Windows.Forms.Button();
			this.txtWatermarkFont = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btnBrowseWatermark = new System.Windows.Forms.Button();
			this.txtWatermarkImage = new System.Windows.Forms.TextBox();
			this.txtWatermarkText = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnWatermarkNone = new System.Windows.Forms.RadioButton();
			this.btnWatermarkImage = new System.Windows.Forms.RadioButton();
			this.btnWatermarkText = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.panelTopMiddle = new System.Windows.Forms.Panel();
			this.panelTopRight = new System.Windows.Forms.Panel();
			this.panelCenter = new System.Windows.Forms.Panel();
			this.panelBottomMiddle = new System.Windows.Forms.Panel();
			this.panelBottomLeft = new System.Windows.Forms.Panel();
			this.panelBottomRight = new System.Windows.Forms.Panel();
			this.panelMiddleLeft = new System.Windows.Forms.Panel();
			this.panelMiddleRight = new System.Windows.Forms.Panel();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtWatermarkMarginV = new System.Windows.Forms.TextBox();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.tabPage9 = new System.Windows.Forms.TabPage();
			this.btnClear = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.listMessages = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.lblStatus = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.btnStart = new System.Windows.Forms.Button();
			this.lblSample = new System.Windows.Forms.Label();
			this.selAddToFilename = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtAddToFileName = new System.Windows.Forms.TextBox();
			this.chkAddToFileName = new System.Windows.Forms.CheckBox();
			this.txtSaveTo = new System.Windows.Forms.TextBox();
			this.btnSaveTo = new System.Windows.Forms.Button();
			this.btnPageBack = new System.Windows.Forms.Button();
			this.btnPageNext = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mainTab.SuspendLayout();
			this.tabPage4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackQuality)).BeginInit();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackWatermarkTransparency)).BeginInit();
			this.groupBox7.SuspendLayout();
			this.tabPage9.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainTab
			// 
			this.mainTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.tabPage4,
																				  this.tabPage1,
																				  this.tabPage3,
																				  this.tabPage7,
																				  this.tabPage9});
			this.mainTab.Location = new System.Drawing.Point(8, 8);
			this.mainTab.Name = "mainTab";
			this.mainTab.SelectedIndex = 0;
			this.mainTab.Size = new System.Drawing.Size(456, 272);
			this.mainTab.TabIndex = 0;
			this.mainTab.SelectedIndexChanged += new System.EventHandler(this.mainTab_SelectedIndexChanged);
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lblQuality,
																				   this.trackQuality,
																				   this.selInterpolation,
																				   this.label7,
																				   this.selSmoothing,
																				   this.label6,
																				   this.label2});
			this.tabPage4.Location = new System.Drawing.Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(448, 246);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Options";
			// 
			// lblQuality
			// 
			this.lblQuality.Location = new System.Drawing.Point(88, 88);
			this.lblQuality.Name = "lblQuality";
			this.lblQuality.Size = new System.Drawing.Size(24, 23);
			this.lblQuality.TabIndex = 14;
			this.lblQuality.Text = "000";
			// 
			// trackQuality
			// 
			this.trackQuality.Location = new System.Drawing.Point(112, 80);
			this.trackQuality.Maximum = 100;
			this.trackQuality.Name = "trackQuality";
			this.trackQuality.Size = new System.Drawing.Size(176, 42);
			this.trackQuality.TabIndex = 13;
			this.trackQuality.TickFrequency = 5;
			this.trackQuality.Value = 85;
			this.trackQuality.Scroll += new System.EventHandler(this.trackQuality_Scroll);
			// 
			// selInterpolation
			// 
			this.selInterpolation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selInterpolation.Location = new System.Drawing.Point(120, 48);
			this.selInterpolation.Name = "selInterpolation";
			this.selInterpolation.Size = new System.Drawing.Size(160, 21);
			this.selInterpolation.TabIndex = 12;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 56);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(104, 16);
			this.label7.TabIndex = 11;
			this.label7.Text = "Interpolation mode:";
			// 
			// selSmoothing
			// 
			this.selSmoothing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selSmoothing.Location = new System.Drawing.Point(120, 16);
			this.selSmoothing.Name = "selSmoothing";
			this.selSmoothing.Size = new System.Drawing.Size(160, 21);
			this.selSmoothing.TabIndex = 10;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 16);
			this.label6.TabIndex = 9;
			this.label6.Text = "Smoothing mode:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "JPEG quality:";
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.label11,
																				   this.pictureBox2,
																				   this.pictureBox1,
																				   this.btnRotateNone,
																				   this.btnRotate90,
																				   this.btnRotate180,
																				   this.btnRotate270,
																				   this.pictureBox3,
																				   this.pictureBox4,
																				   this.pictureBox5,
																				   this.pictureBox6,
																				   this.label12});
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(448, 246);
			this.tabPage1.TabIndex = 6;
			this.tabPage1.Text = "Rotate";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(96, 24);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(72, 16);
			this.label11.TabIndex = 7;
			this.label11.Text = "before:";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(168, 40);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(45, 60);
			this.pictureBox2.TabIndex = 6;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(96, 48);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(60, 45);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// btnRotateNone
			// 
			this.btnRotateNone.Location = new System.Drawing.Point(32, 8);
			this.btnRotateNone.Name = "btnRotateNone";
			this.btnRotateNone.TabIndex = 1;
			this.btnRotateNone.Text = "none";
			// 
			// btnRotate90
			// 
			this.btnRotate90.Location = new System.Drawing.Point(32, 56);
			this.btnRotate90.Name = "btnRotate90";
			this.btnRotate90.Size = new System.Drawing.Size(56, 24);
			this.btnRotate90.TabIndex = 2;
			this.btnRotate90.Text = "90°";
			// 
			// btnRotate180
			// 
			this.btnRotate180.Location = new System.Drawing.Point(32, 128);
			this.btnRotate180.Name = "btnRotate180";
			this.btnRotate180.Size = new System.Drawing.Size(56, 24);
			this.btnRotate180.TabIndex = 3;
			this.btnRotate180.Text = "180°";
			// 
			// btnRotate270
			// 
			this.btnRotate270.Location = new System.Drawing.Point(32, 200);
			this.btnRotate270.Name = "btnRotate270";
			this.btnRotate270.Size = new System.Drawing.Size(56, 24);
			this.btnRotate270.TabIndex = 4;
			this.btnRotate270.Text = "270°";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(168, 112);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(45, 60);
			this.pictureBox3.TabIndex = 6;
			this.pictureBox3.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(168, 184);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(45, 60);
			this.pictureBox4.TabIndex = 6;
			this.pictureBox4.TabStop = false;
			// 
			// pictureBox5
			// 
			this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
			this.pictureBox5.Location = new System.Drawing.Point(96, 192);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(60, 45);
			this.pictureBox5.TabIndex = 5;
			this.pictureBox5.TabStop = false;
			// 
			// pictureBox6
			// 
			this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
			this.pictureBox6.Location = new System.Drawing.Point(104, 112);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(45, 60);
			this.pictureBox6.TabIndex = 6;
			this.pictureBox6.TabStop = false;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(168, 24);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(72, 16);
			this.label12.TabIndex = 7;
			this.label12.Text = "after:";
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.groupBox2,
																				   this.groupBox1});
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(448, 246);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Size";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnAspectCrop,
																					this.btnAspectStretch,
																					this.btnAspectOriginal});
			this.groupBox2.Location = new System.Drawing.Point(8, 136);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(432, 96);
			this.groupBox2.TabIndex = 26;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Aspect";
			// 
			// btnAspectCrop
			// 
			this.btnAspectCrop.Location = new System.Drawing.Point(16, 64);
			this.btnAspectCrop.Name = "btnAspectCrop";
			this.btnAspectCrop.Size = new System.Drawing.Size(376, 24);
			this.btnAspectCrop.TabIndex = 2;
			this.btnAspectCrop.Text = "Force selected size by cropping the image";
			// 
			// btnAspectStretch
			// 
			this.btnAspectStretch.Location = new System.Drawing.Point(16, 40);
			this.btnAspectStretch.Name = "btnAspectStretch";
			this.btnAspectStretch.Size = new System.Drawing.Size(376, 24);
			this.btnAspectStretch.TabIndex = 1;
			this.btnAspectStretch.Text = "Force selected size by stretching the image";
			// 
			// btnAspectOriginal
			// 
			this.btnAspectOriginal.Checked = true;
			this.btnAspectOriginal.Location = new System.Drawing.Point(16, 16);
			this.btnAspectOriginal.Name = "btnAspectOriginal";
			this.btnAspectOriginal.Size = new System.Drawing.Size(376, 24);
			this.btnAspectOriginal.TabIndex = 0;
			this.btnAspectOriginal.TabStop = true;
			this.btnAspectOriginal.Text = "Original (selected size is used as a maximum size)";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtWidth,
																					this.selSize32,
																					this.selSize43,
																					this.btnSizeCustom,
																					this.btnSize32,
																					this.btnSize43,
																					this.btnSizeOriginal,
																					this.txtHeight,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(432, 120);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Size";
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(256, 88);
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(56, 20);
			this.txtWidth.TabIndex = 18;
			this.txtWidth.Text = "";
			// 
			// selSize32
			// 
			this.selSize32.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selSize32.Location = new System.Drawing.Point(256, 64);
			this.selSize32.Name = "selSize32";
			this.selSize32.Size = new System.Drawing.Size(128, 21);
			this.selSize32.TabIndex = 22;
			// 
			// selSize43
			// 
			this.selSize43.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selSize43.Location = new System.Drawing.Point(256, 40);
			this.selSize43.Name = "selSize43";
			this.selSize43.Size = new System.Drawing.Size(128, 21);
			this.selSize43.TabIndex = 22;
			// 
			// btnSizeCustom
			// 
			this.btnSizeCustom.Location = new System.Drawing.Point(16, 88);
			this.btnSizeCustom.Name = "btnSizeCustom";
			this.btnSizeCustom.Size = new System.Drawing.Size(248, 24);
			this.btnSizeCustom.TabIndex = 3;
			this.btnSizeCustom.Text = "Enter custom size in pixels (Width x Height):";
			this.btnSizeCustom.CheckedChanged += new System.EventHandler(this.btnSizeCustom_CheckedChanged);
			// 
			// btnSize32
			// 
			this.btnSize32.Location = new System.Drawing.Point(16, 64);
			this.btnSize32.Name = "btnSize32";
			this.btnSize32.Size = new System.Drawing.Size(248, 24);
			this.btnSize32.TabIndex = 2;
			this.btnSize32.Text = "Choose predefined size with aspect ratio 3:2";
			this.btnSize32.CheckedChanged += new System.EventHandler(this.btnSize32_CheckedChanged);
			// 
			// btnSize43
			// 
			this.btnSize43.Location = new System.Drawing.Point(16, 40);
			this.btnSize43.Name = "btnSize43";
			this.btnSize43.Size = new System.Drawing.Size(248, 24);
			this.btnSize43.TabIndex = 1;
			this.btnSize43.Text = "Choose predefined size with aspect ratio 4:3";
			this.btnSize43.CheckedChanged += new System.EventHandler(this.btnSize43_CheckedChanged);
			// 
			// btnSizeOriginal
			// 
			this.btnSizeOriginal.Checked = true;
			this.btnSizeOriginal.Location = new System.Drawing.Point(16, 16);
			this.btnSizeOriginal.Name = "btnSizeOriginal";
			this.btnSizeOriginal.Size = new System.Drawing.Size(232, 24);
			this.btnSizeOriginal.TabIndex = 0;
			this.btnSizeOriginal.TabStop = true;
			this.btnSizeOriginal.Text = "Original (make only quality adjustments)";
			this.btnSizeOriginal.CheckedChanged += new System.EventHandler(this.btnSizeOriginal_CheckedChanged);
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(328, 88);
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(56, 20);
			this.txtHeight.TabIndex = 21;
			this.txtHeight.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(315, 93);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(16, 16);
			this.label1.TabIndex = 23;
			this.label1.Text = "x";
			// 
			// tabPage7
			// 
			this.tabPage7.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lblWatermarkTransparency,
																				   this.trackWatermarkTransparency,
																				   this.panelTopLeft,
																				   this.txtWatermarkMarginH,
																				   this.chkWatermarkShadow,
																				   this.btnWatermarkColor,
																				   this.txtWatermarkColor,
																				   this.label8,
																				   this.btnWatermarkFont,
																				   this.txtWatermarkFont,
																				   this.label5,
																				   this.btnBrowseWatermark,
																				   this.txtWatermarkImage,
																				   this.txtWatermarkText,
																				   this.groupBox3,
																				   this.btnWatermarkNone,
																				   this.btnWatermarkImage,
																				   this.btnWatermarkText,
																				   this.groupBox4,
																				   this.groupBox5,
																				   this.panelTopMiddle,
																				   this.panelTopRight,
																				   this.panelCenter,
																				   this.panelBottomMiddle,
																				   this.panelBottomLeft,
																				   this.panelBottomRight,
																				   this.panelMiddleLeft,
																				   this.panelMiddleRight,
																				   this.groupBox6,
																				   this.groupBox7,
																				   this.groupBox8});
			this.tabPage7.Location = new System.Drawing.Point(4, 22);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Size = new System.Drawing.Size(448, 246);
			this.tabPage7.TabIndex = 5;
			this.tabPage7.Text = "Watermark";
			// 
			// lblWatermarkTransparency
			// 
			this.lblWatermarkTransparency.Location = new System.Drawing.Point(344, 216);
			this.lblWatermarkTransparency.Name = "lblWatermarkTransparency";
			this.lblWatermarkTransparency.Size = new System.Drawing.Size(24, 16);
			this.lblWatermarkTransparency.TabIndex = 22;
			this.lblWatermarkTransparency.Text = "000";
			// 
			// trackWatermarkTransparency
			// 
			this.trackWatermarkTransparency.Location = new System.Drawing.Point(280, 184);
			this.trackWatermarkTransparency.Maximum = 255;
			this.trackWatermarkTransparency.Name = "trackWatermarkTransparency";
			this.trackWatermarkTransparency.Size = new System.Drawing.Size(152, 42);
			this.trackWatermarkTransparency.SmallChange = 10;
			this.trackWatermarkTransparency.TabIndex = 21;
			this.trackWatermarkTransparency.TickFrequency = 10;
			this.trackWatermarkTransparency.Value = 128;
			this.trackWatermarkTransparency.Scroll += new System.EventHandler(this.trackWatermarkTransparency_Scroll);
			// 
			// panelTopLeft
			// 
			this.panelTopLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTopLeft.Location = new System.Drawing.Point(40, 184);
			this.panelTopLeft.Name = "panelTopLeft";
			this.panelTopLeft.Size = new System.Drawing.Size(32, 16);
			this.panelTopLeft.TabIndex = 23;
			this.panelTopLeft.Click += new System.EventHandler(this.panelTopLeft_Click);
			// 
			// txtWatermarkMarginH
			// 
			this.txtWatermarkMarginH.Location = new System.Drawing.Point(224, 192);
			this.txtWatermarkMarginH.Name = "txtWatermarkMarginH";
			this.txtWatermarkMarginH.Size = new System.Drawing.Size(32, 20);
			this.txtWatermarkMarginH.TabIndex = 20;
			this.txtWatermarkMarginH.Text = "10";
			// 
			// chkWatermarkShadow
			// 
			this.chkWatermarkShadow.Location = new System.Drawing.Point(376, 40);
			this.chkWatermarkShadow.Name = "chkWatermarkShadow";
			this.chkWatermarkShadow.Size = new System.Drawing.Size(64, 24);
			this.chkWatermarkShadow.TabIndex = 15;
			this.chkWatermarkShadow.Text = "Shadow";
			// 
			// btnWatermarkColor
			// 
			this.btnWatermarkColor.Location = new System.Drawing.Point(304, 88);
			this.btnWatermarkColor.Name = "btnWatermarkColor";
			this.btnWatermarkColor.Size = new System.Drawing.Size(60, 20);
			this.btnWatermarkColor.TabIndex = 14;
			this.btnWatermarkColor.Text = "Select...";
			this.btnWatermarkColor.Click += new System.EventHandler(this.btnWatermarkColor_Click);
			// 
			// txtWatermarkColor
			// 
			this.txtWatermarkColor.Enabled = false;
			this.txtWatermarkColor.Location = new System.Drawing.Point(88, 88);
			this.txtWatermarkColor.Name = "txtWatermarkColor";
			this.txtWatermarkColor.ReadOnly = true;
			this.txtWatermarkColor.Size = new System.Drawing.Size(216, 20);
			this.txtWatermarkColor.TabIndex = 13;
			this.txtWatermarkColor.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(32, 88);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 16);
			this.label8.TabIndex = 12;
			this.label8.Text = "Color:";
			// 
			// btnWatermarkFont
			// 
			this.btnWatermarkFont.Location = new System.Drawing.Point(304, 64);
			this.btnWatermarkFont.Name = "btnWatermarkFont";
			this.btnWatermarkFont.Size = new System.Drawing.Size(60, 20);
			this.btnWatermarkFont.TabIndex = 11;
			this.btnWatermarkFont.Text = "Select...";
			this.btnWatermarkFont.Click += new System.EventHandler(this.btnWatermarkFont_Click);
			// 
			// txtWatermarkFont
			// 
			this.txtWatermarkFont.Enabled = false;
			this.txtWatermarkFont.Location = new System.Drawing.Point(88, 64);
			this.txtWatermarkFont.Name = "txtWatermarkFont";
			this.txtWatermarkFont.ReadOnly = true;
			this.txtWatermarkFont.Size = new System.Drawing.Size(216, 20);
			this.txtWatermarkFont.TabIndex = 10;
			this.txtWatermarkFont.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(32, 64);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Font:";
			// 
			// btnBrowseWatermark
			// 
			this.btnBrowseWatermark.Location = new System.Drawing.Point(304, 128);
			this.btnBrowseWatermark.Name = "btnBrowseWatermark";
			this.btnBrowseWatermark.Size = new System.Drawing.Size(60, 20);
			this.btnBrowseWatermark.TabIndex = 8;
			this.btnBrowseWatermark.Text = "Browse...";
			this.btnBrowseWatermark.Click += new System.EventHandler(this.btnBrowseWatermark_Click);
			// 
			// txtWatermarkImage
			// 
			this.txtWatermarkImage.Location = new System.Drawing.Point(88, 128);
			this.txtWatermarkImage.Name = "txtWatermarkImage";
			this.txtWatermarkImage.Size = new System.Drawing.Size(216, 20);
			this.txtWatermarkImage.TabIndex = 7;
			this.txtWatermarkImage.Text = "";
			// 
			// txtWatermarkText
			// 
			this.txtWatermarkText.Location = new System.Drawing.Point(88, 40);
			this.txtWatermarkText.Name = "txtWatermarkText";
			this.txtWatermarkText.Size = new System.Drawing.Size(280, 20);
			this.txtWatermarkText.TabIndex = 5;
			this.txtWatermarkText.Text = "<watermark>";
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(16, 112);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(424, 8);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			// 
			// btnWatermarkNone
			// 
			this.btnWatermarkNone.Location = new System.Drawing.Point(16, 8);
			this.btnWatermarkNone.Name = "btnWatermarkNone";
			this.btnWatermarkNone.Size = new System.Drawing.Size(64, 16);
			this.btnWatermarkNone.TabIndex = 2;
			this.btnWatermarkNone.Text = "None";
			this.btnWatermarkNone.CheckedChanged += new System.EventHandler(this.btnWatermarkNone_CheckedChanged);
			// 
			// btnWatermarkImage
			// 
			this.btnWatermarkImage.Location = new System.Drawing.Point(16, 128);
			this.btnWatermarkImage.Name = "btnWatermarkImage";
			this.btnWatermarkImage.Size = new System.Drawing.Size(64, 16);
			this.btnWatermarkImage.TabIndex = 1;
			this.btnWatermarkImage.Text = "Image:";
			this.btnWatermarkImage.CheckedChanged += new System.EventHandler(this.btnWatermarkImage_CheckedChanged);
			// 
			// btnWatermarkText
			// 
			this.btnWatermarkText.Location = new System.Drawing.Point(16, 40);
			this.btnWatermarkText.Name = "btnWatermarkText";
			this.btnWatermarkText.Size = new System.Drawing.Size(72, 16);
			this.btnWatermarkText.TabIndex = 0;
			this.btnWatermarkText.Text = "Text:";
			this.btnWatermarkText.CheckedChanged += new System.EventHandler(this.btnWatermarkText_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Location = new System.Drawing.Point(16, 152);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(424, 8);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			// 
			// groupBox5
			// 
			this.groupBox5.Location = new System.Drawing.Point(16, 24);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(424, 8);
			this.groupBox5.TabIndex = 3;
			this.groupBox5.TabStop = false;
			// 
			// panelTopMiddle
			// 
			this.panelTopMiddle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTopMiddle.Location = new System.Drawing.Point(72, 184);
			this.panelTopMiddle.Name = "panelTopMiddle";
			this.panelTopMiddle.Size = new System.Drawing.Size(32, 16);
			this.panelTopMiddle.TabIndex = 23;
			this.panelTopMiddle.Click += new System.EventHandler(this.panelTopMiddle_Click);
			// 
			// panelTopRight
			// 
			this.panelTopRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTopRight.Location = new System.Drawing.Point(104, 184);
			this.panelTopRight.Name = "panelTopRight";
			this.panelTopRight.Size = new System.Drawing.Size(32, 16);
			this.panelTopRight.TabIndex = 23;
			this.panelTopRight.Click += new System.EventHandler(this.panelTopRight_Click);
			// 
			// panelCenter
			// 
			this.panelCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCenter.Location = new System.Drawing.Point(72, 200);
			this.panelCenter.Name = "panelCenter";
			this.panelCenter.Size = new System.Drawing.Size(32, 16);
			this.panelCenter.TabIndex = 23;
			this.panelCenter.Click += new System.EventHandler(this.panelCenter_Click);
			// 
			// panelBottomMiddle
			// 
			this.panelBottomMiddle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBottomMiddle.Location = new System.Drawing.Point(72, 216);
			this.panelBottomMiddle.Name = "panelBottomMiddle";
			this.panelBottomMiddle.Size = new System.Drawing.Size(32, 16);
			this.panelBottomMiddle.TabIndex = 23;
			this.panelBottomMiddle.Click += new System.EventHandler(this.panelBottomMiddle_Click);
			// 
			// panelBottomLeft
			// 
			this.panelBottomLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBottomLeft.Location = new System.Drawing.Point(40, 216);
			this.panelBottomLeft.Name = "panelBottomLeft";
			this.panelBottomLeft.Size = new System.Drawing.Size(32, 16);
			this.panelBottomLeft.TabIndex = 23;
			this.panelBottomLeft.Click += new System.EventHandler(this.panelBottomLeft_Click);
			// 
			// panelBottomRight
			// 
			this.panelBottomRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBottomRight.Location = new System.Drawing.Point(104, 216);
			this.panelBottomRight.Name = "panelBottomRight";
			this.panelBottomRight.Size = new System.Drawing.Size(32, 16);
			this.panelBottomRight.TabIndex = 23;
			this.panelBottomRight.Click += new System.EventHandler(this.panelBottomRight_Click);
			// 
			// panelMiddleLeft
			// 
			this.panelMiddleLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMiddleLeft.Location = new System.Drawing.Point(40, 200);
			this.panelMiddleLeft.Name = "panelMiddleLeft";
			this.panelMiddleLeft.Size = new System.Drawing.Size(32, 16);
			this.panelMiddleLeft.TabIndex = 23;
			this.panelMiddleLeft.Click += new System.EventHandler(this.panelMiddleLeft_Click);
			// 
			// panelMiddleRight
			// 
			this.panelMiddleRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMiddleRight.Location = new System.Drawing.Point(104, 200);
			this.panelMiddleRight.Name = "panelMiddleRight";
			this.panelMiddleRight.Size = new System.Drawing.Size(32, 16);
			this.panelMiddleRight.TabIndex = 23;
			this.panelMiddleRight.Click += new System.EventHandler(this.panelMiddleRight_Click);
			// 
			// groupBox6
			// 
			this.groupBox6.Location = new System.Drawing.Point(32, 168);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(112, 72);
			this.groupBox6.TabIndex = 24;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Position";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label3,
																					this.label4,
																					this.txtWatermarkMarginV});
			this.groupBox7.Location = new System.Drawing.Point(152, 168);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(112, 72);
			this.groupBox7.TabIndex = 25;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Margin (pixels)";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "Horizontal:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 16);
			this.label4.TabIndex = 0;
			this.label4.Text = "Vertical:";
			// 
			// txtWatermarkMarginV
			// 
			this.txtWatermarkMarginV.Location = new System.Drawing.Point(72, 48);
			this.txtWatermarkMarginV.Name = "txtWatermarkMarginV";
			this.txtWatermarkMarginV.Size = new System.Drawing.Size(32, 20);
			this.txtWatermarkMarginV.TabIndex = 20;
			this.txtWatermarkMarginV.Text = "10";
			// 
			// groupBox8
			// 
			this.groupBox8.Location = new System.Drawing.Point(272, 168);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(168, 72);
			this.groupBox8.TabIndex = 26;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Transparency (0 to 255)";
			// 
			// tabPage9
			// 
			this.tabPage9.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.btnClear,
																				   this.label9,
																				   this.listMessages,
																				   this.lblStatus,
																				   this.progressBar1,
																				   this.btnStart,
																				   this.lblSample,
																				   this.selAddToFilename,
																				   this.label10,
																				   this.txtAddToFileName,
																				   this.chkAddToFileName,
																				   this.txtSaveTo,
																				   this.btnSaveTo});
			this.tabPage9.Location = new System.Drawing.Point(4, 22);
			this.tabPage9.Name = "tabPage9";
			this.tabPage9.Size = new System.Drawing.Size(448, 246);
			this.tabPage9.TabIndex = 4;
			this.tabPage9.Text = "Process";
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(8, 208);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(75, 24);
			this.btnClear.TabIndex = 47;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 184);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(64, 16);
			this.label9.TabIndex = 46;
			this.label9.Text = "Messages:";
			// 
			// listMessages
			// 
			this.listMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader1,
																						   this.columnHeader2});
			this.listMessages.FullRowSelect = true;
			this.listMessages.GridLines = true;
			this.listMessages.Location = new System.Drawing.Point(88, 176);
			this.listMessages.Name = "listMessages";
			this.listMessages.Size = new System.Drawing.Size(352, 64);
			this.listMessages.TabIndex = 45;
			this.listMessages.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "File";
			this.columnHeader1.Width = 160;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Message";
			this.columnHeader2.Width = 170;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(88, 144);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(352, 32);
			this.lblStatus.TabIndex = 44;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(88, 112);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(352, 24);
			this.progressBar1.TabIndex = 43;
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(8, 112);
			this.btnStart.Name = "btnStart";
			this.btnStart.TabIndex = 42;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// lblSample
			// 
			this.lblSample.Location = new System.Drawing.Point(88, 72);
			this.lblSample.Name = "lblSample";
			this.lblSample.Size = new System.Drawing.Size(352, 32);
			this.lblSample.TabIndex = 41;
			// 
			// selAddToFilename
			// 
			this.selAddToFilename.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selAddToFilename.Location = new System.Drawing.Point(352, 40);
			this.selAddToFilename.Name = "selAddToFilename";
			this.selAddToFilename.Size = new System.Drawing.Size(88, 21);
			this.selAddToFilename.TabIndex = 40;
			this.selAddToFilename.SelectedIndexChanged += new System.EventHandler(this.selAddToFilename_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(216, 45);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(144, 16);
			this.label10.TabIndex = 39;
			this.label10.Text = "to destination file name, as";
			// 
			// txtAddToFileName
			// 
			this.txtAddToFileName.Location = new System.Drawing.Point(136, 40);
			this.txtAddToFileName.Name = "txtAddToFileName";
			this.txtAddToFileName.Size = new System.Drawing.Size(72, 20);
			this.txtAddToFileName.TabIndex = 38;
			this.txtAddToFileName.Text = "";
			this.txtAddToFileName.TextChanged += new System.EventHandler(this.txtAddToFileName_TextChanged);
			// 
			// chkAddToFileName
			// 
			this.chkAddToFileName.Location = new System.Drawing.Point(88, 40);
			this.chkAddToFileName.Name = "chkAddToFileName";
			this.chkAddToFileName.Size = new System.Drawing.Size(48, 24);
			this.chkAddToFileName.TabIndex = 37;
			this.chkAddToFileName.Text = "Add ";
			this.chkAddToFileName.CheckedChanged += new System.EventHandler(this.chkAddToFileName_CheckedChanged);
			// 
			// txtSaveTo
			// 
			this.txtSaveTo.Location = new System.Drawing.Point(88, 8);
			this.txtSaveTo.Name = "txtSaveTo";
			this.txtSaveTo.Size = new System.Drawing.Size(352, 20);
			this.txtSaveTo.TabIndex = 36;
			this.txtSaveTo.Text = "";
			// 
			// btnSaveTo
			// 
			this.btnSaveTo.Location = new System.Drawing.Point(8, 8);
			this.btnSaveTo.Name = "btnSaveTo";
			this.btnSaveTo.TabIndex = 35;
			this.btnSaveTo.Text = "Save to...";
			this.btnSaveTo.Click += new System.EventHandler(this.btnSaveTo_Click);
			// 
			// btnPageBack
			// 
			this.btnPageBack.Location = new System.Drawing.Point(312, 296);
			this.btnPageBack.Name = "btnPageBack";
			this.btnPageBack.TabIndex = 1;
			this.btnPageBack.Text = "< Back";
			this.btnPageBack.Click += new System.EventHandler(this.btnPageBack_Click);
			// 
			// btnPageNext
			// 
			this.btnPageNext.Location = new System.Drawing.Point(384, 296);
			this.btnPageNext.Name = "btnPageNext";
			this.btnPageNext.TabIndex = 1;
			this.btnPageNext.Text = "Next >";
			this.btnPageNext.Click += new System.EventHandler(this.btnPageNext_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ZenvatecForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 335);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnPageBack,
																		  this.mainTab,
																		  this.btnPageNext});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ZenvatecForm";
			this.ShowInTaskbar = false;
			this.Text = "zenvatec - Processing";
			this.Load += new System.EventHandler(this.ZenvatecForm_Load);
			this.mainTab.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackQuality)).EndInit();
			this.tabPage1.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabPage7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackWatermarkTransparency)).EndInit();
			this.groupBox7.ResumeLayout(false);
			this.tabPage9.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loads options from the registry and copies them into every control. Combo items are
		/// added before any SelectedIndex or FindStringExact call on them. The Update* helpers are
		/// called explicitly afterwards, because setting Value on a track bar does not raise
		/// Scroll, and the checked-changed handlers need not fire for every assignment.
		/// </summary>
		private void ZenvatecForm_Load(object sender, System.EventArgs e)
		{
			// load options from registry
			options.Load(APP_REGISTRY_KEY);

			// Stepping pages
			mainTab.SelectedIndex = 0;
			// Called directly so the buttons are correct even if the assignment above raises no
			// SelectedIndexChanged.
			this.UpdateNavButtons();

			// init size controls
			// predefined sizes
			for (int i = 0; i < sizes43.GetLength(0); i += 2)
				selSize43.Items.Add(sizes43[i] + " x " + sizes43[i+1]);
			for (int i = 0; i < sizes32.GetLength(0); i += 2)
				selSize32.Items.Add(sizes32[i] + " x " + sizes32[i+1]);

			// aspect
			btnAspectOriginal.Checked = (options.aspect == Aspect.Original);
			// Checking one radio button clears its siblings in the same group box, so exactly one
			// stays checked when the stored value is a defined enum member; an undefined value
			// leaves all unchecked.
			btnAspectStretch.Checked = (options.aspect == Aspect.Stretch);
			btnAspectCrop.Checked = (options.aspect == Aspect.Crop);
			// size	
			btnSizeOriginal.Checked = (options.sizeOption == SizeOption.Original);
			btnSize43.Checked = (options.sizeOption == SizeOption.Screen_4x3);
			btnSize32.Checked = (options.sizeOption == SizeOption.Photo_3x2);
			btnSizeCustom.Checked = (options.sizeOption == SizeOption.Custom);
			// A stored size missing from the combo lists makes FindStringExact return -1, which
			// leaves that combo with no selection.
			if (btnSizeCustom.Checked)
			{
				txtWidth.Text = options.size.Width.ToString();
				txtHeight.Text = options.size.Height.ToString();
			}
			else if (btnSize32.Checked)
				selSize32.SelectedIndex = selSize32.FindStringExact(
					options.size.Width + " x " + options.size.Height);
			else if (btnSize43.Checked)
				selSize43.SelectedIndex = selSize43.FindStringExact(
					options.size.Width + " x " + options.size.Height);
			// size options
			UpdateSizeOptions();
			// rotate
			btnRotateNone.Checked = (options.rotate == RotateOption.None);
			btnRotate90.Checked = (options.rotate == RotateOption.Rotate90);
			btnRotate180.Checked = (options.rotate == RotateOption.Rotate180);
			btnRotate270.Checked = (options.rotate == RotateOption.Rotate270);

			// smoothing
			selSmoothing.Items.AddRange(smoothingOptions);

			// interpolation
			selInterpolation.Items.AddRange(interpolationOptions);

			// These indexes must fall inside the lists just added (0–4 and 0–7), and the quality
			// inside the slider's 0–100; otherwise the assignment throws.
			selSmoothing.SelectedIndex = options.smoothing;
			selInterpolation.SelectedIndex = options.interpolation;
			trackQuality.Value = options.jpegQuality;
			this.UpdateQuality();

			// watermark
			btnWatermarkNone.Checked = (options.watermark.type == WatermarkType.None);
			btnWatermarkText.Checked = (options.watermark.type == WatermarkType.Text);
			btnWatermarkImage.Checked = (options.watermark.type == WatermarkType.Image);
			txtWatermarkText.Text = options.watermark.text;
			chkWatermarkShadow.Checked = options.watermark.shadow;
			txtWatermarkFont.Text = options.watermark.GetFontDescription();
			txtWatermarkColor.Text = options.watermark.GetColorDescription();
			txtWatermarkImage.Text = options.watermark.filePath;
			txtWatermarkMarginH.Text = options.watermark.marginH.ToString();
			txtWatermarkMarginV.Text = options.watermark.marginV.ToString();
			// Must be within the slider's 0–255.
			trackWatermarkTransparency.Value = options.watermark.transparency;
			this.UpdateWatermarkControls();
			this.UpdateWatermarkPosition();
			this.UpdateWatermarkTransparency();

			// save 
			selAddToFilename.Items.Add("prefix");
			selAddToFilename.Items.Add("suffix");
			txtSaveTo.Text = options.savePath;
			chkAddToFileName.Checked = options.bAddToFileName;
			txtAddToFileName.Text = options.addToFileName;
			// Prefix is item 0 and suffix item 1, matching b0prefix1suffix false and true.
			selAddToFilename.SelectedIndex = (options.b0prefix1suffix) ? 1 : 0;
			this.UpdateSaveFileName();
		}

		// navigates back to previous tab
		private void btnPageBack_Click(object sender, System.EventArgs e)
		{
			// Only moves the tab; mainTab_SelectedIndexChanged then refreshes the buttons.
			if (mainTab.SelectedIndex > 0)
				mainTab.SelectedIndex--;
		}

		// navigates next to next tab
		private void btnPageNext_Click(object sender, System.EventArgs e)
		{
			if (mainTab.SelectedIndex < mainTab.TabCount - 1)
				mainTab.SelectedIndex++;
		}

		// updates the states of navigation buttons
		private void UpdateNavButtons()
		{
			// Back is disabled on the first tab (Options) and Next on the last (Process).
			btnPageBack.Enabled = (mainTab.SelectedIndex > 0);
			btnPageNext.Enabled = (mainTab.SelectedIndex < mainTab.TabCount - 1);
		}
		private void mainTab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Called on every tab change, like in the dialog handlers and on every fifth file in
			// ProcessFile.
			frmMain.CheckRegistration();

			this.UpdateNavButtons();
		}


		// Save
		private void btnSaveTo_Click(object sender, System.EventArgs e)
		{	
			frmMain.CheckRegistration();

			// Starts at the current text so the dialog opens on the chosen folder; a cancelled
			// dialog leaves the text unchanged.
			FolderBrowserDialog fbDialog = new FolderBrowserDialog();
			fbDialog.ShowNewFolderButton = true;
			fbDialog.Description = "Select the path where the new files should be stored:";
			fbDialog.SelectedPath = txtSaveTo.Text;
			DialogResult result = fbDialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				txtSaveTo.Text = fbDialog.SelectedPath;
			}
		}

		private void chkAddToFileName_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateSaveFileName();
		}

		private void txtAddToFileName_TextChanged(object sender, System.EventArgs e)
		{
			this.UpdateSaveFileName();
		}

		private void selAddToFilename_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.UpdateSaveFileName();
		}

		/// <summary>
		/// Enables the prefix/suffix controls only while adding is checked, and shows a sample name
		/// built the same way as BuildNewFilePath; e.g. "tn_" as prefix gives tn_P7080298.JPG, and
		/// as suffix P7080298tn_.JPG.
		/// </summary>
		private void UpdateSaveFileName()
		{
			string example = "P7080298.JPG";
			string path = "P7080298";
			bool add = chkAddToFileName.Checked;
			if (add)
			{
				// The combo can still have no selection while ZenvatecForm_Load is setting the
				// check box, so it defaults to prefix before its text is read.
				if (selAddToFilename.SelectedIndex == -1)
					selAddToFilename.SelectedIndex = 0;

				txtAddToFileName.Enabled = true;
				selAddToFilename.Enabled = true;
				string textToAdd = txtAddToFileName.Text;
				string prefixOrSuffix = selAddToFilename.Text;
				// Decides by the combo's text; any other text leaves the sample name unchanged.
				if (prefixOrSuffix.ToLower() == "prefix")
					path = textToAdd + path;
				else if (prefixOrSuffix.ToLower() == "suffix")
					path = path + textToAdd;
			}
			else
			{
				txtAddToFileName.Enabled = false;
				selAddToFilename.Enabled = false;
			}
			// JPG, GIF, or BMP:
			path = path + ".JPG";
			lblSample.Text = "(example: a file named " + example + " will be saved as " + path + ")";
		}

		// size
		private void btnSizeOriginal_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateSizeOptions();
		}

		private void btnSize43_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateSizeOptions();
		}

		private void btnSize32_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateSizeOptions();
		}

		private void btnSizeCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateSizeOptions();
		}

		/// <summary>
		/// Enables only the input that belongs to the checked size button; Original enables none.
		/// </summary>
		private void UpdateSizeOptions()
		{
			selSize43.Enabled = btnSize43.Checked;
			selSize32.Enabled = btnSize32.Checked;
			txtWidth.Enabled = btnSizeCustom.Checked;
			txtHeight.Enabled = btnSizeCustom.Checked;
		}

		// quality
		private void trackQuality_Scroll(object sender, System.EventArgs e)
		{
			this.UpdateQuality();
		}

		private void UpdateQuality()
		{
			lblQuality.Text = trackQuality.Value.ToString();
		}


		/// <summary>
		/// Returns the first installed encoder whose FilenameExtension list contains JPG or GIF,
		/// depending on the requested format; any other format, or no match, returns null.
		/// </summary>
		private ImageCodecInfo GetImageCodec(ImageFormat format)
		{
			ImageCodecInfo codecFound = null;
			ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < codecs.Length; i++)
			{
				ImageCodecInfo codec = codecs[i];
				string codecExts = codec.FilenameExtension;
				// The extension list is upper-cased before searching, so a list such as
				// "*.jpg;*.jpeg" matches too.
				if (format == ImageFormat.Jpeg && codecExts.ToUpper().IndexOf("JPG") >= 0)
				{
					codecFound = codec;
					break;
				}
				else if (format == ImageFormat.Gif && codecExts.ToUpper().IndexOf("GIF") >= 0)
				{
					codecFound = codec;
					break;
				}
			}
			return codecFound;
		}

		/// <summary>
		/// Returns the top-left corner of a wmkSize box inside imgSize. Margins push the box in
		/// from the edges named by the position, and middle positions centre it on that axis and
		/// ignore that margin. E.g. a 100 x 20 box in a 900 x 600 image with margins 10,10 lands at
		/// (790, 570) for BottomRight and at (400, 10) for TopMiddle.
		/// </summary>
		private Point GetWatermarkPosition(Size imgSize, Point margins, Size wmkSize, WatermarkPosition where)
		{
			// Starting from margins also covers a value outside the enum, which falls through
			// every branch and gets TopLeft placement.
			Point wmkPos = margins;
			if (where == WatermarkPosition.TopLeft)
			{
				wmkPos.X = margins.X;
				wmkPos.Y = margins.Y;
			}
			else if (where == WatermarkPosition.TopMiddle)
			{
				wmkPos.X = (imgSize.Width - wmkSize.Width) / 2;
				wmkPos.Y = margins.Y;
			}
			else if (where == WatermarkPosition.TopRight)
			{
				wmkPos.X = imgSize.Width - wmkSize.Width - margins.X;
				wmkPos.Y = margins.Y;
			}
			else if (where == WatermarkPosition.MiddleLeft)
			{
				wmkPos.X = margins.X;
				wmkPos.Y = (imgSize.Height - wmkSize.Height) / 2;
			}
			else if (where == WatermarkPosition.Centered)
			{
				wmkPos.X = (imgSize.Width - wmkSize.Width) / 2;
				wmkPos.Y = (imgSize.Height - wmkSize.Height) / 2;
			}
			else if (where == WatermarkPosition.MiddleRight)
			{
				wmkPos.X = imgSize.Width - wmkSize.Width - margins.X;
				wmkPos.Y = (imgSize.Height - wmkSize.Height) / 2;
			}
			else if (where == WatermarkPosition.BottomLeft)
			{
				wmkPos.X = margins.X;
				wmkPos.Y = imgSize.Height - wmkSize.Height - margins.Y;
			}
			else if (where == WatermarkPosition.BottomMiddle)
			{
				wmkPos.X = (imgSize.Width - wmkSize.Width) / 2;
				wmkPos.Y = imgSize.Height - wmkSize.Height - margins.Y;
			}
			else if (where == WatermarkPosition.BottomRight)
			{
				wmkPos.X = imgSize.Width - wmkSize.Width - margins.X;
				wmkPos.Y = imgSize.Height - wmkSize.Height - margins.Y;
			}
			return wmkPos;
		}

		/// <summary>
		/// Strips the source extension, adds the prefix or suffix, and gives every output a .jpg
		/// extension to match the JPEG encoder used in ProcessFile. The options parameter hides the
		/// field of the same name.
		/// </summary>
		private string BuildNewFilePath(string readPath, string savePath, ImageOptions options)
		{
			FileInfo fileInfo = new FileInfo(readPath);
			// Name minus Extension: only the last extension is removed, so "a.b.JPG" gives "a.b",
			// and a name without a dot is kept whole.
			string fileName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
			string extension = "jpg";
			if (options.bAddToFileName)
				if (options.b0prefix1suffix)
					fileName = fileName + options.addToFileName;
				else
					fileName = options.addToFileName + fileName;
			// Example: P7080298.JPG with prefix "tn_" gives tn_P7080298.jpg inside savePath. With
			// adding turned off and savePath equal to the source folder, a .jpg input maps onto
			// itself while Image.FromFile still holds it open.
			string newFilePath = Path.Combine(savePath, fileName + "." + extension);
			return newFilePath;
		}

		/// <summary>
		/// Static, so it needs no form instance; Process.Start passes the link to the shell.
		/// </summary>
		public static void NavigateToHomeUrl()
		{
			System.Diagnostics.Process.Start(homeUrl);
		}


		// watermark
		private void btnWatermarkNone_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for both the button losing and the button gaining the check, so
			// this runs twice per switch; UpdateWatermarkControls reads only the current state, so
			// both calls give the same result.
			this.UpdateWatermarkControls();
		}

		private void btnWatermarkText_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateWatermarkControls();
		}

		private void btnWatermarkImage_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateWatermarkControls();
		}

		/// <summary>
		/// Text enables the text, shadow, font and colour controls; Image enables the file box and
		/// Browse; both enable margins and transparency; None disables everything. With no button
		/// checked, nothing changes.
		/// </summary>
		private void UpdateWatermarkControls()
		{
			if (btnWatermarkNone.Checked)
			{
				txtWatermarkText.Enabled = false;
				chkWatermarkShadow.Enabled = false;
				txtWatermarkFont.Enabled = false;
				btnWatermarkFont.Enabled = false;
				txtWatermarkColor.Enabled = false;
				btnWatermarkColor.Enabled = false;
				txtWatermarkImage.Enabled = false;
				btnBrowseWatermark.Enabled = false;
				txtWatermarkMarginH.Enabled = false;
				txtWatermarkMarginV.Enabled = false;
				trackWatermarkTransparency.Enabled = false;
			}
			else if (btnWatermarkText.Checked)
			{
				txtWatermarkText.Enabled = true;
				chkWatermarkShadow.Enabled = true;
				txtWatermarkFont.Enabled = true;
				btnWatermarkFont.Enabled = true;
				txtWatermarkColor.Enabled = true;
				btnWatermarkColor.Enabled = true;
				txtWatermarkImage.Enabled = false;
				btnBrowseWatermark.Enabled = false;
				txtWatermarkMarginH.Enabled = true;
				txtWatermarkMarginV.Enabled = true;
				trackWatermarkTransparency.Enabled = true;
			}
			else if (btnWatermarkImage.Checked)
			{
				txtWatermarkText.Enabled = false;
				chkWatermarkShadow.Enabled = false;
				txtWatermarkFont.Enabled = false;
				btnWatermarkFont.Enabled = false;
				txtWatermarkColor.Enabled = false;
				btnWatermarkColor.Enabled = false;
				txtWatermarkImage.Enabled = true;
				btnBrowseWatermark.Enabled = true;
				txtWatermarkMarginH.Enabled = true;
				txtWatermarkMarginV.Enabled = true;
				trackWatermarkTransparency.Enabled = true;
			}
		}

		private void trackWatermarkTransparency_Scroll(object sender, System.EventArgs e)
		{
			this.UpdateWatermarkTransparency();
		}

		private void UpdateWatermarkTransparency()
		{
			lblWatermarkTransparency.Text = trackWatermarkTransparency.Value.ToString();
		}

		private void btnWatermarkFont_Click(object sender, System.EventArgs e)
		{
			frmMain.CheckRegistration();

			// The chosen font goes straight into options and is not re-read from a control at
			// Start; cancelling keeps the old font.
			FontDialog dlgFont = new FontDialog();
			dlgFont.Font = options.watermark.font;
			dlgFont.ShowColor = false;
			if (dlgFont.ShowDialog() == DialogResult.OK)
			{
				options.watermark.font = dlgFont.Font;
				txtWatermarkFont.Text = options.watermark.GetFontDescription();
			}
		}

		private void btnWatermarkColor_Click(object sender, System.EventArgs e)
		{
			frmMain.CheckRegistration();

			ColorDialog dlgColor = new ColorDialog();
			dlgColor.Color = options.watermark.color;
			dlgColor.AllowFullOpen = true;
			dlgColor.ShowHelp = true;
			if (dlgColor.ShowDialog() == DialogResult.OK)
			{
				// Only R, G and B of this colour are shown and saved; the alpha used for drawing
				// comes from the transparency slider in ProcessFile.
				options.watermark.color = dlgColor.Color;
				txtWatermarkColor.Text = options.watermark.GetColorDescription();
			}
		}

		private void btnBrowseWatermark_Click(object sender, System.EventArgs e)
		{
			frmMain.CheckRegistration();

			// The path goes into both options and the text box, but ProcessFiles takes the text
			// box value at Start, so a typed path wins.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Image files (*.jpg; *.gif; *.bmp)|*.jpg; *.gif; *.bmp|All files (*.*)|*.*";
			dlg.FilterIndex = 1;
			dlg.Multiselect = false;
			dlg.FileName = txtWatermarkImage.Text;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				options.watermark.filePath = dlg.FileName;
				txtWatermarkImage.Text = options.watermark.filePath;
			}
		}

		private void panelTopLeft_Click(object sender, System.EventArgs e)
		{
			// Each panel click stores its position directly in options, then repaints the grid.
			options.watermark.position = WatermarkPosition.TopLeft;
			this.UpdateWatermarkPosition();
		}

		private void panelTopMiddle_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.TopMiddle;
			this.UpdateWatermarkPosition();
		}

		private void panelTopRight_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.TopRight;
			this.UpdateWatermarkPosition();
		}

		private void panelMiddleLeft_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.MiddleLeft;
			this.UpdateWatermarkPosition();
		}

		private void panelCenter_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.Centered;
			this.UpdateWatermarkPosition();
		}

		private void panelMiddleRight_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.MiddleRight;
			this.UpdateWatermarkPosition();
		}

		private void panelBottomLeft_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.BottomLeft;
			this.UpdateWatermarkPosition();
		}

		private void panelBottomMiddle_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.BottomMiddle;
			this.UpdateWatermarkPosition();
		}

		private void panelBottomRight_Click(object sender, System.EventArgs e)
		{
			options.watermark.position = WatermarkPosition.BottomRight;
			this.UpdateWatermarkPosition();
		}

		private void UpdateWatermarkPosition()
		{
			// A defined position highlights exactly one panel; a stored value outside the enum
			// highlights none.
			panelTopLeft.BackColor = (options.watermark.position == WatermarkPosition.TopLeft) ? selectedPanelColor : ordinaryPanelColor;
			panelTopMiddle.BackColor = (options.watermark.position == WatermarkPosition.TopMiddle) ? selectedPanelColor : ordinaryPanelColor;
			panelTopRight.BackColor = (options.watermark.position == WatermarkPosition.TopRight) ? selectedPanelColor : ordinaryPanelColor;
			panelMiddleLeft.BackColor = (options.watermark.position == WatermarkPosition.MiddleLeft) ? selectedPanelColor : ordinaryPanelColor;
			panelCenter.BackColor = (options.watermark.position == WatermarkPosition.Centered) ? selectedPanelColor : ordinaryPanelColor;
			panelMiddleRight.BackColor = (options.watermark.position == WatermarkPosition.MiddleRight) ? selectedPanelColor : ordinaryPanelColor;
			panelBottomLeft.BackColor = (options.watermark.position == WatermarkPosition.BottomLeft) ? selectedPanelColor : ordinaryPanelColor;
			panelBottomMiddle.BackColor = (options.watermark.position == WatermarkPosition.BottomMiddle) ? selectedPanelColor : ordinaryPanelColor;
			panelBottomRight.BackColor = (options.watermark.position == WatermarkPosition.BottomRight) ? selectedPanelColor : ordinaryPanelColor;
		}


		// Finish
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// Clears the per-file error rows that ProcessFile adds.
			listMessages.Items.Clear();
		}

		/// <summary>
		/// Works as both Start and Stop. ProcessFile calls Application.DoEvents, so a click during
		/// a run re-enters this method while the first call is still inside ProcessFiles. That
		/// nested call only clears bRunning and updates the caption and status, and the loops in
		/// ProcessFiles and ProcessFolder stop before the next file.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// A Stop click leaves the finally below to the run it stops.
			bool bStopClick = this.bRunning;
			try
			{
				if (this.bRunning)
				{
					this.bRunning = false;
					btnStart.Text = "Start";
					lblStatus.Text = "Processing was cancelled by user.";
				}
				else
				{
					this.bRunning = true;
					btnStart.Text = "Stop";
					// Lets the Stop caption paint before the run holds the message loop.
					Application.DoEvents();
					progressBar1.Minimum = 0;
					// Each ProcessFile call adds one to Value in its finally, whether the file
					// succeeded or not.
					progressBar1.Maximum = this.nTotalFiles;
					progressBar1.Value = 0;
					this.ProcessFiles();
				}
			}
			catch (Exception ex)
			{
				// Exceptions not handled further down end the run here with their message, for
				// example a null listSelected, an item whose Tag is not a FileOrFolderInfo, or a
				// preset size lookup with no selection.
				MessageBox.Show(this, ex.Message);
			}
			finally
			{
				// Runs once the run ends after cancellation, errors and validation returns alike, so
				// the completion message always appears; a cancelled run keeps its status line.
				if (!bStopClick)
				{
					if (bRunning)
						lblStatus.Text = "Processing Complete.";
					bRunning = false;
					btnStart.Text = "Start";
					MessageBox.Show(this, "Processing Complete.");
				}
			}
		}

		/// <summary>
		/// Copies every control into options, validates the typed numbers, saves options to the
		/// registry, then processes the listed items in order while passing along a running file
		/// count. Returning early after a message still lets btnStart_Click finish in its finally.
		/// </summary>
		private void ProcessFiles()
		{
			string savePath = txtSaveTo.Text;
			if (!Directory.Exists(savePath))
			{
				// The target folder is created before any input is validated, so it exists even if
				// the run stops on bad values.
				Directory.CreateDirectory(savePath);
			}

			// get options
			if (btnAspectOriginal.Checked)
				options.aspect = Aspect.Original;
			else if (btnAspectStretch.Checked)
				options.aspect = Aspect.Stretch;
			else if (btnAspectCrop.Checked)
				options.aspect = Aspect.Crop;

			if (btnSizeOriginal.Checked)
			{
				options.sizeOption = SizeOption.Original;
				// (0,0) tells ProcessFile to keep each image's own size.
				options.size = new Size(0, 0);
			}
			else if (btnSize43.Checked)
			{
				options.sizeOption = SizeOption.Screen_4x3;
				int i = selSize43.SelectedIndex;
				// Index i reads pair 2i, 2i+1, e.g. index 4 gives 800 x 600; with nothing selected
				// i is -1 and the lookup throws, which btnStart_Click reports.
				options.size = new Size(sizes43[2 * i], sizes43[2 * i + 1]);
			}
			else if (btnSize32.Checked)
			{
				options.sizeOption = SizeOption.Photo_3x2;
				int i = selSize32.SelectedIndex;
				options.size = new Size(sizes32[2 * i], sizes32[2 * i + 1]);
			}
			else if (btnSizeCustom.Checked)
			{
				options.sizeOption = SizeOption.Custom;
				try
				{
					// Only FormatException is handled here, which also covers an empty box; a
					// number beyond int range throws OverflowException up to btnStart_Click. A 0
					// in one box is accepted, and ProcessFile then resizes by the other dimension
					// only.
					options.size = new Size(int.Parse(txtWidth.Text), int.Parse(txtHeight.Text));				
				}
				catch (FormatException)
				{
					MessageBox.Show(this, "Please enter valid values for Width and Height.");
					return;
				}
			}

			// rotate
			if (btnRotate90.Checked)
				options.rotate = RotateOption.Rotate90;
			else if (btnRotate180.Checked)
				options.rotate = RotateOption.Rotate180;
			else if (btnRotate270.Checked)
				options.rotate = RotateOption.Rotate270;
			else
				options.rotate = RotateOption.None;

			options.smoothing = selSmoothing.SelectedIndex;
			options.interpolation = selInterpolation.SelectedIndex;
			options.jpegQuality = trackQuality.Value;
			options.format = ImageFormat.Jpeg;
			options.savePath = savePath;
			options.bAddToFileName = chkAddToFileName.Checked;
			options.addToFileName = txtAddToFileName.Text;
			// Any text other than prefix, including no selection, is saved as suffix.
			if (selAddToFilename.Text.ToLower() == "prefix")
				options.b0prefix1suffix = false;
			else
				options.b0prefix1suffix = true;

			// watermark
			if (btnWatermarkNone.Checked)
			{
				// The other watermark fields keep their earlier values and are still saved.
				options.watermark.type = WatermarkType.None;
			}
			else
			{
				// margins are "dynamic"
				try
				{
					// Parsed for text and image watermarks alike; the message's Left and Top refer
					// to marginH and marginV.
					options.watermark.marginH = int.Parse(txtWatermarkMarginH.Text);
					options.watermark.marginV = int.Parse(txtWatermarkMarginV.Text);
				}
				catch (FormatException)
				{
					MessageBox.Show(this, "Please enter valid values for Watermark Left and Top.");
					return;
				}
				options.watermark.transparency = trackWatermarkTransparency.Value;
				if (btnWatermarkText.Checked)
				{
					options.watermark.type = WatermarkType.Text;
					options.watermark.text = txtWatermarkText.Text;
					options.watermark.shadow = chkWatermarkShadow.Checked;
				}
				else if (btnWatermarkImage.Checked)
				{
					options.watermark.type = WatermarkType.Image;
					options.watermark.filePath = txtWatermarkImage.Text;
				}
			}
			// save options to registry
			options.Save(APP_REGISTRY_KEY);

			// iterate files & folders
			long nFiles = 0;
			// The count returned by each call is passed into the next, so file numbering runs
			// across all items.
			foreach (ListViewItem item in listSelected.Items)
			{
				// Stop takes effect between items too, so listed files are cancelled as well.
				if (!this.bRunning)
					break;
				FileOrFolderInfo scanInfo = (FileOrFolderInfo)item.Tag;
				if (scanInfo.fileOrFolder == FileOrFolder.File)
					nFiles = ProcessFile(nFiles, item.Text, savePath, options);
				else if (scanInfo.fileOrFolder == FileOrFolder.Folder)
					nFiles = ProcessFolder(nFiles, item.Text, savePath, false, options);
				else if (scanInfo.fileOrFolder == FileOrFolder.Recursive)
					nFiles = ProcessFolder(nFiles, item.Text, savePath, true, options);
			}
		}

		/// <summary>
		/// Processes the folder's own files first. If recursive, it then goes depth-first into each
		/// subfolder, writing to a matching subfolder of savePath, and passes the running count n
		/// through every call.
		/// </summary>
		private long ProcessFolder(long nFiles, string readPath, 
			string savePath, bool bRecursively, ImageOptions options)
		{
			long n = nFiles;

			// iterate files
			string[] files = frmMain.GetKnownFiles(readPath);
			for (int i = 0; i < files.Length && this.bRunning; i++)
				n = ProcessFile(n, files[i], savePath, options);

			// process subdirectories
			if (bRecursively)
			{
				string[] dirs = Directory.GetDirectories(readPath);
				for (int i = 0; i < dirs.GetLength(0) && this.bRunning; i++)
				{
					// Cuts the parent path off the subfolder path and appends the rest to
					// savePath; e.g. readPath C:\In with subfolder C:\In\2003 gives \2003, so its
					// files go to savePath + \2003, which is created before recursing.
					string subdir = dirs[i].Substring(readPath.Length, dirs[i].Length - readPath.Length);
					string newSavePath = savePath + subdir;
					if (!Directory.Exists(newSavePath))
						Directory.CreateDirectory(newSavePath);
					n = ProcessFolder(n, dirs[i], newSavePath, true, options);
				}
			}
			return n;
		}

		// gray-scale images contain an indexed palette. That is an array from 0-255
		// that tell us the shade of gray to render. To really get a gray scale image we 
		// need to create an image that dosent have this palette. But we cant change a 
		// palette of an indexed palette.
		// Therefore we must create a new image in 32bpp RGBA, the code below does this.

		unsafe private Image UnpackIndexedImage(Bitmap srcImage)
		{
			// Builds a 32bpp ARGB copy of an 8bpp indexed bitmap by looking up each pixel's byte
			// in the source palette; it needs unsafe code enabled and expects exactly that pixel
			// format, which ProcessFile checks before calling. Rows are stepped by Stride so
			// padding is skipped: a 901-pixel row takes 904 source bytes and 3604 destination
			// bytes.
			Bitmap newImage = new Bitmap( 
				srcImage.Width, 
				srcImage.Height, 
				PixelFormat.Format32bppArgb);

			int height;
			int width;
			uint argb = 0;
			height = srcImage.Height;
			width = srcImage.Width;

			BitmapData  bmData1 = srcImage.LockBits(
				new Rectangle(0,0, width, height),
				ImageLockMode.ReadOnly,
				srcImage.PixelFormat);

			BitmapData bmData2 = newImage.LockBits(
				new Rectangle(0,0, width, height),
				ImageLockMode.WriteOnly,
				PixelFormat.Format32bppArgb);

			for (int y = 0; y < height; y++)
			{
				int ia;
				int x;

				ia = 0;

				System.IntPtr ptr0, ptr1;

				// Both pointers use the same row index height-y-1, so walking the rows bottom-up
				// still copies each row onto the same row.
				ptr0 = (IntPtr) ( (long) bmData1.Scan0 + ((height-y-1) * bmData1.Stride));
				ptr1 = (IntPtr) ( (long) bmData2.Scan0 + ((bmData2.Height-y-1) * bmData2.Stride));

				byte* p1 = (byte *) ptr0.ToPointer();
				uint* p2 = (uint *) ptr1.ToPointer();
				for (x = 0; x < width; ++x)
				{
					byte b;
					Color c;

					// One byte per pixel, used as a palette index from 0 to 255.
					b = p1[x];

					c = srcImage.Palette.Entries[b];

					// ToArgb packs alpha, red, green and blue into one 32-bit value, the in-memory
					// layout of a Format32bppArgb pixel on little-endian Windows.
					argb = (uint) c.ToArgb();

					p2[ia++] = argb ;

				}
			}

			// Both locks are released before the copy is returned; the caller disposes the source.
			srcImage.UnlockBits(bmData1);
			newImage.UnlockBits(bmData2);
			return newImage;
		}


		/// <summary>
		/// Converts one file. It loads the image, works out the output canvas (writeSize), the
		/// scaled image size (drawSize) and its offset (destPoint), rotates through a matrix,
		/// draws, adds the watermark after resetting the transform, and saves as JPEG. An error for
		/// this file becomes a row in listMessages and the run goes on; the count and progress bar
		/// advance either way.
		/// </summary>
		private long ProcessFile(long nFiles, string readPath, string savePath, ImageOptions options)
		{
			// The count includes failed files, so n is this file's position in the status text.
			long n = nFiles + 1;

			// check registration every so often
			if (n % 5 == 0)
				frmMain.CheckRegistration();

			try
			{


				Image img0 = null;
				Image img1 = null;
				Graphics gra1 = null;
				try
				{
					// set status bar
					lblStatus.Text = string.Format("Processing file {0} ({1} of {2})", readPath, n, nTotalFiles);
					// Repaints the status and handles pending clicks, including Stop.
					Application.DoEvents();

					// read image
					img0 = Image.FromFile(readPath);

					// 22/05/2003 FIX: when (grayscale) image has indexed pixelformat, 
					// we have to convert it to RGBA

					PixelFormat pf = img0.PixelFormat;
					// Graphics.FromImage rejects indexed pixel formats, and img1 later copies
					// img0's format, so an 8bpp indexed image is replaced by its 32bpp copy and
					// the original is released.
					if (pf == PixelFormat.Format8bppIndexed)
					{
						Image imgIndexed = img0;
						img0 = UnpackIndexedImage((Bitmap) img0);
						imgIndexed.Dispose();
					}

					// determine sizes
					Size readSize = img0.Size;

					// default writeSize is = readSize
					Size writeSize = readSize;
					Size drawSize = writeSize;
					Point destPoint = new Point(0, 0);
					Point srcPoint = new Point(0, 0);
					// Both dimensions set: e.g. Original with a 900 x 600 box turns a 3000 x 2000
					// photo into 900 x 600 and a 2000 x 3000 one into 400 x 600, while Stretch
					// draws both into 900 x 600.
					if (options.size.Width != 0 && options.size.Height != 0)
					{
						if (options.aspect == Aspect.Stretch || 
							options.aspect == Aspect.Crop)
						{
							// draw in the requested size, possible extra 
							// space remains empty/transparent
							writeSize = options.size;
							drawSize = writeSize;
						}
						if (options.aspect == Aspect.Original ||
							options.aspect == Aspect.Crop)
						{
							// get factor
							float dx = (float) options.size.Width / (float) readSize.Width; 
							float dy = (float) options.size.Height / (float) readSize.Height;
							// r, the smaller factor, fits the whole image inside the box; Crop
							// instead scales by the larger factor so the image covers the box.
							float r = (dy < dx) ? dy : dx;
							if (options.aspect == Aspect.Crop)
							{
								// crop excess
								if (dy < dx)
								{
									// cut top and bottom
									destPoint.Y = (int) Math.Round((writeSize.Height - readSize.Height * dx) / 2);
									// Crop example: 2000 x 3000 into 900 x 600 has dx 0.45 above
									// dy 0.2, so the image is drawn 900 x 1350 at Y = round((600 -
									// 1350) / 2) = -375, and the canvas cuts 375 pixels from the
									// top and from the bottom.
									drawSize.Width = (int) (readSize.Width * dx);
									drawSize.Height = (int) (readSize.Height * dx);
								}
								else
								{
									// cut left and right
									destPoint.X = (int) Math.Round((writeSize.Width - readSize.Width * dy) / 2);
									// Landscape case: 3000 x 1000 into 900 x 600 has dy 0.6 above
									// dx 0.3, so it is drawn 1800 x 600 at X = round((900 - 1800)
									// / 2) = -450.
									drawSize.Width = (int) (readSize.Width * dy);
									drawSize.Height = (int) (readSize.Height * dy);
								}
							}
							else
							{
								// recalc write size
								writeSize.Width = (int) Math.Round(readSize.Width * r);
								// Math.Round rounds exact halves to the even neighbour by default,
								// so 450.5 becomes 450.
								writeSize.Height = (int) Math.Round(readSize.Height * r);
								drawSize = writeSize;
							}
						}
					}
					else if (options.size.Width != 0)
					{
						// Width only, from a custom size with height 0: Stretch keeps the original
						// height, and Original scales the height by the same factor, so 2000 x
						// 1000 at width 1000 becomes 1000 x 500.
						if (options.aspect == Aspect.Stretch ||
							options.aspect == Aspect.Crop)
						{
							// draw in the requested width, 
							// and keep height at default
							writeSize.Width = options.size.Width;
							drawSize = writeSize;
						}
						if (options.aspect == Aspect.Original ||
							options.aspect == Aspect.Crop)
						{
							// get factor
							float d = (float) options.size.Width / (float) readSize.Width; 
							if (options.aspect == Aspect.Crop)
							{
								// crop excess
								// cut top and bottom
								destPoint.Y = (int) Math.Round((writeSize.Height - readSize.Height * d) / 2);
								// With Crop the canvas is the new width by the original height,
								// and the scaled image is centred vertically: 2000 x 1000 at width
								// 1000 gives a 1000 x 1000 canvas with the 1000 x 500 image at Y =
								// 250.
								drawSize.Height = (int) (readSize.Height * d);
							}
							else
							{
								// recalc height
								writeSize.Height = (int) Math.Round(readSize.Height * d);
								drawSize = writeSize;
							}
						}
					}
					else if (options.size.Height != 0)
					{
						// Height only mirrors the width-only case with the axes swapped.
						if (options.aspect == Aspect.Stretch || 
							options.aspect == Aspect.Crop)
						{
							// draw in the requested height, 
							// and keep width at default
							writeSize.Height = options.size.Height;
							drawSize = writeSize;
						}
						if (options.aspect == Aspect.Original ||
							options.aspect == Aspect.Crop)
						{
							// get factor
							float d = (float) options.size.Height / (float) readSize.Height; 
							if (options.aspect == Aspect.Crop)
							{
								// crop excess
								// cut left and right
								destPoint.X = (int) Math.Round((writeSize.Width - readSize.Width * d) / 2);
								drawSize.Width = (int) (readSize.Width * d);
							}
							else
							{
								// recalc width
								writeSize.Width = (int) Math.Round(readSize.Width * d);
								drawSize = writeSize;
							}
						}
					}


					// create transformation matrix
					Matrix m = new Matrix();
					// Each rotation first shifts the image so that, after the appended rotation
					// about the origin, it lands in the positive quadrant; for 90 degrees a point
					// (x, y) ends up at (h - y, x), so a 900 x 600 image fills a 600 x 900 canvas.
					float angle = 0;
					if (options.rotate == RotateOption.None)
						angle = 0;
					else if (options.rotate == RotateOption.Rotate90)
					{
						m.Translate(0, -writeSize.Height);
						// The swap must come after Translate, which needs the unrotated height.
						writeSize = new Size(writeSize.Height, writeSize.Width);
						angle = 90;
					}
					else if (options.rotate == RotateOption.Rotate180)
					{
						// 180 degrees maps (x, y) to (w - x, h - y); the canvas keeps its size.
						m.Translate(-writeSize.Width, -writeSize.Height);
						angle = 180;
					}
					else if (options.rotate == RotateOption.Rotate270)
					{
						// 270 degrees maps (x, y) to (y, w - x), again on a swapped canvas.
						m.Translate(-writeSize.Width, 0);
						writeSize = new Size(writeSize.Height, writeSize.Width);
						angle = 270;
					}
					// Append applies the rotation after the translation already in m.
					m.Rotate(angle, MatrixOrder.Append);

					// build the new file name
					string writePath = BuildNewFilePath(readPath, savePath, options);

					// create new image where to draw
					img1 = new Bitmap(writeSize.Width, writeSize.Height, img0.PixelFormat);
					// img1 takes img0's pixel format, which after the unpacking step is not 8bpp
					// indexed.
					gra1 = Graphics.FromImage(img1);

					// set algorithms: to get SMOOTH, colors should vary gradually
					gra1.SmoothingMode = smoothingValues[selSmoothing.SelectedIndex];

					// resampling should be some sort of weighted average algorithm (to it should have 
					// some typical and robust character (how light contributes to eventual color)
					gra1.InterpolationMode = interpolationValues[selInterpolation.SelectedIndex];
					// Smoothing and interpolation come from the combos' current indexes through
					// the parallel value arrays; this transform applies only to the DrawImage
					// below.
					gra1.Transform = m;
                
					Rectangle destRect = new Rectangle(destPoint, drawSize);
					Rectangle srcRect = new Rectangle(srcPoint, readSize);
					// The whole source is scaled into destRect, and any part outside the canvas,
					// such as Crop's negative offsets, is clipped.
					gra1.DrawImage(img0, destRect, srcRect, GraphicsUnit.Pixel);

					// watermark
					m.Dispose();
					m = new Matrix();
					// Resetting to identity draws the watermark in the final, rotated canvas
					// coordinates, so it stays upright and is placed within the swapped writeSize.
					gra1.Transform = m;
					// The slider value is inverted into alpha: 0 gives 255 (opaque), 255 gives 0
					// (invisible), and the default 100 gives 155.
					int transparency = 255 - options.watermark.transparency;
					Point wmkMargin = new Point(options.watermark.marginH, options.watermark.marginV);
					if (options.watermark.type == WatermarkType.Text)
					{
						SizeF measured = gra1.MeasureString(options.watermark.text, options.watermark.font);
						// Truncating and adding one makes the box at least as large as the
						// measured size, e.g. 87.4 x 15.9 becomes 88 x 16, so the text fits its
						// layout rectangle.
						Size wmkTextSize = new Size((int)(measured.Width) + 1, (int)(measured.Height) + 1);
						Point wmkPos = GetWatermarkPosition(writeSize, wmkMargin, wmkTextSize, options.watermark.position);
						if (options.watermark.shadow)
						{
							// The shadow is black with the same alpha, offset 2 pixels right and
							// down, and drawn first so the text covers it.
							Point wmkPos1 = new Point(wmkPos.X + 2, wmkPos.Y + 2);
							SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(transparency, 0, 0, 0));
							gra1.DrawString(options.watermark.text, options.watermark.font,
								shadowBrush, new Rectangle(wmkPos1, wmkTextSize));
							shadowBrush.Dispose();
						}
						SolidBrush textBrush = new SolidBrush(Color.FromArgb(transparency, options.watermark.color));
						gra1.DrawString(options.watermark.text, options.watermark.font,
							textBrush, new Rectangle(wmkPos, wmkTextSize));
						textBrush.Dispose();
					}
					else if (options.watermark.type == WatermarkType.Image)
					{
						// An empty path skips the image watermark without a message; an unreadable
						// file throws and is reported for this image.
						if (options.watermark.filePath.Length > 0)
						{
							// Alpha scale for the colour matrix, e.g. 155 / 255 ≈ 0.61.
							float wmkTrans = (float)transparency / 255.0f;

							// special drawing
							ImageAttributes attribs = new ImageAttributes();
							// Identity on red, green and blue, with the alpha entry set to
							// wmkTrans, so each watermark pixel's own alpha is multiplied by it.
							float[][] matrixItems ={
													   new float[] {1,  0,  0,  0, 0},
													   new float[] {0,  1,  0,  0, 0},
													   new float[] {0,  0,  1,  0, 0},
													   new float[] {0,  0,  0,  wmkTrans, 0},
													   new float[] {0,  0,  0,  0, 1}};
							ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
							attribs.SetColorMatrix(colorMatrix,
								ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

							// The watermark image is loaded again for every processed file and
							// drawn at its own pixel size, unscaled.
							Image img2 = Image.FromFile(options.watermark.filePath);
							Size wmkSize = img2.Size;
							Point wmkPos = GetWatermarkPosition(writeSize, wmkMargin, wmkSize, options.watermark.position);

							Rectangle rect = new Rectangle(wmkPos, wmkSize);
							gra1.DrawImage(img2, rect, 0, 0, img2.Width, img2.Height, GraphicsUnit.Pixel, attribs);
							img2.Dispose();
							attribs.Dispose();
						}
					}

					// get JPEG encoder info
					EncoderParameters encoderParams = new EncoderParameters(1);
					// Quality from the 0–100 slider, used by the JPEG encoder for compression.
					encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, options.jpegQuality);

					// get codec suitable for selected format encoding to be able to properly save result
					ImageCodecInfo jpegCodec = GetImageCodec(options.format);
					// jpegCodec is null if no matching encoder is installed; Save then throws and
					// the file is reported. An existing file at writePath is overwritten.
					img1.Save(writePath, jpegCodec, encoderParams);
				}
				catch (Exception ex)
				{
					// Each failure becomes a row of file path and exception message, and
					// processing continues with the next file.
					ListViewItem item = this.listMessages.Items.Add(readPath);
					item.SubItems.Add(ex.Message);
				}
				finally
				{
					// Disposed in reverse order of creation; disposing img0 also frees the source
					// file that Image.FromFile keeps open.
					if (gra1 != null)
						gra1.Dispose();
					if (img1 != null)
						img1.Dispose();
					if (img0 != null)
						img0.Dispose();
				}
			}
			finally
			{
				// Progress bar
				progressBar1.Value = progressBar1.Value + 1;
				// Runs even when the file failed; DoEvents repaints the bar and lets a Stop click
				// through.
				Application.DoEvents();
			}
			return n;
		}

	}
}
