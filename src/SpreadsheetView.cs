/*
 * Loads a spreadsheet file through the spreadsheet library and rebuilds the tab control around the
 * result. OpenFile does all the work: it replaces the existing tabs, sizes each grid from the
 * worksheet's used range, and copies column, row and cell formatting. The grid's style inheritance
 * lets cell styles override row styles, and row styles override column styles. Columns are then
 * labelled with letters from GetColumnName. A failure while loading or building is rethrown as a
 * SpreadsheetViewException that carries the original exception.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bytescout.Spreadsheet;

namespace Bytescout.SpreadsheetTools
{
   /// <summary>
   /// Shows the worksheets of a spreadsheet file as read-only grids, one tab per worksheet.
   /// </summary>
   public class SpreadsheetView : UserControl
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Holds the most recently loaded workbook; each OpenFile call replaces it with a new
		/// instance.
		/// </summary>
		private Bytescout.Spreadsheet.Spreadsheet xls;

		/// <summary> 
		/// Dispose of all resources used by the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so the null check keeps Dispose from
			// throwing.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds the initial layout: a tab control filling the view, holding one page with a
		/// docked panel. OpenFile clears these pages, so that page is only seen before a file is
		/// opened.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabs = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabs.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.tabPage1);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Location = new System.Drawing.Point(0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(436, 356);
			this.tabs.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.panel1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(428, 330);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Page 1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(422, 324);
			this.panel1.TabIndex = 0;
			// 
			// SpreadsheetView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabs);
			this.Name = "SpreadsheetView";
			this.Size = new System.Drawing.Size(436, 356);
			this.tabs.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public SpreadsheetView()
      { 
         InitializeComponent();
      }

      /// <summary>
      /// Chains to the default constructor so the tab control exists before OpenFile clears and
      /// refills it.
      /// </summary>
      public SpreadsheetView(String fileName):this()
      {
         OpenFile(fileName);
      }

      public void OpenFile( string fileName )
      {
         try
         {
            // Each call creates a new library object and sets its registration properties before
            // LoadFromFile.
            xls = new Bytescout.Spreadsheet.Spreadsheet();
            xls.RegistrationName = "registration@vendor.example";
            xls.RegistrationKey = "REGISTRATION-KEY-PLACEHOLDER";
            xls.LoadFromFile( fileName );
            Workbook workbook = xls.Workbook;
            // The tabs are cleared before the sheets are built, so a failure after this point
            // leaves only the tabs built so far.
            tabs.TabPages.Clear( );
            for(int i = 0; i < workbook.Worksheets.Count; i++ )
            {
               DataGridView dgv = new DataGridView();
               dgv.EnableHeadersVisualStyles = true;
               dgv.Dock = DockStyle.Fill;
               dgv.AllowUserToAddRows = false;
               dgv.AllowUserToDeleteRows = false;
               dgv.ReadOnly = true;
               // The tab is added under the sheet's name and then fetched by index i. This works
               // because the tabs were cleared and pages are appended in sheet order.
               tabs.TabPages.Add( workbook.Worksheets[i].Name );
               tabs.TabPages[i].Controls.Add( dgv );
               // UsedRangeColumnMax is a zero-based index, so one is added to get a count. For
               // example, a maximum index of 4 gives five columns, A to E.
               dgv.ColumnCount = workbook.Worksheets[i].UsedRangeColumnMax + 1;
               foreach( DataGridViewColumn dgvc in dgv.Columns )
               {
                  // Sorting is turned off so rows keep sheet order and their number headers stay
                  // correct.
                  dgvc.SortMode = DataGridViewColumnSortMode.NotSortable;
               }
               // The loop stops at the grid's last column, so a formatted column past the used
               // range is skipped.
               for(int c = 0; c <= workbook.Worksheets[i].Columns.LastFormatedColumn && c < dgv.ColumnCount; c++ )
               {
                  // The library's width is truncated to an int and used directly as the grid
                  // column width.
                  dgv.Columns[c].Width = (int) workbook.Worksheets[i].Columns[c].Width;
                  dgv.Columns[c].DefaultCellStyle.Font = workbook.Worksheets[i].Columns[c].Font;
                  dgv.Columns[c].DefaultCellStyle.ForeColor = workbook.Worksheets[i].Columns[c].FontColor;
                  // A solid fill takes the pattern fore colour. Any other pattern except None
                  // takes the back colour, and None leaves the grid's default background.
                  if( workbook.Worksheets[i].Columns[c].FillPattern == Constants.PatternStyle.Solid )
                     dgv.Columns[c].DefaultCellStyle.BackColor = workbook.Worksheets[i].Columns[c].FillPatternForeColor;
                  else if( workbook.Worksheets[i].Columns[c].FillPattern != Constants.PatternStyle.None )
                     dgv.Columns[c].DefaultCellStyle.BackColor = workbook.Worksheets[i].Columns[c].FillPatternBackColor;
               }
               // Blank rows are added above the used range so that each grid row index equals its
               // sheet row index. If UsedRangeRowMin is 2, rows 0 and 1 are blank and row 2 is the
               // first one filled.
               for(int x = 0; x < workbook.Worksheets[i].UsedRangeRowMin; x++ )
               {
                  dgv.Rows.Add();
                  dgv.Rows[x].HeaderCell.Value = (x+1).ToString();
                  dgv.Rows[x].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
               }
               // Each Rows.Add appends one row, keeping dgv.Rows[r] aligned with sheet row r,
               // which the styling lines below rely on.
               for(int r = workbook.Worksheets[i].UsedRangeRowMin; r >= 0 && r <= workbook.Worksheets[i].UsedRangeRowMax; r++ )
               {
                  // The first pass fills each cell up to the row's ColumnMax with its raw value as
                  // text, or with an empty string when the cell has no value.
                  string [] values = new string[workbook.Worksheets[i].Rows[r].ColumnMax + 1];
                  for(int c = 0; c >= 0 && c <= workbook.Worksheets[i].Rows[r].ColumnMax; c++ )
                  {
                     if(workbook.Worksheets[i].Rows[r][c].Value != null)
                        values[c] = workbook.Worksheets[i].Rows[r][c].Value.ToString();
                     else
                        values[c] = "";
                  }
                  dgv.Rows.Add( values );
                  dgv.Rows[r].Height = (int) workbook.Worksheets[i].Rows[r].Height;
                  dgv.Rows[r].DefaultCellStyle.Font = workbook.Worksheets[i].Rows[r].Font;
                  dgv.Rows[r].DefaultCellStyle.ForeColor = workbook.Worksheets[i].Rows[r].FontColor;
                  if( workbook.Worksheets[i].Rows[r].FillPattern == Constants.PatternStyle.Solid )
                     dgv.Rows[r].DefaultCellStyle.BackColor = workbook.Worksheets[i].Rows[r].FillPatternForeColor;
                  else if( workbook.Worksheets[i].Rows[r].FillPattern != Constants.PatternStyle.None )
                     dgv.Rows[r].DefaultCellStyle.BackColor = workbook.Worksheets[i].Rows[r].FillPatternBackColor;
                  // Header numbers are one-based, so sheet row 0 is shown as 1.
                  dgv.Rows[r].HeaderCell.Value = (r+1).ToString();
                  dgv.Rows[r].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                  // The second pass replaces the raw text with ValueAsExcelDisplays and applies
                  // per-cell styles, but only to cells that have a value. Empty cells keep the
                  // empty string and the row or column style.
                  if( workbook.Worksheets[i].Rows[r].IsNotEmptyCells )
                  {
                     for(int c = workbook.Worksheets[i].Rows[r].ColumnMin; c <= workbook.Worksheets[i].Rows[r].ColumnMax; c++ )
                     {
                        if( workbook.Worksheets[i].Cell( r, c ).Value != null )
                        {
                           dgv[c,r].Value = workbook.Worksheets[i].Cell( r, c ).ValueAsExcelDisplays;
                           dgv[c,r].Style.Font = workbook.Worksheets[i].Cell( r, c ).Font;
                           dgv[c,r].Style.ForeColor = workbook.Worksheets[i].Cell( r, c ).FontColor;
                           if( workbook.Worksheets[i].Cell( r, c ).FillPattern == Constants.PatternStyle.Solid )
                              dgv[c,r].Style.BackColor = workbook.Worksheets[i].Cell( r, c ).FillPatternForeColor;
                           else if( workbook.Worksheets[i].Cell( r, c ).FillPattern != Constants.PatternStyle.None )
                              dgv[c,r].Style.BackColor = workbook.Worksheets[i].Cell( r, c ).FillPatternBackColor;
                        }
                     }                     
                  }
               }
               // AutoSizeToFirstHeader sizes the row header column from the first row's header
               // only.
               dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToFirstHeader;
               for(int c = 0; c < dgv.ColumnCount; c++ )
               {
                  dgv.Columns[c].HeaderText = GetColumnName(c);
                  dgv.Columns[c].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
               }
            }
         }
         catch( System.Exception ex )
         {
            // The original exception is kept as the inner exception, and its message is appended
            // after a newline.
            throw new SpreadsheetViewException("Failed to open file: \n" + ex.Message, ex );
         }
      }
      /// <summary>
      /// Converts a zero-based column index to letters. Indexes 0 to 25 give A to Z, and larger
      /// values use two letters: the first comes from i/26 - 1 and the second from i % 26. For
      /// example, 27 gives 27/26 - 1 = 0, which is A, and 27 % 26 = 1, which is B, making AB.
      /// </summary>
      string GetColumnName( int i )
      {
         if( i < 26 )
         {
            return "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[i].ToString();
         } 
         else
         {
            string ret = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[(i/26) - 1].ToString();
            ret += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[i % 26].ToString();
            return ret;
         }
      }
   }
}
