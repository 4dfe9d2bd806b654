/*
 * End-to-end xUnit tests that convert input files through the disposable Files helper and then
 * read the output back: workbooks through NPOI's WorkbookFactory, and CSV, TXT, HTML and PDF
 * output as plain text. Files.Statuses and Files.Errors are what the tests check, and Files.Answer
 * is set to choose between renaming and aborting. Several tests set static Program options, such
 * as the subfolder flags, page size and orientation, before converting. These options are shared
 * by every test, so a test that depends on one sets it itself.
 */
using System.IO;
using System.Linq;
using Bytescout.SpreadsheetTools;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests
{
	public class ConvertTests
	{
		/// <summary>
		/// Indexes are zero-based, so GetRow(1).GetCell(0) is A2, the row under the Item,Price
		/// header that the text-output tests show.
		/// </summary>
		static void AssertBook(string path)
		{
			IWorkbook book;
			using (var stream = File.OpenRead(path))
			{
				book = WorkbookFactory.Create(stream);
			}
			// The sheet names and their order must survive conversion, including the third sheet,
			// which the CSV test shows holds nothing to write.
			Assert.Equal(new[] { "Prices", "Stock", "Empty" }, Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)));
			Assert.Equal("Apple", book.GetSheet("Prices").GetRow(1).GetCell(0).StringCellValue);
			Assert.Equal(1.25, book.GetSheet("Prices").GetRow(1).GetCell(1).NumericCellValue);
			Assert.Equal(40, book.GetSheet("Stock").GetRow(0).GetCell(1).NumericCellValue);
		}

		[Fact]
		public void ToXls()
		{
			using (var files = new Files())
			{
				files.Convert(OutputFormat.XLS, files.Book());
				AssertBook(Path.Combine(files.Out, "Book.xls"));
				Assert.Equal("Done!", files.Statuses.Last());
			}
		}

		[Fact]
		public void ToXlsx()
		{
			using (var files = new Files())
			{
				// 1.25 is read back as a numeric cell, so the CSV text must have been stored as a
				// number, not as a string.
				files.Convert(OutputFormat.XLSX, files.Write("Data.csv", "Item,Price\nApple,1.25\n"));
				IWorkbook book;
				using (var stream = File.OpenRead(Path.Combine(files.Out, "Data.xlsx")))
				{
					book = WorkbookFactory.Create(stream);
				}
				Assert.Equal(1.25, book.GetSheetAt(0).GetRow(1).GetCell(1).NumericCellValue);
			}
		}

		[Fact]
		public void ToCsvWritesEachFilledSheetInASubfolderAndCopiesCsv()
		{
			using (var files = new Files())
			{
				string csv = files.Write("Data.csv", "a,\"b, \"\"c\"\"\"\r\n1,2\r\n");
				Program.CSVCreateSubfolder = true;
				// A workbook, a CSV file and a one-sheet text file are converted in one run; only
				// the workbook's output lands in a Book subfolder here.
				files.Convert(OutputFormat.CSV, files.Book(), csv, files.Write("Solo.txt", "solo\n"));
				Assert.Equal("Item,Price\r\nApple,1.25\r\n", File.ReadAllText(Path.Combine(files.Out, "Book", "Book.csv")));
				Assert.Equal("Pear,40\r\n", File.ReadAllText(Path.Combine(files.Out, "Book", "Book_Worksheet2.csv")));
				// The Empty sheet gives no Book_Worksheet3.csv, while sheets with data are
				// numbered from Worksheet2 onward.
				Assert.False(File.Exists(Path.Combine(files.Out, "Book", "Book_Worksheet3.csv")));
				Assert.Equal(File.ReadAllText(csv), File.ReadAllText(Path.Combine(files.Out, "Data.csv")));
				// A sheet whose only cell is A1 counts as empty, yet still gives the one output file.
				Assert.Equal("solo\r\n", File.ReadAllText(Path.Combine(files.Out, "Solo.csv")));
			}
		}

		[Fact]
		public void ToTxtWithoutSubfolder()
		{
			using (var files = new Files())
			{
				Program.TXTCreateSubfolder = false;
				files.Convert(OutputFormat.TXT, files.Book(), files.Write("Solo.csv", "solo\n"));
				// The flag is set back to true because Program options are static and would
				// otherwise carry into other tests.
				Program.TXTCreateSubfolder = true;
				Assert.Equal("Item\tPrice\r\nApple\t1.25\r\n", File.ReadAllText(Path.Combine(files.Out, "Book.txt")));
				Assert.Equal("Pear\t40\r\n", File.ReadAllText(Path.Combine(files.Out, "Book_Worksheet2.txt")));
				Assert.Equal("solo\r\n", File.ReadAllText(Path.Combine(files.Out, "Solo.txt")));
			}
		}

		[Fact]
		public void ToHtmlWritesLinkedSheetFiles()
		{
			using (var files = new Files())
			{
				Program.HTMLCreateSubfolder = true;
				files.Convert(OutputFormat.HTML, files.Book());
				string first = File.ReadAllText(Path.Combine(files.Out, "Book", "Book.html"));
				Assert.Contains("<td>Apple</td><td>1.25</td>", first);
				// The second sheet's page is named Book_2.html, and the first page links to it by
				// file name only.
				Assert.Contains("href=\"Book_2.html\"", first);
				Assert.Contains("<td>Pear</td>", File.ReadAllText(Path.Combine(files.Out, "Book", "Book_2.html")));
			}
		}

		[Fact]
		public void ToPdfPutsEachSheetOnAPage()
		{
			using (var files = new Files())
			{
				Program.PDFPageSize = PDFDocScout.PageSize.A4;
				Program.PDFPageOrientation = PDFDocScout.PageOrientation.Landscape;
				files.Convert(OutputFormat.PDF, files.Book());
				string pdf = File.ReadAllText(Path.Combine(files.Out, "Book.pdf"));
				Assert.StartsWith("%PDF-", pdf);
				Assert.Contains("/Count 3", pdf);
				// A4 landscape swaps the portrait 595 by 842 points, giving 842 by 595; /Count 3
				// means one page per sheet, including the empty one.
				Assert.Contains("/MediaBox [0 0 842 595]", pdf);
				// The cells of a row reach the PDF as one text line, joined by a space.
				Assert.Contains("(Apple 1.25) Tj", pdf);
				Assert.Contains("(Pear 40) Tj", pdf);
			}
		}

		[Fact]
		public void ExistingOutputIsRenamedOrAborted()
		{
			using (var files = new Files())
			{
				string book = files.Book();
				files.Convert(OutputFormat.XLS, book);
				files.Answer = FileExistsAction.Rename;
				// Book.xls now exists from the first run, so the Rename answer writes Book(1).xls
				// beside it.
				files.Convert(OutputFormat.XLS, book);
				AssertBook(Path.Combine(files.Out, "Book(1).xls"));
				files.Answer = FileExistsAction.Abort;
				// With Abort, the run stops with the interrupted status, and no Book(2).xls is
				// written.
				files.Convert(OutputFormat.XLS, book);
				Assert.Equal("Interrupted by user...", files.Statuses.Last());
				Assert.False(File.Exists(Path.Combine(files.Out, "Book(2).xls")));
			}
		}

		[Fact]
		public void OdsRepeatedCellsAreRead()
		{
			using (var files = new Files())
			{
				string ods = files.Ods("<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\"" +
					" xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">" +
					"<office:body><office:spreadsheet><table:table table:name=\"Fruit\">" +
					"<table:table-row><table:table-cell office:value-type=\"string\"><text:p>Kiwi</text:p></table:table-cell>" +
					"<table:table-cell office:value-type=\"float\" office:value=\"3.5\"><text:p>3,5</text:p></table:table-cell></table:table-row>" +
					"<table:table-row table:number-rows-repeated=\"2\"><table:table-cell table:number-columns-repeated=\"2\">" +
					"<text:p>x</text:p></table:table-cell></table:table-row>" +
					"<table:table-row table:number-rows-repeated=\"1048000\"><table:table-cell table:number-columns-repeated=\"1024\"/></table:table-row>" +
					"</table:table></office:spreadsheet></office:body></office:document-content>");
				files.Convert(OutputFormat.CSV, ods);
				// The output is named after the input file, not after the sheet Fruit. The number
				// cell is written as its display text 3,5 and quoted because it contains the comma
				// delimiter. The repeated row expands to two rows of two x cells, and the final
				// block of 1048000 repeated rows has only empty cells, so it adds no lines.
				Assert.Equal("Kiwi,\"3,5\"\r\nx,x\r\nx,x\r\n", File.ReadAllText(Path.Combine(files.Out, "Plants.csv")));
			}
		}

		[Fact]
		public void UnreadableFileIsReportedAndTheRunGoesOn()
		{
			using (var files = new Files())
			{
				string bad = files.Write("Notes.xlsx", "not a spreadsheet");
				files.Convert(OutputFormat.XLS, bad, files.Book());
				// Errors holds only the unreadable file, and Failure... appears in the statuses;
				// the workbook after it in the same run is still converted, as the last assertion
				// shows.
				Assert.Equal(new[] { bad }, files.Errors);
				Assert.Contains("Failure...", files.Statuses);
				Assert.False(File.Exists(Path.Combine(files.Out, "Notes.xls")));
				AssertBook(Path.Combine(files.Out, "Book.xls"));
			}
		}
	}
}
