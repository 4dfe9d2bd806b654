/*
 * Wizard page that subscribes to Program's Progress, UserActionRequired and FileExists events from
 * construction until Dispose. It turns them into UI: the progress bar, the status and file labels,
 * a scrolling log, an error prompt and the FileExistsForm dialog. Stop sets a flag that the next
 * Progress callback hands back as cancel. Reset clears that flag and the display before a new run,
 * and Done shows the end-of-run panel preloaded from Program.Cfg. The final-option controls write
 * their state straight back to Program.Cfg.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Third wizard page: shows the run's progress and log, answers DoConvert's questions, and
	/// offers what to do when the run has ended.
	/// </summary>
	public class PageFinish : UserControl
	{
		private IContainer components = null;
		private bool _stop;
		private Label lblTitle;
		private Label lblStatus;
		private Label lblFile;
		private ProgressBar progressBar1;
		private ListBox lstLog;
		private Panel pnlDone;
		private Label lblDone;
		private CheckBox chkExploreOutputFolder;
		private RadioButton rbStartAgain;
		private RadioButton rbClose;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribes from the static events so that Program no longer calls or holds
				// this disposed control.
				Program.Progress -= Program_Progress;
				Program.UserActionRequired -= Program_UserActionRequired;
				Program.FileExists -= Program_FileExists;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lstLog = new System.Windows.Forms.ListBox();
			this.pnlDone = new System.Windows.Forms.Panel();
			this.lblDone = new System.Windows.Forms.Label();
			this.chkExploreOutputFolder = new System.Windows.Forms.CheckBox();
			this.rbStartAgain = new System.Windows.Forms.RadioButton();
			this.rbClose = new System.Windows.Forms.RadioButton();
			this.pnlDone.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "Step 3: conversion";
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point(12, 45);
			this.lblStatus.Name = "lblStatus";
			// 
			// lblFile
			// 
			this.lblFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFile.AutoEllipsis = true;
			this.lblFile.Location = new System.Drawing.Point(12, 65);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(700, 16);
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(12, 88);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(700, 20);
			// 
			// lstLog
			// 
			this.lstLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lstLog.HorizontalScrollbar = true;
			this.lstLog.IntegralHeight = false;
			this.lstLog.Location = new System.Drawing.Point(12, 116);
			this.lstLog.Name = "lstLog";
			this.lstLog.Size = new System.Drawing.Size(700, 220);
			this.lstLog.TabIndex = 0;
			// 
			// pnlDone
			// 
			this.pnlDone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDone.Controls.Add(this.lblDone);
			this.pnlDone.Controls.Add(this.chkExploreOutputFolder);
			this.pnlDone.Controls.Add(this.rbStartAgain);
			this.pnlDone.Controls.Add(this.rbClose);
			this.pnlDone.Location = new System.Drawing.Point(12, 342);
			this.pnlDone.Name = "pnlDone";
			this.pnlDone.Size = new System.Drawing.Size(700, 100);
			this.pnlDone.Visible = false;
			// 
			// lblDone
			// 
			this.lblDone.AutoSize = true;
			this.lblDone.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDone.Location = new System.Drawing.Point(0, 4);
			this.lblDone.Name = "lblDone";
			this.lblDone.Text = "The conversion has ended. Click Finish to:";
			// 
			// chkExploreOutputFolder
			// 
			this.chkExploreOutputFolder.AutoSize = true;
			this.chkExploreOutputFolder.Location = new System.Drawing.Point(3, 26);
			this.chkExploreOutputFolder.Name = "chkExploreOutputFolder";
			this.chkExploreOutputFolder.TabIndex = 1;
			this.chkExploreOutputFolder.Text = "Open the output folder";
			this.chkExploreOutputFolder.UseVisualStyleBackColor = true;
			this.chkExploreOutputFolder.Click += new System.EventHandler(this.finalOptions_Click);
			// 
			// rbStartAgain
			// 
			this.rbStartAgain.AutoSize = true;
			this.rbStartAgain.Location = new System.Drawing.Point(3, 50);
			this.rbStartAgain.Name = "rbStartAgain";
			this.rbStartAgain.TabIndex = 2;
			this.rbStartAgain.Text = "Start again";
			this.rbStartAgain.UseVisualStyleBackColor = true;
			this.rbStartAgain.Click += new System.EventHandler(this.finalOptions_Click);
			// 
			// rbClose
			// 
			this.rbClose.AutoSize = true;
			this.rbClose.Location = new System.Drawing.Point(3, 74);
			this.rbClose.Name = "rbClose";
			this.rbClose.TabIndex = 3;
			this.rbClose.Text = "Close the program";
			this.rbClose.UseVisualStyleBackColor = true;
			this.rbClose.Click += new System.EventHandler(this.finalOptions_Click);
			// 
			// PageFinish
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.lstLog);
			this.Controls.Add(this.pnlDone);
			this.Name = "PageFinish";
			this.Size = new System.Drawing.Size(724, 445);
			this.pnlDone.ResumeLayout(false);
			this.pnlDone.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public PageFinish()
		{
			InitializeComponent();
			// DoConvert raises these events without a null check.
			Program.Progress += Program_Progress;
			Program.UserActionRequired += Program_UserActionRequired;
			Program.FileExists += Program_FileExists;
		}

		/// <summary>
		/// Asks the running conversion to stop at its next progress step.
		/// </summary>
		public void Stop()
		{
			_stop = true;
		}

		/// <summary>
		/// Shows that the run has ended, with the choices MainForm reads when Finish is clicked.
		/// </summary>
		public void Done()
		{
			chkExploreOutputFolder.Checked = Program.Cfg.ExploreOutputFolder;
			rbStartAgain.Checked = (Program.Cfg.FinalAction == FinalActions.StartAgain);
			// rbClose is checked for every FinalAction other than StartAgain.
			rbClose.Checked = !rbStartAgain.Checked;
			pnlDone.Visible = true;
		}

		public void Reset()
		{
			_stop = false;
			lstLog.Items.Clear();
			progressBar1.Value = 0;
			lblStatus.Text = "";
			lblFile.Text = "";
			pnlDone.Visible = false;
		}

		private void Program_Progress(double progress, string status, string currentJobInputDocPath, ref bool cancel)
		{
			// The cast truncates, so 42.7 shows 42 on the bar while the label's {0:0} rounds it to
			// 43. A value outside the bar's 0 to 100 range makes the Value setter throw.
			progressBar1.Value = (int)progress;
			lblStatus.Text = string.Format("{0:0}% {1}", progress, status);
			lblFile.Text = currentJobInputDocPath;
			// Trim drops the trailing space when the path is empty.
			lstLog.Items.Add((lblStatus.Text + " " + currentJobInputDocPath).Trim());
			lstLog.TopIndex = lstLog.Items.Count - 1;
			// Lets Cancel reach Stop while the conversion runs on the UI thread.
			Application.DoEvents();
			if (_stop)
			{
				cancel = true;
			}
		}

		private void Program_UserActionRequired(string inputDocPath, Exception e, ref bool cancel)
		{
			lstLog.Items.Add("Error: " + inputDocPath + ": " + e.Message);
			if (MessageBox.Show("Failed to convert \"" + inputDocPath + "\":\n" + e.Message + "\n\nClick OK to go on with the next file, or Cancel to stop.",
				"Spreadsheet Tools", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
			{
				cancel = true;
			}
		}

		private void Program_FileExists(string path, ref FileExistsAction action)
		{
			using (FileExistsForm form = new FileExistsForm(path))
			{
				form.ShowDialog(this);
				// If the dialog was closed without a button, this is FileExistsForm's default,
				// Abort.
				action = form.Action;
			}
		}

		private void finalOptions_Click(object sender, EventArgs e)
		{
			Program.Cfg.ExploreOutputFolder = chkExploreOutputFolder.Checked;
			Program.Cfg.FinalAction = rbStartAgain.Checked ? FinalActions.StartAgain : FinalActions.Close;
		}
	}
}
