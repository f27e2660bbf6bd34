/*
 * Shows a dialog with two read-only grids, one listing the loaded plugins and one listing their
 * methods, plus trace-file and exception-display settings. The settings live in the registry key
 * returned by ComPlugin.GetSettingsRegKey. Load reads those settings and builds one DataTable from
 * maPlugins and one from maMethods. It binds each table to the grids through a DataView sorted by
 * name. Because the views are sorted, the selected grid row is mapped back to its table row, whose
 * index matches the plugin's position in maPlugins. A startup timer brings the form to the front
 * once after it appears.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DotNet2FMInterface
{
	internal class PreferencesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Its DialogResult is Cancel, and it is both AcceptButton and CancelButton, so Enter, Esc
		/// and a click all close the dialog the same way.
		/// </summary>
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblCopyrightWarning;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabAWP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtAppTitle;
		private System.Windows.Forms.TextBox txtAppDescription;
		private System.Windows.Forms.TextBox txtAppVersion;
		private System.Windows.Forms.TextBox txtAppCopyright;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtAppDate;
		private System.Windows.Forms.TabPage tabPlugins;
		private System.Windows.Forms.TabPage tabMethods;
		private System.Windows.Forms.DataGrid dgMethods;
		private System.Windows.Forms.DataGrid dgPlugins;
		private System.Windows.Forms.Button btnPreferences;
		private System.Windows.Forms.GroupBox grp1;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Label lblRegToCompany;
		private System.Windows.Forms.Label lblNotRegistered1;
		private System.Windows.Forms.LinkLabel lblNotRegistered2;
		private System.Windows.Forms.Button btnBrowseTraceFile;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtTraceFile;
		private System.Windows.Forms.CheckBox cbDisplayExceptions;
		private System.Windows.Forms.Label lblRegToEMail;
		/// <summary>
		/// Expected to hold IPlugin and LoadedMethod items; the foreach loops in Load cast each
		/// element and throw on any other type.
		/// </summary>
		private ArrayList maPlugins, maMethods;
        public ComPlugin ComPlugin;
		private System.Windows.Forms.Label lblRegVersion;
		private System.Windows.Forms.Timer tmrStartup;
		
		public PreferencesForm(ArrayList aPlugins, ArrayList aMethods)
		{
			Application.EnableVisualStyles();
			// Keeps references to the caller's lists, so plugin row indices must stay aligned with
			// maPlugins while the form is open.
			maPlugins = aPlugins;
			maMethods = aMethods;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.lblCopyrightWarning = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabAWP = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbDisplayExceptions = new System.Windows.Forms.CheckBox();
			this.txtTraceFile = new System.Windows.Forms.TextBox();
			this.btnBrowseTraceFile = new System.Windows.Forms.Button();
			this.grp1 = new System.Windows.Forms.GroupBox();
			this.lblNotRegistered2 = new System.Windows.Forms.LinkLabel();
			this.btnRegister = new System.Windows.Forms.Button();
			this.lblNotRegistered1 = new System.Windows.Forms.Label();
			this.lblRegToEMail = new System.Windows.Forms.Label();
			this.lblRegToCompany = new System.Windows.Forms.Label();
			this.lblRegVersion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtAppTitle = new System.Windows.Forms.TextBox();
			this.txtAppDescription = new System.Windows.Forms.TextBox();
			this.txtAppVersion = new System.Windows.Forms.TextBox();
			this.txtAppCopyright = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtAppDate = new System.Windows.Forms.TextBox();
			this.tabPlugins = new System.Windows.Forms.TabPage();
			this.btnPreferences = new System.Windows.Forms.Button();
			this.dgPlugins = new System.Windows.Forms.DataGrid();
			this.tabMethods = new System.Windows.Forms.TabPage();
			this.dgMethods = new System.Windows.Forms.DataGrid();
			this.tmrStartup = new System.Windows.Forms.Timer(this.components);
			this.tabControl1.SuspendLayout();
			this.tabAWP.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grp1.SuspendLayout();
			this.tabPlugins.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgPlugins)).BeginInit();
			this.tabMethods.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgMethods)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(430, 312);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "Close";
			// 
			// lblCopyrightWarning
			// 
			this.lblCopyrightWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCopyrightWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCopyrightWarning.Location = new System.Drawing.Point(8, 312);
			this.lblCopyrightWarning.Name = "lblCopyrightWarning";
			this.lblCopyrightWarning.Size = new System.Drawing.Size(398, 56);
			this.lblCopyrightWarning.TabIndex = 12;
			this.lblCopyrightWarning.Text = resources.GetString("lblCopyrightWarning.Text");
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabAWP);
			this.tabControl1.Controls.Add(this.tabPlugins);
			this.tabControl1.Controls.Add(this.tabMethods);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(494, 296);
			this.tabControl1.TabIndex = 13;
			// 
			// tabAWP
			// 
			this.tabAWP.Controls.Add(this.groupBox1);
			this.tabAWP.Controls.Add(this.grp1);
			this.tabAWP.Controls.Add(this.label1);
			this.tabAWP.Controls.Add(this.txtAppTitle);
			this.tabAWP.Controls.Add(this.txtAppDescription);
			this.tabAWP.Controls.Add(this.txtAppVersion);
			this.tabAWP.Controls.Add(this.txtAppCopyright);
			this.tabAWP.Controls.Add(this.label2);
			this.tabAWP.Controls.Add(this.txtAppDate);
			this.tabAWP.Location = new System.Drawing.Point(4, 22);
			this.tabAWP.Name = "tabAWP";
			this.tabAWP.Size = new System.Drawing.Size(486, 270);
			this.tabAWP.TabIndex = 0;
			this.tabAWP.Text = "DotNet2FM Plugin";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.cbDisplayExceptions);
			this.groupBox1.Controls.Add(this.txtTraceFile);
			this.groupBox1.Controls.Add(this.btnBrowseTraceFile);
			this.groupBox1.Location = new System.Drawing.Point(8, 200);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(472, 64);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Trace File";
			// 
			// cbDisplayExceptions
			// 
			this.cbDisplayExceptions.Location = new System.Drawing.Point(8, 40);
			this.cbDisplayExceptions.Name = "cbDisplayExceptions";
			this.cbDisplayExceptions.Size = new System.Drawing.Size(144, 16);
			this.cbDisplayExceptions.TabIndex = 17;
			this.cbDisplayExceptions.Text = "Display Exceptions";
			this.cbDisplayExceptions.CheckedChanged += new System.EventHandler(this.cbDisplayExceptions_CheckedChanged);
			// 
			// txtTraceFile
			// 
			this.txtTraceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTraceFile.Location = new System.Drawing.Point(8, 16);
			this.txtTraceFile.Name = "txtTraceFile";
			this.txtTraceFile.Size = new System.Drawing.Size(368, 20);
			this.txtTraceFile.TabIndex = 15;
			// 
			// btnBrowseTraceFile
			// 
			this.btnBrowseTraceFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseTraceFile.Location = new System.Drawing.Point(392, 16);
			this.btnBrowseTraceFile.Name = "btnBrowseTraceFile";
			this.btnBrowseTraceFile.Size = new System.Drawing.Size(72, 23);
			this.btnBrowseTraceFile.TabIndex = 16;
			this.btnBrowseTraceFile.Text = "Browse...";
			this.btnBrowseTraceFile.Click += new System.EventHandler(this.btnBrowseTraceFile_Click);
			// 
			// grp1
			// 
			this.grp1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.grp1.Controls.Add(this.lblNotRegistered2);
			this.grp1.Controls.Add(this.btnRegister);
			this.grp1.Controls.Add(this.lblNotRegistered1);
			this.grp1.Controls.Add(this.lblRegToEMail);
			this.grp1.Controls.Add(this.lblRegToCompany);
			this.grp1.Controls.Add(this.lblRegVersion);
			this.grp1.Location = new System.Drawing.Point(248, 56);
			this.grp1.Name = "grp1";
			this.grp1.Size = new System.Drawing.Size(232, 144);
			this.grp1.TabIndex = 14;
			this.grp1.TabStop = false;
			this.grp1.Text = "This software is registered to:";
            // 
            // lblNotRegistered2
            // 
            this.lblNotRegistered2.LinkArea = new System.Windows.Forms.LinkArea(69, 24);
            this.lblNotRegistered2.Location = new System.Drawing.Point(8, 40);
			this.lblNotRegistered2.Name = "lblNotRegistered2";
			this.lblNotRegistered2.Size = new System.Drawing.Size(208, 72);
			this.lblNotRegistered2.TabIndex = 4;
            this.lblNotRegistered2.TabStop = true;
            this.lblNotRegistered2.Text = "This software will run for one hour at a time. Please register it at http://www.maker.example for unlimited usage and this dialog will stop appear at startup.";
			this.lblNotRegistered2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNotRegistered2.UseCompatibleTextRendering = true;
			this.lblNotRegistered2.Visible = false;
			this.lblNotRegistered2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblNotRegistered2_LinkClicked);
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(152, 112);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(72, 23);
			this.btnRegister.TabIndex = 0;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// lblNotRegistered1
			// 
			this.lblNotRegistered1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotRegistered1.Location = new System.Drawing.Point(8, 16);
			this.lblNotRegistered1.Name = "lblNotRegistered1";
			this.lblNotRegistered1.Size = new System.Drawing.Size(216, 16);
			this.lblNotRegistered1.TabIndex = 2;
			this.lblNotRegistered1.Text = "This software is not registered!";
			this.lblNotRegistered1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblRegToEMail
			// 
			this.lblRegToEMail.Location = new System.Drawing.Point(8, 32);
			this.lblRegToEMail.Name = "lblRegToEMail";
			this.lblRegToEMail.Size = new System.Drawing.Size(216, 23);
			this.lblRegToEMail.TabIndex = 1;
			this.lblRegToEMail.Text = "EMail";
			this.lblRegToEMail.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblRegToCompany
			// 
			this.lblRegToCompany.Location = new System.Drawing.Point(8, 56);
			this.lblRegToCompany.Name = "lblRegToCompany";
			this.lblRegToCompany.Size = new System.Drawing.Size(216, 23);
			this.lblRegToCompany.TabIndex = 1;
			this.lblRegToCompany.Text = "Company";
			this.lblRegToCompany.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblRegVersion
			// 
			this.lblRegVersion.Location = new System.Drawing.Point(8, 80);
			this.lblRegVersion.Name = "lblRegVersion";
			this.lblRegVersion.Size = new System.Drawing.Size(216, 23);
			this.lblRegVersion.TabIndex = 1;
			this.lblRegVersion.Text = "Version";
			this.lblRegVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(310, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "Version:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtAppTitle
			// 
			this.txtAppTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppTitle.BackColor = System.Drawing.SystemColors.Control;
			this.txtAppTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtAppTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtAppTitle.Location = new System.Drawing.Point(8, 8);
			this.txtAppTitle.Name = "txtAppTitle";
			this.txtAppTitle.ReadOnly = true;
			this.txtAppTitle.Size = new System.Drawing.Size(286, 16);
			this.txtAppTitle.TabIndex = 7;
			this.txtAppTitle.Text = "DotNet2FM Plugin";
			// 
			// txtAppDescription
			// 
			this.txtAppDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppDescription.BackColor = System.Drawing.SystemColors.Control;
			this.txtAppDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtAppDescription.Location = new System.Drawing.Point(8, 72);
			this.txtAppDescription.Multiline = true;
			this.txtAppDescription.Name = "txtAppDescription";
			this.txtAppDescription.ReadOnly = true;
			this.txtAppDescription.Size = new System.Drawing.Size(232, 128);
			this.txtAppDescription.TabIndex = 13;
			this.txtAppDescription.Text = "Brought to you by:\r\ncalsaRen AB\r\nSample Street 1\r\n000 00 Sampletown\r\nTe" +
				"l +00 00 000 00 00\r\nmail info@maker.example";
			// 
			// txtAppVersion
			// 
			this.txtAppVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppVersion.BackColor = System.Drawing.SystemColors.Control;
			this.txtAppVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtAppVersion.Location = new System.Drawing.Point(366, 8);
			this.txtAppVersion.Name = "txtAppVersion";
			this.txtAppVersion.ReadOnly = true;
			this.txtAppVersion.Size = new System.Drawing.Size(112, 13);
			this.txtAppVersion.TabIndex = 9;
			this.txtAppVersion.Text = "1.5.0";
			// 
			// txtAppCopyright
			// 
			this.txtAppCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppCopyright.BackColor = System.Drawing.SystemColors.Control;
			this.txtAppCopyright.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtAppCopyright.Location = new System.Drawing.Point(8, 40);
			this.txtAppCopyright.Name = "txtAppCopyright";
			this.txtAppCopyright.ReadOnly = true;
			this.txtAppCopyright.Size = new System.Drawing.Size(470, 13);
			this.txtAppCopyright.TabIndex = 12;
			this.txtAppCopyright.Text = "Copyright © 2006 calsaRen AB.";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(310, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.TabIndex = 10;
			this.label2.Text = "Datum:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtAppDate
			// 
			this.txtAppDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppDate.BackColor = System.Drawing.SystemColors.Control;
			this.txtAppDate.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtAppDate.Location = new System.Drawing.Point(366, 24);
			this.txtAppDate.Name = "txtAppDate";
			this.txtAppDate.ReadOnly = true;
			this.txtAppDate.Size = new System.Drawing.Size(112, 13);
			this.txtAppDate.TabIndex = 11;
			this.txtAppDate.Text = "2007-06-28";
			// 
			// tabPlugins
			// 
			this.tabPlugins.Controls.Add(this.btnPreferences);
			this.tabPlugins.Controls.Add(this.dgPlugins);
			this.tabPlugins.Location = new System.Drawing.Point(4, 22);
			this.tabPlugins.Name = "tabPlugins";
			this.tabPlugins.Size = new System.Drawing.Size(486, 270);
			this.tabPlugins.TabIndex = 1;
			this.tabPlugins.Text = "Plugins";
			// 
			// btnPreferences
			// 
			this.btnPreferences.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPreferences.Location = new System.Drawing.Point(392, 240);
			this.btnPreferences.Name = "btnPreferences";
			this.btnPreferences.Size = new System.Drawing.Size(88, 23);
			this.btnPreferences.TabIndex = 4;
			this.btnPreferences.Text = "Preferences...";
			this.btnPreferences.Click += new System.EventHandler(this.btnPreferences_Click);
			// 
			// dgPlugins
			// 
			this.dgPlugins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgPlugins.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgPlugins.CaptionVisible = false;
			this.dgPlugins.DataMember = "";
			this.dgPlugins.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
			this.dgPlugins.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgPlugins.Location = new System.Drawing.Point(7, 7);
			this.dgPlugins.Name = "dgPlugins";
			this.dgPlugins.ParentRowsVisible = false;
			this.dgPlugins.ReadOnly = true;
			this.dgPlugins.RowHeadersVisible = false;
			this.dgPlugins.Size = new System.Drawing.Size(472, 225);
			this.dgPlugins.TabIndex = 2;
			this.dgPlugins.CurrentCellChanged += new System.EventHandler(this.dgPlugins_CurrentCellChanged);
			// 
			// tabMethods
			// 
			this.tabMethods.Controls.Add(this.dgMethods);
			this.tabMethods.Location = new System.Drawing.Point(4, 22);
			this.tabMethods.Name = "tabMethods";
			this.tabMethods.Size = new System.Drawing.Size(486, 270);
			this.tabMethods.TabIndex = 2;
			this.tabMethods.Text = "Methods";
			// 
			// dgMethods
			// 
			this.dgMethods.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgMethods.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgMethods.CaptionVisible = false;
			this.dgMethods.DataMember = "";
			this.dgMethods.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
			this.dgMethods.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgMethods.Location = new System.Drawing.Point(7, 7);
			this.dgMethods.Name = "dgMethods";
			this.dgMethods.ParentRowsVisible = false;
			this.dgMethods.ReadOnly = true;
			this.dgMethods.RowHeadersVisible = false;
			this.dgMethods.Size = new System.Drawing.Size(472, 257);
			this.dgMethods.TabIndex = 2;
			// 
			// tmrStartup
			// 
			this.tmrStartup.Tick += new System.EventHandler(this.tmrStartup_Tick);
			// 
			// PreferencesForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(512, 366);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.lblCopyrightWarning);
			this.Controls.Add(this.btnOK);
			this.MinimizeBox = false;
			this.Name = "PreferencesForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DotNet2FM Plugin";
			this.Load += new System.EventHandler(this.PreferencesForm_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabAWP.ResumeLayout(false);
			this.tabAWP.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.grp1.ResumeLayout(false);
			this.tabPlugins.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgPlugins)).EndInit();
			this.tabMethods.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgMethods)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void PreferencesForm_Load(object sender, System.EventArgs e)
		{
			lblNotRegistered2.Links.Clear();
			// Replaces the designer's link over the same 24 characters starting at 69 with one
			// that carries LinkData, which the LinkClicked handler needs before it will start
			// anything.
			lblNotRegistered2.Links.Add(69, 24, "http://www.maker.example");
			tmrStartup.Enabled = true;

			// A missing TraceFile value yields an empty path.
			txtTraceFile.Text = (string)ComPlugin.GetSettingsRegKey(true).GetValue("TraceFile", "");
			// A missing value defaults to 1, so the box starts checked. Setting Checked here can
			// raise CheckedChanged, which writes the value back to the registry.
			cbDisplayExceptions.Checked = (0 != (int)ComPlugin.GetSettingsRegKey(true).GetValue("DisplayExceptions", 1));
			UpdateRegisterInfo();
			DataTable dt = new DataTable("Assembly Plugins");
			dt.Columns.Add("Assembly");
			dt.Columns.Add("Plugin");
			dt.Columns.Add("Plugin ID");
			dt.Columns.Add("Method Base");
			dt.Columns.Add("Method Count");
			dt.Columns.Add("Can Idle");
			dt.Columns.Add("Can Preferences");
			foreach (IPlugin plugin in maPlugins)
			{
				DataRow dr = dt.NewRow();
				dr["Assembly"] = plugin.GetType().Assembly.FullName;
				dr["Plugin"] = plugin.GetType().FullName;
				dr["Plugin ID"] = plugin.PluginID;
				dr["Method Base"] = plugin.MethodBase;
				dr["Method Count"] = plugin.MethodCount;
				dr["Can Idle"] = plugin.CanIdle;
				dr["Can Preferences"] = plugin.CanPreferences;
				// Rows are added in list order, so table row i describes maPlugins[i];
				// CurrentPluginIndex relies on this.
				dt.Rows.Add(dr);
			}
			DataView dv = new DataView(dt);
			dv.Sort = "Plugin";
			dgPlugins.DataSource = dv;
			
			dt = new DataTable("Assembly Plugin Methods");
			dt.Columns.Add("Assembly");
			dt.Columns.Add("Plugin");
			dt.Columns.Add("Plugin ID");
			dt.Columns.Add("Method ID");
			dt.Columns.Add("Prototype");
			dt.Columns.Add("Min Args");
			dt.Columns.Add("Max Args");
			foreach (LoadedMethod method in maMethods)
			{
				DataRow dr = dt.NewRow();
				dr["Assembly"] = method.Assembly.FullName;
				dr["Plugin"] = method.Plugin.GetType().FullName;
				dr["Plugin ID"] = method.Plugin.PluginID;
				dr["Method ID"] = method.MethodInfo.MethodID;
				dr["Prototype"] = method.MethodInfo.Prototype;
				dr["Min Args"] = method.MethodInfo.MinArgs;
				dr["Max Args"] = method.MethodInfo.MaxArgs;
				dt.Rows.Add(dr);
			}
			dv = new DataView(dt);
			dv.Sort = "Prototype";
			dgMethods.DataSource = dv;
			// Runs after binding so the Preferences button reflects the initially current row.
			EnableButtons();
		}

		/// <summary>
		/// Always sets the same fixed state, without reading any stored data. It hides the e-mail
		/// label, the not-registered labels and Register, and shows the company and version labels
		/// with fixed texts.
		/// </summary>
		private void UpdateRegisterInfo()
		{
			lblRegToEMail.Visible = false;
			lblRegToCompany.Visible = true;
			lblRegVersion.Visible = true;
			btnRegister.Visible = false;
			lblNotRegistered1.Visible = false;
			lblNotRegistered2.Visible = false;
			lblRegVersion.Text = "Client Version";
			lblRegToEMail.Text = "Unlimited";
			lblRegToCompany.Text = "Unlimited";
		}

		/// <summary>
		/// Returns -1 when the grid is unbound or the row is out of range.
		/// </summary>
		private int CurrentPluginIndex()
		{
			int nRow = dgPlugins.CurrentCell.RowNumber;
			DataView dv = dgPlugins.DataSource as DataView;
			if (dv == null || nRow < 0 || nRow >= dv.Count)
				return -1;
			// Maps a sorted view row to its table row. For example, if maPlugins holds Zeta then
			// Alpha, sorting puts Alpha at grid row 0, and dv[0].Row is table row 1, which is
			// maPlugins[1].
			return dv.Table.Rows.IndexOf(dv[nRow].Row);
		}
		
		private void EnableButtons()
		{
			int nIndex = CurrentPluginIndex();
			// Bounds-checks the index before casting, because -1 means no valid row.
			if (nIndex >= 0 && nIndex < maPlugins.Count)
				btnPreferences.Enabled = ((IPlugin)maPlugins[nIndex]).CanPreferences;
			else
				btnPreferences.Enabled = false;
		}

		private void dgPlugins_CurrentCellChanged(object sender, System.EventArgs e)
		{
			EnableButtons();
		}

		private void btnPreferences_Click(object sender, System.EventArgs e)
		{
			int nIndex = CurrentPluginIndex();
			if (nIndex >= 0 && nIndex < maPlugins.Count)
			{
				IPlugin plugin = (IPlugin)maPlugins[nIndex];
				// CanPreferences is read again inside try because plugin code may throw.
				// Exceptions are traced instead of reaching the UI, and a throw leaves the flag
				// false.
				bool bCanPreferences = false;
				try
				{
					bCanPreferences = plugin.CanPreferences;
				}
				catch (Exception ex)
				{
                    ComPlugin.Trace(TraceLevel.Error, ex, "Exception when calling CanPreferences for plugin: {0}", plugin.PluginID);
				}
				if (bCanPreferences)
				{
					try
					{
						plugin.Preferences();
					}
					catch (Exception ex)
					{
                        ComPlugin.Trace(TraceLevel.Error, ex, "Exception when calling Preferences for plugin: {0}", plugin.PluginID);
					}
				}
			}
		}

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			RegisterForm regForm = new RegisterForm();
			regForm.ShowDialog();
			// Refreshes the labels whatever the dialog returned.
			UpdateRegisterInfo();
		}

		private void lblNotRegistered2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Links without string data, such as the designer's original link, are ignored.
            if (!(e.Link.LinkData is string)) return;
            string sProcess = (string)e.Link.LinkData;
			System.Diagnostics.Process.Start(sProcess);
		}

		private void btnBrowseTraceFile_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = "txt";
			saveFileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			saveFileDialog.FilterIndex = 1;
			// Prefills the dialog with the current path. Only OK updates the text box and the
			// registry; cancelling changes neither.
			saveFileDialog.FileName = txtTraceFile.Text;
			if (DialogResult.OK == saveFileDialog.ShowDialog(this))
			{
				txtTraceFile.Text = saveFileDialog.FileName;
				ComPlugin.GetSettingsRegKey(true).SetValue("TraceFile", saveFileDialog.FileName);
            }
		}

		private void cbDisplayExceptions_CheckedChanged(object sender, System.EventArgs e)
		{
			// Stored as 1 or 0, the same encoding that Load reads back.
			ComPlugin.GetSettingsRegKey(true).SetValue("DisplayExceptions", cbDisplayExceptions.Checked ? 1 : 0);
		}

		private void tmrStartup_Tick(object sender, System.EventArgs e)
		{
			// Activates the form once and then disables the timer, so later ticks do nothing.
			Activate();
			tmrStartup.Enabled = false;
		}
	}
}
