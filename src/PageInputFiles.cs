/*
 * Wizard page that builds the input file list. Files come from a multi-select open dialog, or from
 * a folder's top level (not its subfolders) when their extension is in the list. AddFile, Remove
 * and Clear each change Program.InputFiles and lvFiles together, which keeps them aligned by
 * index. Because of that, a selected row's index also indexes InputFiles. Column widths and the
 * last-used folders are saved to Program.Cfg.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// First wizard page: the input files. Program.InputFiles and lvFiles always hold the same
	/// files in the same order.
	/// </summary>
	public class PageInputFiles : UserControl
	{
		/// <summary>
		/// Lower-case and including the dot, to match Path.GetExtension after ToLower; for example,
		/// "Book.XLSX" gives ".xlsx" and is added.
		/// </summary>
		static readonly string[] Extensions = { ".xls", ".xlsx", ".csv", ".txt", ".ods" };

		private IContainer components = null;
		private Label lblTitle;
		internal InputFilesListView lvFiles;
		private ColumnHeader colFile;
		private ColumnHeader colFormat;
		private Button btnAddFiles;
		private Button btnAddFolder;
		private Button btnRemove;
		private Button btnClear;
		private Button btnView;
		private OpenFileDialog openFileDialog1;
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
			this.lvFiles = new Bytescout.SpreadsheetTools.InputFilesListView();
			this.colFile = new System.Windows.Forms.ColumnHeader();
			this.colFormat = new System.Windows.Forms.ColumnHeader();
			this.btnAddFiles = new System.Windows.Forms.Button();
			this.btnAddFolder = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnView = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "Step 1: select the spreadsheet files to convert";
			// 
			// lvFiles
			// 
			this.lvFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colFile, this.colFormat });
			this.lvFiles.FullRowSelect = true;
			this.lvFiles.HideSelection = false;
			this.lvFiles.Location = new System.Drawing.Point(12, 45);
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.Size = new System.Drawing.Size(580, 385);
			this.lvFiles.TabIndex = 0;
			this.lvFiles.UseCompatibleStateImageBehavior = false;
			this.lvFiles.View = System.Windows.Forms.View.Details;
			this.lvFiles.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvFiles_ColumnWidthChanged);
			this.lvFiles.DoubleClick += new System.EventHandler(this.btnView_Click);
			// 
			// colFile
			// 
			this.colFile.Text = "File";
			// 
			// colFormat
			// 
			this.colFormat.Text = "Format";
			// 
			// btnAddFiles
			// 
			this.btnAddFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddFiles.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.add1;
			this.btnAddFiles.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddFiles.Location = new System.Drawing.Point(600, 45);
			this.btnAddFiles.Name = "btnAddFiles";
			this.btnAddFiles.Size = new System.Drawing.Size(112, 25);
			this.btnAddFiles.TabIndex = 1;
			this.btnAddFiles.Text = "Add &files...";
			this.btnAddFiles.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnAddFiles.UseVisualStyleBackColor = true;
			this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
			// 
			// btnAddFolder
			// 
			this.btnAddFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddFolder.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.add2;
			this.btnAddFolder.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddFolder.Location = new System.Drawing.Point(600, 76);
			this.btnAddFolder.Name = "btnAddFolder";
			this.btnAddFolder.Size = new System.Drawing.Size(112, 25);
			this.btnAddFolder.TabIndex = 2;
			this.btnAddFolder.Text = "Add f&older...";
			this.btnAddFolder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnAddFolder.UseVisualStyleBackColor = true;
			this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemove.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.remove;
			this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnRemove.Location = new System.Drawing.Point(600, 117);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(112, 25);
			this.btnRemove.TabIndex = 3;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnClear
			// 
			this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClear.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.clear;
			this.btnClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnClear.Location = new System.Drawing.Point(600, 148);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(112, 25);
			this.btnClear.TabIndex = 4;
			this.btnClear.Text = "C&lear";
			this.btnClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// btnView
			// 
			this.btnView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnView.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.fullscreen;
			this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnView.Location = new System.Drawing.Point(600, 189);
			this.btnView.Name = "btnView";
			this.btnView.Size = new System.Drawing.Size(112, 25);
			this.btnView.TabIndex = 5;
			this.btnView.Text = "&View";
			this.btnView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnView.UseVisualStyleBackColor = true;
			this.btnView.Click += new System.EventHandler(this.btnView_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Spreadsheet files (*.xls;*.xlsx;*.csv;*.txt;*.ods)|*.xls;*.xlsx;*.csv;*.txt;*.ods|All files (*.*)|*.*";
			this.openFileDialog1.Multiselect = true;
			this.openFileDialog1.Title = "Select files to convert";
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "Select a folder with spreadsheet files";
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// PageInputFiles
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lvFiles);
			this.Controls.Add(this.btnAddFiles);
			this.Controls.Add(this.btnAddFolder);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.btnView);
			this.Name = "PageInputFiles";
			this.Size = new System.Drawing.Size(724, 445);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public PageInputFiles()
		{
			InitializeComponent();
			colFile.Width = Program.Cfg.Column1Width;
			colFormat.Width = Program.Cfg.Column2Width;
			// The command line queues its files before the window opens.
			foreach (InputFile file in Program.InputFiles)
			{
				lvFiles.Items.Add(new ListViewItem(new[] { file.path, file.format.ToString() }));
			}
		}

		/// <summary>
		/// Empties the list; Program.Reset clears Program.InputFiles.
		/// </summary>
		public void Reset()
		{
			lvFiles.Items.Clear();
		}

		private void AddFile(InputFile file)
		{
			Program.InputFiles.Add(file);
			lvFiles.Items.Add(new ListViewItem(new[] { file.path, file.format.ToString() }));
		}

		private void btnAddFiles_Click(object sender, EventArgs e)
		{
			openFileDialog1.InitialDirectory = Program.Cfg.LastUsedFolder1;
			if (openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// FileName is the first selected file, and all picked files share its folder.
			Program.Cfg.LastUsedFolder1 = Path.GetDirectoryName(openFileDialog1.FileName);
			foreach (string path in openFileDialog1.FileNames)
			{
				AddFile(new InputFile(path));
			}
		}

		private void btnAddFolder_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.SelectedPath = Program.Cfg.LastUsedFolder2;
			if (folderBrowserDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string folder = folderBrowserDialog1.SelectedPath;
			Program.Cfg.LastUsedFolder2 = folder;
			// Files are added in sorted path order. A file with no extension yields "" and is
			// skipped.
			foreach (string path in Directory.GetFiles(folder).OrderBy(path => path))
			{
				if (Extensions.Contains(Path.GetExtension(path).ToLower()))
				{
					AddFile(new InputFile(path, folder));
				}
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// Highest index first, so the indices still to remove stay valid.
			foreach (int index in lvFiles.SelectedIndices.Cast<int>().OrderByDescending(index => index).ToList())
			{
				// For example, with rows 1 and 3 selected, row 3 goes first; removing row 1 first
				// would shift row 3 to index 2.
				Program.InputFiles.RemoveAt(index);
				lvFiles.Items.RemoveAt(index);
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			Program.InputFiles.Clear();
			lvFiles.Items.Clear();
		}

		private void btnView_Click(object sender, EventArgs e)
		{
			if (lvFiles.SelectedIndices.Count == 0)
			{
				return;
			}
			ViewerForm viewer;
			try
			{
				// Only the first selected file is opened; a double-click on the list also lands
				// here.
				viewer = new ViewerForm(Program.InputFiles[lvFiles.SelectedIndices[0]].path);
			} catch (SpreadsheetViewException ex)
			{
				MessageBox.Show(ex.Message, "Spreadsheet Tools");
				return;
			}
			viewer.Show();
		}

		private void lvFiles_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			// The list has only two columns, so any other index means colFormat.
			if (e.ColumnIndex == 0)
			{
				Program.Cfg.Column1Width = colFile.Width;
			} else
			{
				Program.Cfg.Column2Width = colFormat.Width;
			}
		}
	}
}
