/*
 * Builds input spreadsheets in a private temporary folder, drives a conversion through Program's
 * static state and collects what Program reports back. Convert fills Program.InputFiles, sets the
 * output folder and format, attaches handlers to Program's progress, error and file-exists events,
 * runs DoConvert and detaches the handlers even when it throws. Dispose resets Program and then
 * deletes the folder with all its contents. Tests in the assembly run one at a time, since they
 * all share Program's static fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Bytescout.SpreadsheetTools;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Makes the input files in a fresh folder and runs Program.DoConvert on them, recording what
	/// it reports.
	/// </summary>
	public class Files : IDisposable
	{
		/// <summary>
		/// The GUID in "N" format is 32 hex digits with no dashes, so each fixture gets a folder of
		/// its own under the temp path.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "st-tests-" + Guid.NewGuid().ToString("N"));
		public readonly List<string> Statuses = new List<string>();
		public readonly List<string> Errors = new List<string>();
		/// <summary>
		/// Handed back whenever Program asks what to do about an output file that already exists;
		/// tests set it before calling Convert.
		/// </summary>
		public FileExistsAction Answer = FileExistsAction.Overwrite;

		public Files()
		{
			Directory.CreateDirectory(Dir);
		}

		public string Out
		{
			// Only the path is built here; the folder itself is not created by this class.
			get { return Path.Combine(Dir, "out"); }
		}

		/// <summary>
		/// Book.xlsx: "Prices" and "Stock" are filled, "Empty" is not; "Prices" sets the width of
		/// column E, past its data.
		/// </summary>
		public string Book()
		{
			var book = new XSSFWorkbook();
			ISheet prices = book.CreateSheet("Prices");
			IRow row = prices.CreateRow(0);
			row.CreateCell(0).SetCellValue("Item");
			row.CreateCell(1).SetCellValue("Price");
			row = prices.CreateRow(1);
			row.CreateCell(0).SetCellValue("Apple");
			row.CreateCell(1).SetCellValue(1.25);
			// Widths are in 1/256 of a character, so 30 * 256 = 7680 is 30 characters wide; index
			// 4 is column E, which holds no cells.
			prices.SetColumnWidth(4, 30 * 256);
			row = book.CreateSheet("Stock").CreateRow(0);
			row.CreateCell(0).SetCellValue("Pear");
			row.CreateCell(1).SetCellValue(40);
			book.CreateSheet("Empty");
			string path = Path.Combine(Dir, "Book.xlsx");
			using (var stream = File.Create(path))
			{
				book.Write(stream);
			}
			return path;
		}

		public string Write(string name, string text)
		{
			string path = Path.Combine(Dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		public string Ods(string contentXml)
		{
			string path = Path.Combine(Dir, "Plants.ods");
			// The writer is disposed first, flushing the text into the entry, and then the
			// archive, which finishes the zip; the package holds only content.xml.
			using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
			using (var writer = new StreamWriter(zip.CreateEntry("content.xml").Open()))
			{
				writer.Write(contentXml);
			}
			return path;
		}

		public void Convert(OutputFormat format, params string[] inputs)
		{
			// InputFiles is static and may still hold the files of an earlier run.
			Program.InputFiles.Clear();
			foreach (string input in inputs)
			{
				Program.InputFiles.Add(new InputFile(input));
			}
			Program.OutputDirectory = Out;
			Program.OutputFormat = format;
			// The handlers are added for each run and removed in the finally block, so a later
			// fixture does not also receive these calls.
			Program.Progress += Progress;
			Program.UserActionRequired += UserActionRequired;
			Program.FileExists += FileExists;
			try
			{
				Program.DoConvert();
			}
			finally
			{
				Program.Progress -= Progress;
				Program.UserActionRequired -= UserActionRequired;
				Program.FileExists -= FileExists;
			}
		}

		/// <summary>
		/// Keeps only the status text and never sets cancel, so a run is never stopped from here.
		/// </summary>
		void Progress(double progress, string status, string path, ref bool cancel)
		{
			Statuses.Add(status);
		}

		/// <summary>
		/// Records the failing path and leaves cancel as Program passed it.
		/// </summary>
		void UserActionRequired(string path, Exception e, ref bool cancel)
		{
			Errors.Add(path);
		}

		void FileExists(string path, ref FileExistsAction action)
		{
			action = Answer;
		}

		public void Dispose()
		{
			// Program's shared state is reset before the folder goes, so the next test starts
			// clean.
			Program.Reset();
			Directory.Delete(Dir, true);
		}
	}
}
