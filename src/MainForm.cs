/*
 * Runs a three-page wizard window: input files, output options, and a finish page that starts the
 * conversion. The form keeps the pages in _pages and tracks the shown one with _currentPage; each
 * navigation changes that index and then calls SetActivePage, which shows the matching page and
 * sets button states and captions. Window size, position and maximized state, along with the last
 * profile folder, are written into Program.Cfg as they change, and the config is saved when the
 * form closes. Depending on the current page, the profile button loads or saves an XML profile
 * holding the output directory and format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Bytescout.SpreadsheetTools
{
	public sealed class MainForm : Form
	{
		/// <summary>
		/// Pages in wizard order; Back and Next move _currentPage through this list.
		/// </summary>
		private readonly List<UserControl> _pages = new List<UserControl>();
		private IContainer components;
		private Panel pnlButtons;
		private Button btnProfile;
		private Button btnBack;
		private Button btnNext;
		private Button btnCancel;
		/// <summary>
		/// Starts at 0, so the wizard opens on the input files page.
		/// </summary>
		private int _currentPage;
		private readonly PageInputFiles _pageInputFiles;
		private readonly PageOutputOptions _pageOutputOptions;
		private readonly PageFinish _pageFinish;
		private LinkLabel linkLabel1;
		private OpenFileDialog openFileDialog1;
		private SaveFileDialog saveFileDialog1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Bytescout.SpreadsheetTools.MainForm));
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.btnProfile = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.linkLabel1);
			this.pnlButtons.Controls.Add(this.btnProfile);
			this.pnlButtons.Controls.Add(this.btnBack);
			this.pnlButtons.Controls.Add(this.btnNext);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 445);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(724, 47);
			this.pnlButtons.TabIndex = 0;
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(109, 17);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(206, 13);
			this.linkLabel1.TabIndex = 10;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Developers: check our Spreadsheet SDK ";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// btnProfile
			// 
			this.btnProfile.Image = global::Bytescout.SpreadsheetTools.Properties.Resources.profile;
			this.btnProfile.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnProfile.Location = new System.Drawing.Point(9, 12);
			this.btnProfile.Name = "btnProfile";
			this.btnProfile.Size = new System.Drawing.Size(94, 23);
			this.btnProfile.TabIndex = 9;
			this.btnProfile.Text = "Load profil&e";
			this.btnProfile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnProfile.UseVisualStyleBackColor = true;
			this.btnProfile.Click += new System.EventHandler(this.btnProfile_Click);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBack.Enabled = false;
			this.btnBack.Location = new System.Drawing.Point(466, 12);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(75, 23);
			this.btnBack.TabIndex = 7;
			this.btnBack.Text = "&Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnNext.Location = new System.Drawing.Point(547, 12);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 23);
			this.btnNext.TabIndex = 6;
			this.btnNext.Text = "&Next";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(640, 12);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Spreadsheet Tools profiles (*.stprofile)|*.stprofile|All files (*.*)|*.*";
			this.openFileDialog1.SupportMultiDottedExtensions = true;
			this.openFileDialog1.Title = "Select profile to load";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.stprofile";
			this.saveFileDialog1.FileName = "profile";
			this.saveFileDialog1.Filter = "Spreadsheet Tools profiles (*.stprofile)|*.stprofile|All files (*.*)|*.*";
			this.saveFileDialog1.Title = "Select profile to save to";
			// 
			// MainForm
			// 
			this.AcceptButton = this.btnNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(724, 492);
			this.Controls.Add(this.pnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(740, 530);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.pnlButtons.ResumeLayout(false);
			this.pnlButtons.PerformLayout();
			this.ResumeLayout(false);

		}

		public MainForm()
		{
			_pageInputFiles = new PageInputFiles();
			_pageOutputOptions = new PageOutputOptions();
			_pageFinish = new PageFinish();

			InitializeComponent();
			if (Application.RenderWithVisualStyles)
			{
				pnlButtons.BackColor = Color.White;
			}
			this.Text = string.Format("{0} {1}", "Spreadsheet Tools", ProductVersion);
			
			// An empty stored rectangle means no saved placement, so the window is centered;
			// otherwise the saved bounds are restored.
			Rectangle bounds = Program.Cfg.WindowPlacement;
			if (bounds == Rectangle.Empty)
			{
				StartPosition = FormStartPosition.CenterScreen;
			} else
			{
				Bounds = bounds;
			}
			if (Program.Cfg.IsMaximized)
			{
				WindowState = FormWindowState.Maximized;
			}
			// Each page fills the client area; sending pnlButtons to the back makes it dock first,
			// so the pages fill the space above it.
			_pageInputFiles.Dock = DockStyle.Fill;
			Controls.Add(_pageInputFiles);
			_pages.Add(_pageInputFiles);
			_pageOutputOptions.Dock = DockStyle.Fill;
			Controls.Add(_pageOutputOptions);
			_pages.Add(_pageOutputOptions);
			_pageFinish.Dock = DockStyle.Fill;
			Controls.Add(_pageFinish);
			_pages.Add(_pageFinish);
			pnlButtons.SendToBack();

			// These handlers are attached after the saved bounds and state are applied, so
			// restoring them does not write back into the config.
			SizeChanged += MainForm_SizeChanged;
			LocationChanged += MainForm_LocationChanged;
			Application.Idle += Application_Idle;
			SetActivePage(_pages[_currentPage]);
		}

		/// <summary>
		/// Shows only the given page and sets the buttons from its index: Back is enabled past
		/// index 0 and Next before the last page, so Next starts disabled on the finish page.
		/// </summary>
		private void SetActivePage(UserControl page)
		{
			_pageInputFiles.Visible = (page is PageInputFiles);
			_pageOutputOptions.Visible = (page is PageOutputOptions);
			_pageFinish.Visible = (page is PageFinish);
			int page_index = _pages.IndexOf(page);
			btnBack.Enabled = (page_index > 0);
			btnNext.Enabled = (page_index < (_pages.Count - 1));
			btnCancel.Enabled = true;
			if (page is PageInputFiles)
			{
				btnProfile.Visible = true;
				btnProfile.Text = "Load profil&e";
			} else if ((page is PageOutputOptions) || (page is PageFinish))
			{
				btnProfile.Visible = true;
				btnProfile.Text = "Save profil&e";
			} else
			{
				btnProfile.Visible = false;
			}
			if (page is PageOutputOptions)
			{
				btnNext.Text = "Start!";
				btnNext.Font = new Font("Tahoma", SystemFonts.DefaultFont.Size, FontStyle.Bold);
			} else
			{
				btnNext.Text = "Next";
				btnNext.Font = SystemFonts.DefaultFont;
			}
			// Reaching the finish page runs the conversion inside this call. DoEvents lets the
			// page repaint first, Back and Next stay disabled while Program.DoConvert runs, and
			// afterwards Next becomes Finish and Cancel is disabled.
			if (page is PageFinish)
			{
				Application.DoEvents();
				btnNext.Text = "Finish";
				btnNext.Enabled = false;
				btnBack.Enabled = false;
				Program.DoConvert();
				_pageFinish.Done();
				btnNext.Enabled = true;
				btnCancel.Enabled = false;
			}
			page.Focus();
		}

		/// <summary>
		/// While the input files page is shown, Next is enabled only if the list has at least one
		/// file. This runs each time the message loop goes idle and overrides the index-based value
		/// from SetActivePage.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if (_pages[_currentPage] == _pageInputFiles)
			{
				btnNext.Enabled = (_pageInputFiles.lvFiles.Items.Count != 0);
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// On the finish page Cancel stops the page's work instead of closing the form.
			if (_pages[_currentPage] == _pageFinish)
			{
				_pageFinish.Stop();
			} else
			{
				Close();
			}
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			// A missing output folder is created only if the user agrees; declining returns early,
			// so the wizard stays on the options page.
			if (_pages[_currentPage] == _pageOutputOptions)
			{
				if (!Directory.Exists(Program.OutputDirectory))
				{
					if ((MessageBox.Show("Folder \"" + Program.OutputDirectory + "\" does not exist.\nCreate this folder automatically?",
						"Spreadsheet Tools", MessageBoxButtons.YesNo) == DialogResult.Yes))
					{
						Directory.CreateDirectory(Program.OutputDirectory);
					} else
					{
						return;
					}
				}
			} else if (_pages[_currentPage] == _pageFinish)
			{
				// On the finish page Next acts as Finish: it may open the output folder through
				// the shell, then either resets everything and returns to page 0, or closes the
				// form.
				if (Program.Cfg.ExploreOutputFolder)
				{
					var process = new System.Diagnostics.Process();
					process.StartInfo.FileName = Program.OutputDirectory;
					process.StartInfo.UseShellExecute = true;
					try
					{
						process.Start();
					} catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Spreadsheet Tools");
					}
				}
				if (Program.Cfg.FinalAction == FinalActions.StartAgain)
				{
					_pageInputFiles.Reset();
					_pageFinish.Reset();
					Program.Reset();
					_currentPage = 0;
					SetActivePage(_pages[_currentPage]);
					return;
				} else
				{
					Close();
				}
			}
			// After Close on the finish page this test fails, because index 2 + 1 is not below the
			// count of 3, so the index stays put.
			if ((_currentPage + 1) < _pages.Count)
			{
				_currentPage++;
				SetActivePage(_pages[_currentPage]);
			}
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			if (_currentPage > 0)
			{
				_currentPage--;
				SetActivePage(_pages[_currentPage]);
			}
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Runs on every close, including Cancel and Finish, so placement and the last used
			// folder persist.
			Program.Cfg.Save();
		}

		private void MainForm_SizeChanged(object sender, EventArgs e)
		{
			// Bounds are stored only in the normal state, so restoring later brings back the normal
			// window size rather than the full screen or the minimized position; minimizing keeps
			// the maximized flag as it was.
			if (WindowState != FormWindowState.Minimized)
			{
				Program.Cfg.IsMaximized = (WindowState == FormWindowState.Maximized);
			}
			if (WindowState == FormWindowState.Normal)
			{
				Program.Cfg.WindowPlacement = Bounds;
			}
		}

		private void MainForm_LocationChanged(object sender, EventArgs e)
		{
			// As in MainForm_SizeChanged, only bounds in the normal state are stored.
			if (WindowState == FormWindowState.Normal)
			{
				Program.Cfg.WindowPlacement = Bounds;
			}
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var process = new System.Diagnostics.Process();
			process.StartInfo.UseShellExecute = true;
			process.StartInfo.FileName = "http://www.sdk-vendor.example/products/developer/spreadsheetsdk/spreadsheetsdk.html";
			try
			{
				process.Start();
			} catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Spreadsheet Tools");
			}
		}

		/// <summary>
		/// The same button loads a profile on the input files page and saves one on later pages,
		/// matching the caption that SetActivePage set. The finally block restores the cursor even
		/// if saving throws.
		/// </summary>
		private void btnProfile_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// Lets the wait cursor appear before the file dialog opens.
			Application.DoEvents();
			try
			{
				if ((_pages[_currentPage] == _pageOutputOptions) || (_pages[_currentPage] == _pageFinish))
				{
					SaveProfile();
				} else
				{
					try
					{
						LoadProfile();
					} catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Spreadsheet Tools");
					}
				}
			} finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void LoadProfile()
		{
			openFileDialog1.InitialDirectory = Program.Cfg.LastUsedFolder4;
			if (openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// The folder is remembered even if the chosen file then fails to load.
			Program.Cfg.LastUsedFolder4 = System.IO.Path.GetDirectoryName(openFileDialog1.FileName);
			try
			{
				XmlDocument xml = new XmlDocument();
				// With no resolver, the loader does not fetch external DTDs or entities.
				xml.XmlResolver = null;
				xml.Load(openFileDialog1.FileName);
				XmlElement root = xml.DocumentElement;
				// Only a root named Bytescout_Spreadsheet_Tools_Profile is accepted, and only
				// groups named output_options are applied; other groups are ignored.
				if ((root != null) && (root.Name == "Bytescout_Spreadsheet_Tools_Profile"))
				{
					XmlNodeList nodes = root.SelectNodes("settings_group");
					if (nodes != null)
					{
						foreach (XmlElement node in nodes)
						{
							string name = node.GetAttribute("name");
							switch (name)
							{
								case "output_options":
									GetSetting<string>(node, "OutputDirectory", Program.Cfg);
									GetSetting<OutputFormat>(node, "OutputFormat", Program.Cfg);
									break;
							}
						}
					}
					// Refreshes the options page so it shows the values just written into the
					// config.
					_pageOutputOptions.UpdateControls();
				} else
				{
					MessageBox.Show("Invalid profile.", "Spreadsheet Tools");
				}
			} catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Spreadsheet Tools");
			}
		}

		/// <summary>
		/// Finds the setting element with the matching name attribute and stores its parsed text in
		/// config.options under that name. A missing node leaves the option unchanged, and any
		/// exception from parsing or storing is swallowed.
		/// </summary>
		private void GetSetting<T>(XmlNode parent, string name, Config config)
		{
			XmlNode node = parent.SelectSingleNode("setting[@name='" + name + "']");
			if (node != null)
			{
				try
				{
					config.options[name] = Utils.FromStr<T>(node.InnerText);
				} catch
				{
				}
			}
		}

		/// <summary>
		/// Writes one setting element whose text is Utils.ToStr(value), the form GetSetting parses
		/// back.
		/// </summary>
		private void AddSetting(XmlDocument doc, XmlNode parent, string name, object value)
		{
			XmlElement node = doc.CreateElement("setting");
			node.SetAttribute("name", name);
			node.InnerText = Utils.ToStr(value);
			parent.AppendChild(node);
		}

		/// <summary>
		/// Writes the structure LoadProfile expects: one output_options group with OutputDirectory
		/// and OutputFormat from Program.Cfg. Write errors are shown in a message box instead of
		/// propagating.
		/// </summary>
		private void SaveProfile()
		{
			saveFileDialog1.InitialDirectory = Program.Cfg.LastUsedFolder4;
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			Program.Cfg.LastUsedFolder4 = System.IO.Path.GetDirectoryName(saveFileDialog1.FileName);
			try
			{
				XmlDocument xml = new XmlDocument();
				XmlElement root = xml.CreateElement("Bytescout_Spreadsheet_Tools_Profile");
				xml.AppendChild(root);
				XmlElement node = xml.CreateElement("settings_group");
				node.SetAttribute("name", "output_options");
				root.AppendChild(node);
				AddSetting(xml, node, "OutputDirectory", Program.Cfg.OutputDirectory);
				AddSetting(xml, node, "OutputFormat", Program.Cfg.OutputFormat);
				xml.Save(saveFileDialog1.FileName);
			} catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Spreadsheet Tools");
			}
		}
	}
}
