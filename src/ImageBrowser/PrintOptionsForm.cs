/*
 * A modal dialog for editing print margins. The caller fills the public resolution and margin
 * fields before ShowDialog. Load copies them into the label and the spin boxes. OK copies the spin
 * values back and closes with DialogResult.OK. Cancel leaves the fields exactly as the caller set
 * them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageBrowser
{
	/// <summary>
	/// Print layout: shows the printer resolution and lets the margins, in hundredths of an inch,
	/// be edited. The fields are set before ShowDialog and hold the margins after OK.
	/// </summary>
	public class PrintOptionsForm : System.Windows.Forms.Form
	{
		public int dpix;
		public int dpiy;
		public int marginTop;
		public int marginLeft;
		public int marginRight;
		public int marginBottom;
		private System.Windows.Forms.Label lblResolution;
		private System.Windows.Forms.Label lblTop;
		private System.Windows.Forms.NumericUpDown numTop;
		private System.Windows.Forms.Label lblLeft;
		private System.Windows.Forms.NumericUpDown numLeft;
		private System.Windows.Forms.Label lblRight;
		private System.Windows.Forms.NumericUpDown numRight;
		private System.Windows.Forms.Label lblBottom;
		private System.Windows.Forms.NumericUpDown numBottom;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public PrintOptionsForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblResolution = new System.Windows.Forms.Label();
			this.lblTop = new System.Windows.Forms.Label();
			this.numTop = new System.Windows.Forms.NumericUpDown();
			this.lblLeft = new System.Windows.Forms.Label();
			this.numLeft = new System.Windows.Forms.NumericUpDown();
			this.lblRight = new System.Windows.Forms.Label();
			this.numRight = new System.Windows.Forms.NumericUpDown();
			this.lblBottom = new System.Windows.Forms.Label();
			this.numBottom = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numBottom)).BeginInit();
			this.SuspendLayout();
			// 
			// lblResolution
			// 
			this.lblResolution.Location = new System.Drawing.Point(16, 16);
			this.lblResolution.Name = "lblResolution";
			this.lblResolution.Size = new System.Drawing.Size(248, 16);
			this.lblResolution.TabIndex = 0;
			// 
			// lblTop
			// 
			this.lblTop.Location = new System.Drawing.Point(16, 52);
			this.lblTop.Name = "lblTop";
			this.lblTop.Size = new System.Drawing.Size(96, 16);
			this.lblTop.TabIndex = 1;
			this.lblTop.Text = "Top margin:";
			// 
			// numTop
			// 
			this.numTop.Location = new System.Drawing.Point(120, 48);
			this.numTop.Maximum = new System.Decimal(1000);
			this.numTop.Name = "numTop";
			this.numTop.Size = new System.Drawing.Size(64, 20);
			this.numTop.TabIndex = 2;
			// 
			// lblLeft
			// 
			this.lblLeft.Location = new System.Drawing.Point(16, 80);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(96, 16);
			this.lblLeft.TabIndex = 3;
			this.lblLeft.Text = "Left margin:";
			// 
			// numLeft
			// 
			this.numLeft.Location = new System.Drawing.Point(120, 76);
			this.numLeft.Maximum = new System.Decimal(1000);
			this.numLeft.Name = "numLeft";
			this.numLeft.Size = new System.Drawing.Size(64, 20);
			this.numLeft.TabIndex = 4;
			// 
			// lblRight
			// 
			this.lblRight.Location = new System.Drawing.Point(16, 108);
			this.lblRight.Name = "lblRight";
			this.lblRight.Size = new System.Drawing.Size(96, 16);
			this.lblRight.TabIndex = 5;
			this.lblRight.Text = "Right margin:";
			// 
			// numRight
			// 
			this.numRight.Location = new System.Drawing.Point(120, 104);
			this.numRight.Maximum = new System.Decimal(1000);
			this.numRight.Name = "numRight";
			this.numRight.Size = new System.Drawing.Size(64, 20);
			this.numRight.TabIndex = 6;
			// 
			// lblBottom
			// 
			this.lblBottom.Location = new System.Drawing.Point(16, 136);
			this.lblBottom.Name = "lblBottom";
			this.lblBottom.Size = new System.Drawing.Size(96, 16);
			this.lblBottom.TabIndex = 7;
			this.lblBottom.Text = "Bottom margin:";
			// 
			// numBottom
			// 
			this.numBottom.Location = new System.Drawing.Point(120, 132);
			this.numBottom.Maximum = new System.Decimal(1000);
			this.numBottom.Name = "numBottom";
			this.numBottom.Size = new System.Drawing.Size(64, 20);
			this.numBottom.TabIndex = 8;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(104, 164);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(189, 164);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			// 
			// PrintOptionsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(280, 200);
			this.Controls.Add(this.lblResolution);
			this.Controls.Add(this.lblTop);
			this.Controls.Add(this.numTop);
			this.Controls.Add(this.lblLeft);
			this.Controls.Add(this.numLeft);
			this.Controls.Add(this.lblRight);
			this.Controls.Add(this.numRight);
			this.Controls.Add(this.lblBottom);
			this.Controls.Add(this.numBottom);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Print Options";
			this.Load += new System.EventHandler(this.PrintOptionsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numBottom)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Runs when the dialog loads, so the fields must already be set. Each margin must lie in 0
		/// to 1000, the range of the spin boxes, or setting Value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private void PrintOptionsForm_Load(object sender, System.EventArgs e)
		{
			lblResolution.Text = "Printer resolution: " + dpix.ToString() + " x " + dpiy.ToString() + " dpi";
			numTop.Value = marginTop;
			numLeft.Value = marginLeft;
			numRight.Value = marginRight;
			numBottom.Value = marginBottom;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			marginTop = (int) numTop.Value;
			marginLeft = (int) numLeft.Value;
			marginRight = (int) numRight.Value;
			marginBottom = (int) numBottom.Value;
			// The OK button has no DialogResult of its own, so this assignment is what closes the
			// dialog, after the four fields have been stored.
			this.DialogResult = DialogResult.OK;
		}
	}
}
