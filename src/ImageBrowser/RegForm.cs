/*
 * A modal dialog that asks for an e-mail address and a product key. Register hands both to
 * frmMain.RegisterProduct and closes with OK; Close or Escape returns Cancel without storing
 * anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageBrowser
{
	/// <summary>
	/// Registration reminder shown by frmMain.CheckRegistration while the program is not
	/// registered. Register stores the e-mail address and product key; Close goes on unregistered.
	/// </summary>
	public class RegForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnClose;

		public RegForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(16, 16);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(344, 32);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "This copy of zenvatec is not registered. Please enter your e-mail address and the product key you received.";
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(16, 60);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(80, 16);
			this.lblEmail.TabIndex = 1;
			this.lblEmail.Text = "E-mail:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(104, 56);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(256, 20);
			this.txtEmail.TabIndex = 2;
			this.txtEmail.Text = "";
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(16, 92);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(80, 16);
			this.lblKey.TabIndex = 3;
			this.lblKey.Text = "Product key:";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(104, 88);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(256, 20);
			this.txtKey.TabIndex = 4;
			this.txtKey.Text = "";
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(200, 124);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.TabIndex = 5;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(285, 124);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Close";
			// 
			// RegForm
			// 
			this.AcceptButton = this.btnRegister;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(376, 160);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "zenvatec - Registration";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			// Both texts are passed as typed, even when empty. The dialog closes with OK whether
			// or not the key registers the program; the registration test still gets a second
			// reminder after this.
			frmMain.RegisterProduct(txtEmail.Text, txtKey.Text);
			this.DialogResult = DialogResult.OK;
		}
	}
}
