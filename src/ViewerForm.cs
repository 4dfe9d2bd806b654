/*
 * Shows one spreadsheet file in a SpreadsheetView that fills the window, and keeps the window's
 * placement in Program.Cfg. The constructor opens the file first, so a file that cannot be shown
 * throws before any placement is read; it then restores the saved bounds and maximized flag, and
 * the two handlers write them back as the user moves or resizes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// The window around SpreadsheetView; its placement is kept in Cfg the way MainForm keeps its own.
	/// </summary>
	public class ViewerForm : Form
	{
		private IContainer components = null;
		private SpreadsheetView spreadsheetView1;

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
			this.spreadsheetView1 = new Bytescout.SpreadsheetTools.SpreadsheetView();
			this.SuspendLayout();
			// 
			// spreadsheetView1
			// 
			this.spreadsheetView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spreadsheetView1.Location = new System.Drawing.Point(0, 0);
			this.spreadsheetView1.Name = "spreadsheetView1";
			this.spreadsheetView1.Size = new System.Drawing.Size(784, 562);
			this.spreadsheetView1.TabIndex = 0;
			// 
			// ViewerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.Controls.Add(this.spreadsheetView1);
			this.Name = "ViewerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Throws SpreadsheetViewException when the file cannot be opened.
		/// </summary>
		public ViewerForm(string fileName)
		{
			InitializeComponent();
			spreadsheetView1.OpenFile(fileName);
			this.Text = string.Format("{0} - {1}", Path.GetFileName(fileName), "Spreadsheet Tools");

			Rectangle bounds = Program.Cfg.ViewerPlacement;
			// Rectangle.Empty means no placement has been saved yet; the designer sets a Manual
			// start position, so the form is switched to centring on the screen instead.
			if (bounds == Rectangle.Empty)
			{
				StartPosition = FormStartPosition.CenterScreen;
			} else
			{
				Bounds = bounds;
			}
			if (Program.Cfg.IsViewerMaximized)
			{
				WindowState = FormWindowState.Maximized;
			}
			// The handlers are attached only after the saved placement is applied, so restoring it
			// does not write back into Cfg.
			SizeChanged += ViewerForm_SizeChanged;
			LocationChanged += ViewerForm_LocationChanged;
		}

		private void ViewerForm_SizeChanged(object sender, EventArgs e)
		{
			// As in MainForm: minimizing keeps the maximized flag and the normal bounds.
			if (WindowState != FormWindowState.Minimized)
			{
				Program.Cfg.IsViewerMaximized = (WindowState == FormWindowState.Maximized);
			}
			if (WindowState == FormWindowState.Normal)
			{
				// Only bounds in the normal state are stored; maximized bounds would overwrite the
				// size to return to on restore.
				Program.Cfg.ViewerPlacement = Bounds;
			}
		}

		private void ViewerForm_LocationChanged(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Normal)
			{
				Program.Cfg.ViewerPlacement = Bounds;
			}
		}
	}
}
