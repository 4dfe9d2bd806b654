/*
 * Modal dialog that reports an existing output file and records which of seven actions the user
 * picked. Each button carries its FileExistsAction in Tag, and all of them share one click handler
 * that copies that value into Action and closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Asks what to do with an output file that exists already. Closing the dialog means Abort.
	/// </summary>
	public class FileExistsForm : Form
	{
		private IContainer components = null;
		private Label lblMessage;
		private Button btnOverwrite;
		private Button btnOverwriteAll;
		private Button btnRename;
		private Button btnRenameAll;
		private Button btnSkip;
		private Button btnSkipAll;
		private Button btnAbort;

		/// <summary>
		/// Default that stays when the dialog is closed without clicking a button.
		/// </summary>
		public FileExistsAction Action = FileExistsAction.Abort;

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
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnOverwrite = new System.Windows.Forms.Button();
			this.btnOverwriteAll = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnRenameAll = new System.Windows.Forms.Button();
			this.btnSkip = new System.Windows.Forms.Button();
			this.btnSkipAll = new System.Windows.Forms.Button();
			this.btnAbort = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(410, 50);
			// 
			// btnOverwrite
			// 
			this.btnOverwrite.Location = new System.Drawing.Point(12, 70);
			this.btnOverwrite.Name = "btnOverwrite";
			this.btnOverwrite.Size = new System.Drawing.Size(100, 23);
			this.btnOverwrite.TabIndex = 0;
			this.btnOverwrite.Tag = FileExistsAction.Overwrite;
			this.btnOverwrite.Text = "&Overwrite";
			this.btnOverwrite.Click += new System.EventHandler(this.button_Click);
			// 
			// btnOverwriteAll
			// 
			this.btnOverwriteAll.Location = new System.Drawing.Point(12, 99);
			this.btnOverwriteAll.Name = "btnOverwriteAll";
			this.btnOverwriteAll.Size = new System.Drawing.Size(100, 23);
			this.btnOverwriteAll.TabIndex = 1;
			this.btnOverwriteAll.Tag = FileExistsAction.OverwriteAll;
			this.btnOverwriteAll.Text = "Overwrite &all";
			this.btnOverwriteAll.Click += new System.EventHandler(this.button_Click);
			// 
			// btnRename
			// 
			this.btnRename.Location = new System.Drawing.Point(118, 70);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(100, 23);
			this.btnRename.TabIndex = 2;
			this.btnRename.Tag = FileExistsAction.Rename;
			this.btnRename.Text = "&Rename";
			this.btnRename.Click += new System.EventHandler(this.button_Click);
			// 
			// btnRenameAll
			// 
			this.btnRenameAll.Location = new System.Drawing.Point(118, 99);
			this.btnRenameAll.Name = "btnRenameAll";
			this.btnRenameAll.Size = new System.Drawing.Size(100, 23);
			this.btnRenameAll.TabIndex = 3;
			this.btnRenameAll.Tag = FileExistsAction.RenameAll;
			this.btnRenameAll.Text = "R&ename all";
			this.btnRenameAll.Click += new System.EventHandler(this.button_Click);
			// 
			// btnSkip
			// 
			this.btnSkip.Location = new System.Drawing.Point(224, 70);
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.Size = new System.Drawing.Size(100, 23);
			this.btnSkip.TabIndex = 4;
			this.btnSkip.Tag = FileExistsAction.Skip;
			this.btnSkip.Text = "&Skip";
			this.btnSkip.Click += new System.EventHandler(this.button_Click);
			// 
			// btnSkipAll
			// 
			this.btnSkipAll.Location = new System.Drawing.Point(224, 99);
			this.btnSkipAll.Name = "btnSkipAll";
			this.btnSkipAll.Size = new System.Drawing.Size(100, 23);
			this.btnSkipAll.TabIndex = 5;
			this.btnSkipAll.Tag = FileExistsAction.SkipAll;
			this.btnSkipAll.Text = "S&kip all";
			this.btnSkipAll.Click += new System.EventHandler(this.button_Click);
			// 
			// btnAbort
			// 
			this.btnAbort.Location = new System.Drawing.Point(330, 70);
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.Size = new System.Drawing.Size(92, 23);
			this.btnAbort.TabIndex = 6;
			this.btnAbort.Tag = FileExistsAction.Abort;
			this.btnAbort.Text = "A&bort";
			this.btnAbort.Click += new System.EventHandler(this.button_Click);
			// 
			// FileExistsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnAbort;
			this.ClientSize = new System.Drawing.Size(434, 134);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnOverwrite);
			this.Controls.Add(this.btnOverwriteAll);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.btnRenameAll);
			this.Controls.Add(this.btnSkip);
			this.Controls.Add(this.btnSkipAll);
			this.Controls.Add(this.btnAbort);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileExistsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Spreadsheet Tools";
			this.ResumeLayout(false);
		}

		public FileExistsForm(string path)
		{
			InitializeComponent();
			lblMessage.Text = "The file \"" + path + "\" already exists.\nWhat do you want to do?";
		}

		private void button_Click(object sender, EventArgs e)
		{
			Action = (FileExistsAction)((Button)sender).Tag;
			Close();
		}
	}
}
