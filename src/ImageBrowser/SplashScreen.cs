using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ImageBrowser
{
	/// <summary>
	/// Splash window. It runs on a thread of its own, because frmMain_Load waits on the main
	/// thread until it may close; a click on it sets frmMain.bStopSplash.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form
	{
		private static SplashScreen splash;
		private static Thread splashThread;
		private static ManualResetEvent splashShown = new ManualResetEvent(false);
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblDescription;

		public SplashScreen()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(24, 32);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(312, 40);
			this.lblProduct.TabIndex = 0;
			this.lblProduct.Text = "zenvatec";
			this.lblProduct.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(24, 88);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(312, 40);
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = "Image Browser and Image Processing Wizard. Loading...";
			this.lblDescription.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// SplashScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblDescription);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "zenvatec";
			this.TopMost = true;
			this.Click += new System.EventHandler(this.SplashScreen_Click);
			this.Shown += new System.EventHandler(this.SplashScreen_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Returns once the splash is built and painted, so that no other form is built while
		/// its thread draws text.
		/// </summary>
		public static void ShowSplashScreen()
		{
			splashShown.Reset();
			splashThread = new Thread(new ThreadStart(SplashThreadFn));
			splashThread.SetApartmentState(ApartmentState.STA);
			splashThread.IsBackground = true;
			splashThread.Start();
			splashShown.WaitOne();
		}

		private static void SplashThreadFn()
		{
			splash = new SplashScreen();
			Application.Run(splash);
		}

		/// <summary>
		/// Closes the splash and waits for its thread; does nothing when no splash is shown.
		/// </summary>
		public static void CloseForm()
		{
			if (splash == null)
				return;
			splash.Invoke(new MethodInvoker(splash.Close));
			splashThread.Join();
			splash = null;
		}

		private void SplashScreen_Shown(object sender, System.EventArgs e)
		{
			this.Refresh();
			splashShown.Set();
		}

		private void SplashScreen_Click(object sender, System.EventArgs e)
		{
			frmMain.bStopSplash = true;
		}
	}
}
