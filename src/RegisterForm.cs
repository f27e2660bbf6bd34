/*
 * A modal dialog that takes a name, company and key and registers them. It closes with OK only
 * when one of the two registrations accepts the key. Enter triggers Register and Escape triggers
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace DotNet2FMInterface
{
	/// <summary>
	/// Registration window. It takes the name, company and key, and registers them as a client or,
	/// when the client refuses the key, as a server.
	/// </summary>
	internal class RegisterForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.TextBox txtCompany;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnCancel;

		public RegisterForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 11);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(64, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(80, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(248, 20);
			this.txtName.TabIndex = 1;
			// 
			// lblCompany
			// 
			this.lblCompany.Location = new System.Drawing.Point(8, 39);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(64, 16);
			this.lblCompany.TabIndex = 2;
			this.lblCompany.Text = "Company:";
			// 
			// txtCompany
			// 
			this.txtCompany.Location = new System.Drawing.Point(80, 36);
			this.txtCompany.Name = "txtCompany";
			this.txtCompany.Size = new System.Drawing.Size(248, 20);
			this.txtCompany.TabIndex = 3;
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(8, 67);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(64, 16);
			this.lblKey.TabIndex = 4;
			this.lblKey.Text = "Key:";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(80, 64);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(248, 20);
			this.txtKey.TabIndex = 5;
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(176, 96);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(72, 23);
			this.btnRegister.TabIndex = 6;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(256, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// RegisterForm
			// 
			this.AcceptButton = this.btnRegister;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 128);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.txtCompany);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register DotNet2FM";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Because || short-circuits, the server Register runs only when the client Register
		/// returns false. A key the client accepts is therefore never offered to the server.
		/// </summary>
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			// The key is tried as a client key first, then as a server key.
			if (DotNet2FMRegisterInfo.RegInfoClient.Register(txtName.Text, txtCompany.Text, txtKey.Text)
				|| DotNet2FMRegisterInfo.RegInfoServer.Register(txtName.Text, txtCompany.Text, txtKey.Text))
			{
				// Setting DialogResult closes the dialog and tells the caller it succeeded; after
				// the message below the dialog stays open for another try.
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(this, "The registration key is not valid.", "DotNet2FM");
			}
		}
	}
}
