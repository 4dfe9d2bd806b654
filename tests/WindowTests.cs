/*
 * Builds real WinForms pages and dialogs and checks their effect on Program's static fields and
 * Program.Cfg. Find locates a control by name anywhere in a form's tree. Covers option pages,
 * stopping a run, the file-exists dialog, saved window placement and the spreadsheet viewer.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bytescout.SpreadsheetTools;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules that the wizard pages and dialogs carry; they make controls, so they need a display.
	/// </summary>
	public class WindowTests
	{
		/// <summary>
		/// Searches all nested controls; Single throws on zero or several matches, so a renamed or
		/// duplicated control fails the test.
		/// </summary>
		static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		[Fact]
		public void OptionsReachProgramFields()
		{
			// Set before the page exists, since the first asserts expect the page to copy the
			// config into Program on construction.
			Program.Cfg.OutputFormat = OutputFormat.PDF;
			Program.Cfg.CSVCreateSubfolder = false;
			using (var page = new PageOutputOptions())
			{
				Assert.Equal(OutputFormat.PDF, Program.OutputFormat);
				Assert.False(Program.CSVCreateSubfolder);

				// Each assignment raises the control's change event, and the asserts below expect
				// Program to be updated at once; the output format must also reach Program.Cfg.
				Find<TextBox>(page, "txtOutputDirectory").Text = "/tmp/chosen";
				Find<ComboBox>(page, "cmbOutputFormat").SelectedItem = OutputFormat.TXT;
				Find<ComboBox>(page, "cmbPDFPageOrientation").SelectedItem = PDFDocScout.PageOrientation.Landscape;
				Find<CheckBox>(page, "chkCSVCreateSubfolder").Checked = true;
				Assert.Equal("/tmp/chosen", Program.OutputDirectory);
				Assert.Equal(OutputFormat.TXT, Program.OutputFormat);
				Assert.Equal(OutputFormat.TXT, Program.Cfg.OutputFormat);
				Assert.Equal(PDFDocScout.PageOrientation.Landscape, Program.PDFPageOrientation);
				Assert.True(Program.CSVCreateSubfolder);
			}
		}

		[Fact]
		public void StopEndsTheRunAsInterrupted()
		{
			using (var files = new Files())
			using (var page = new PageFinish())
			{
				// Stop comes before Convert, so the run is expected to end at once, reporting the
				// interrupted status last and writing no Book.xls.
				page.Stop();
				files.Convert(OutputFormat.XLS, files.Book());
				Assert.Equal("Interrupted by user...", files.Statuses.Last());
				Assert.False(System.IO.File.Exists(System.IO.Path.Combine(files.Out, "Book.xls")));
			}
		}

		[Theory]
		[InlineData("btnOverwrite", FileExistsAction.Overwrite)]
		[InlineData("btnOverwriteAll", FileExistsAction.OverwriteAll)]
		[InlineData("btnRename", FileExistsAction.Rename)]
		[InlineData("btnRenameAll", FileExistsAction.RenameAll)]
		[InlineData("btnSkip", FileExistsAction.Skip)]
		[InlineData("btnSkipAll", FileExistsAction.SkipAll)]
		[InlineData("btnAbort", FileExistsAction.Abort)]
		public void EachFileExistsChoiceGivesItsAction(string button, FileExistsAction action)
		{
			using (var form = new FileExistsForm("Book.xls"))
			{
				// The click happens once the dialog is visible; ShowDialog only returns after the
				// click has closed the form.
				form.Shown += (sender, e) => Find<Button>(form, button).PerformClick();
				form.ShowDialog();
				Assert.Equal(action, form.Action);
			}
		}

		[Fact]
		public void ClosingFileExistsFormAborts()
		{
			using (var form = new FileExistsForm("Book.xls"))
			{
				// Closed with no button pressed, the form is expected to report Abort.
				form.Shown += (sender, e) => form.Close();
				form.ShowDialog();
				Assert.Equal(FileExistsAction.Abort, form.Action);
			}
		}

		[Fact]
		public void MinimizingKeepsTheSavedPlacement()
		{
			Program.Cfg.IsMaximized = true;
			Program.Cfg.WindowPlacement = new Rectangle(50, 60, 700, 500);
			using (var form = new MainForm())
			{
				// Minimized, Windows moves the window off screen to these bounds.
				form.WindowState = FormWindowState.Minimized;
				form.Bounds = new Rectangle(-32000, -32000, 160, 28);
			}
			// After disposal the maximized flag and placement must still be the values set above,
			// not the minimized bounds.
			Assert.True(Program.Cfg.IsMaximized);
			Assert.Equal(new Rectangle(50, 60, 700, 500), Program.Cfg.WindowPlacement);

			Program.Cfg.IsViewerMaximized = true;
			Program.Cfg.ViewerPlacement = new Rectangle(70, 80, 600, 400);
			using (var files = new Files())
			using (var viewer = new ViewerForm(files.Book()))
			{
				viewer.WindowState = FormWindowState.Minimized;
				viewer.Bounds = new Rectangle(-32000, -32000, 160, 28);
			}
			// The viewer keeps its own flag and placement, checked the same way.
			Assert.True(Program.Cfg.IsViewerMaximized);
			Assert.Equal(new Rectangle(70, 80, 600, 400), Program.Cfg.ViewerPlacement);
		}

		[Fact]
		public void ViewerShowsEverySheet()
		{
			using (var files = new Files())
			using (var view = new SpreadsheetView())
			{
				view.OpenFile(files.Book());
				TabControl tabs = Find<TabControl>(view, "tabs");
				// Tabs follow workbook order, and the empty sheet still gets one.
				Assert.Equal(new[] { "Prices", "Stock", "Empty" }, tabs.TabPages.Cast<TabPage>().Select(tab => tab.Text));
				var grid = (DataGridView)tabs.TabPages[0].Controls[0];
				// The indexer is [column, row], so [1, 1] is Apple's price, shown as the string
				// "1.25"; headers use column letters.
				Assert.Equal("1.25", grid[1, 1].Value);
				Assert.Equal("B", grid.Columns[1].HeaderText);
				Assert.Equal("40", ((DataGridView)tabs.TabPages[1].Controls[0])[1, 0].Value);

				// A text file with an .xlsx name must fail with SpreadsheetViewException.
				Assert.Throws<SpreadsheetViewException>(() => view.OpenFile(files.Write("Notes.xlsx", "not a spreadsheet")));
			}
		}
	}
}
