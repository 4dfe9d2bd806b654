/*
 * Wizard page whose three combo boxes are filled from the OutputFormat, PDF page size and PDF
 * orientation enums, then set from Program.Cfg by UpdateControls. Every control's change event
 * goes to options_Changed, which copies all seven values at once into both Program.Cfg and
 * Program's static fields. As a result, the two hold the same values after any edit. The _updating
 * flag blocks that copy while UpdateControls sets the controls one by one. Browse only sets the
 * text box and lets its TextChanged event do the saving.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Second wizard page: output folder and format. Every change goes to Program.Cfg and to the
	/// matching static field of Program, which DoConvert reads.
	/// </summary>
	public class PageOutputOptions : UserControl
	{
		private IContainer components = null;
		private bool _updating;
		private Label lblTitle;
		private Label lblOutputDirectory;
		private TextBox txtOutputDirectory;
		private Button btnBrowse;
		private Label lblOutputFormat;
		private ComboBox cmbOutputFormat;
		private Label lblPDFPageSize;
		private ComboBox cmbPDFPageSize;
		private Label lblPDFPageOrientation;
		private ComboBox cmbPDFPageOrientation;
		private CheckBox chkHTMLCreateSubfolder;
		private CheckBox chkCSVCreateSubfolder;
		private CheckBox chkTXTCreateSubfolder;
		private FolderBrowserDialog folderBrowserDialog1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblOutputDirectory = new System.Windows.Forms.Label();
			this.txtOutputDirectory = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblOutputFormat = new System.Windows.Forms.Label();
			this.cmbOutputFormat = new System.Windows.Forms.ComboBox();
			this.lblPDFPageSize = new System.Windows.Forms.Label();
			this.cmbPDFPageSize = new System.Windows.Forms.ComboBox();
			this.lblPDFPageOrientation = new System.Windows.Forms.Label();
			this.cmbPDFPageOrientation = new System.Windows.Forms.ComboBox();
			this.chkHTMLCreateSubfolder = new System.Windows.Forms.CheckBox();
			this.chkCSVCreateSubfolder = new System.Windows.Forms.CheckBox();
			this.chkTXTCreateSubfolder = new System.Windows.Forms.CheckBox();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "Step 2: choose the output folder and format";
			// 
			// lblOutputDirectory
			// 
			this.lblOutputDirectory.AutoSize = true;
			this.lblOutputDirectory.Location = new System.Drawing.Point(12, 52);
			this.lblOutputDirectory.Name = "lblOutputDirectory";
			this.lblOutputDirectory.Text = "Output folder:";
			// 
			// txtOutputDirectory
			// 
			this.txtOutputDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtOutputDirectory.Location = new System.Drawing.Point(150, 49);
			this.txtOutputDirectory.Name = "txtOutputDirectory";
			this.txtOutputDirectory.Size = new System.Drawing.Size(460, 20);
			this.txtOutputDirectory.TabIndex = 0;
			this.txtOutputDirectory.TextChanged += new System.EventHandler(this.options_Changed);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(620, 47);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(92, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "B&rowse...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblOutputFormat
			// 
			this.lblOutputFormat.AutoSize = true;
			this.lblOutputFormat.Location = new System.Drawing.Point(12, 88);
			this.lblOutputFormat.Name = "lblOutputFormat";
			this.lblOutputFormat.Text = "Output format:";
			// 
			// cmbOutputFormat
			// 
			this.cmbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOutputFormat.Location = new System.Drawing.Point(150, 85);
			this.cmbOutputFormat.Name = "cmbOutputFormat";
			this.cmbOutputFormat.Size = new System.Drawing.Size(150, 21);
			this.cmbOutputFormat.TabIndex = 2;
			this.cmbOutputFormat.SelectedIndexChanged += new System.EventHandler(this.options_Changed);
			// 
			// lblPDFPageSize
			// 
			this.lblPDFPageSize.AutoSize = true;
			this.lblPDFPageSize.Location = new System.Drawing.Point(12, 124);
			this.lblPDFPageSize.Name = "lblPDFPageSize";
			this.lblPDFPageSize.Text = "PDF page size:";
			// 
			// cmbPDFPageSize
			// 
			this.cmbPDFPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPDFPageSize.Location = new System.Drawing.Point(150, 121);
			this.cmbPDFPageSize.Name = "cmbPDFPageSize";
			this.cmbPDFPageSize.Size = new System.Drawing.Size(150, 21);
			this.cmbPDFPageSize.TabIndex = 3;
			this.cmbPDFPageSize.SelectedIndexChanged += new System.EventHandler(this.options_Changed);
			// 
			// lblPDFPageOrientation
			// 
			this.lblPDFPageOrientation.AutoSize = true;
			this.lblPDFPageOrientation.Location = new System.Drawing.Point(12, 160);
			this.lblPDFPageOrientation.Name = "lblPDFPageOrientation";
			this.lblPDFPageOrientation.Text = "PDF page orientation:";
			// 
			// cmbPDFPageOrientation
			// 
			this.cmbPDFPageOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPDFPageOrientation.Location = new System.Drawing.Point(150, 157);
			this.cmbPDFPageOrientation.Name = "cmbPDFPageOrientation";
			this.cmbPDFPageOrientation.Size = new System.Drawing.Size(150, 21);
			this.cmbPDFPageOrientation.TabIndex = 4;
			this.cmbPDFPageOrientation.SelectedIndexChanged += new System.EventHandler(this.options_Changed);
			// 
			// chkHTMLCreateSubfolder
			// 
			this.chkHTMLCreateSubfolder.AutoSize = true;
			this.chkHTMLCreateSubfolder.Location = new System.Drawing.Point(15, 200);
			this.chkHTMLCreateSubfolder.Name = "chkHTMLCreateSubfolder";
			this.chkHTMLCreateSubfolder.TabIndex = 5;
			this.chkHTMLCreateSubfolder.Text = "HTML: create a subfolder for multi-sheet output";
			this.chkHTMLCreateSubfolder.UseVisualStyleBackColor = true;
			this.chkHTMLCreateSubfolder.CheckedChanged += new System.EventHandler(this.options_Changed);
			// 
			// chkCSVCreateSubfolder
			// 
			this.chkCSVCreateSubfolder.AutoSize = true;
			this.chkCSVCreateSubfolder.Location = new System.Drawing.Point(15, 226);
			this.chkCSVCreateSubfolder.Name = "chkCSVCreateSubfolder";
			this.chkCSVCreateSubfolder.TabIndex = 6;
			this.chkCSVCreateSubfolder.Text = "CSV: create a subfolder for multi-sheet output";
			this.chkCSVCreateSubfolder.UseVisualStyleBackColor = true;
			this.chkCSVCreateSubfolder.CheckedChanged += new System.EventHandler(this.options_Changed);
			// 
			// chkTXTCreateSubfolder
			// 
			this.chkTXTCreateSubfolder.AutoSize = true;
			this.chkTXTCreateSubfolder.Location = new System.Drawing.Point(15, 252);
			this.chkTXTCreateSubfolder.Name = "chkTXTCreateSubfolder";
			this.chkTXTCreateSubfolder.TabIndex = 7;
			this.chkTXTCreateSubfolder.Text = "TXT: create a subfolder for multi-sheet output";
			this.chkTXTCreateSubfolder.UseVisualStyleBackColor = true;
			this.chkTXTCreateSubfolder.CheckedChanged += new System.EventHandler(this.options_Changed);
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "Select the output folder";
			// 
			// PageOutputOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblOutputDirectory);
			this.Controls.Add(this.txtOutputDirectory);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.lblOutputFormat);
			this.Controls.Add(this.cmbOutputFormat);
			this.Controls.Add(this.lblPDFPageSize);
			this.Controls.Add(this.cmbPDFPageSize);
			this.Controls.Add(this.lblPDFPageOrientation);
			this.Controls.Add(this.cmbPDFPageOrientation);
			this.Controls.Add(this.chkHTMLCreateSubfolder);
			this.Controls.Add(this.chkCSVCreateSubfolder);
			this.Controls.Add(this.chkTXTCreateSubfolder);
			this.Name = "PageOutputOptions";
			this.Size = new System.Drawing.Size(724, 445);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public PageOutputOptions()
		{
			InitializeComponent();
			foreach (object value in Enum.GetValues(typeof(OutputFormat)))
			{
				cmbOutputFormat.Items.Add(value);
			}
			foreach (object value in Enum.GetValues(typeof(PDFDocScout.PageSize)))
			{
				cmbPDFPageSize.Items.Add(value);
			}
			foreach (object value in Enum.GetValues(typeof(PDFDocScout.PageOrientation)))
			{
				cmbPDFPageOrientation.Items.Add(value);
			}
			// This must run after the items are added, since SelectedItem can only pick an item
			// already in the list.
			UpdateControls();
		}

		/// <summary>
		/// Sets every control, and so Program's fields, from Program.Cfg.
		/// </summary>
		public void UpdateControls()
		{
			// The handler stays quiet until every control is set, so it does not write a control's
			// old value back to Cfg before that control is read.
			_updating = true;
			txtOutputDirectory.Text = Program.Cfg.OutputDirectory;
			// SelectedItem compares the boxed enum from Cfg with the boxed items using Equals, so
			// equal enum values match.
			cmbOutputFormat.SelectedItem = Program.Cfg.OutputFormat;
			cmbPDFPageSize.SelectedItem = Program.Cfg.PDFPageSize;
			cmbPDFPageOrientation.SelectedItem = Program.Cfg.PDFPageOrientation;
			chkHTMLCreateSubfolder.Checked = Program.Cfg.HTMLCreateSubfolder;
			chkCSVCreateSubfolder.Checked = Program.Cfg.CSVCreateSubfolder;
			chkTXTCreateSubfolder.Checked = Program.Cfg.TXTCreateSubfolder;
			_updating = false;
			// This single explicit call then pushes the full, consistent set of values to Cfg and
			// Program.
			options_Changed(this, EventArgs.Empty);
		}

		private void options_Changed(object sender, EventArgs e)
		{
			if (_updating)
			{
				return;
			}
			// In each chained assignment, the control's value goes to Cfg first, and the same
			// value then goes to Program.
			Program.OutputDirectory = Program.Cfg.OutputDirectory = txtOutputDirectory.Text;
			Program.OutputFormat = Program.Cfg.OutputFormat = (OutputFormat)cmbOutputFormat.SelectedItem;
			Program.PDFPageSize = Program.Cfg.PDFPageSize = (PDFDocScout.PageSize)cmbPDFPageSize.SelectedItem;
			Program.PDFPageOrientation = Program.Cfg.PDFPageOrientation = (PDFDocScout.PageOrientation)cmbPDFPageOrientation.SelectedItem;
			Program.HTMLCreateSubfolder = Program.Cfg.HTMLCreateSubfolder = chkHTMLCreateSubfolder.Checked;
			Program.CSVCreateSubfolder = Program.Cfg.CSVCreateSubfolder = chkCSVCreateSubfolder.Checked;
			Program.TXTCreateSubfolder = Program.Cfg.TXTCreateSubfolder = chkTXTCreateSubfolder.Checked;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.SelectedPath = Program.Cfg.LastUsedFolder3;
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				Program.Cfg.LastUsedFolder3 = folderBrowserDialog1.SelectedPath;
				// Setting Text raises TextChanged, which saves the folder through options_Changed.
				txtOutputDirectory.Text = folderBrowserDialog1.SelectedPath;
			}
		}
	}
}
