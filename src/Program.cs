/*
 * Batch-converts spreadsheet files (XLS, XLSX, CSV, TXT, ODS) into one chosen output format using
 * the Bytescout Spreadsheet library, and builds PDF output from per-sheet HTML with PDFDocScout.
 * Main adds a Send To shortcut, gathers input paths from the command line into the shared
 * InputFiles list, and opens MainForm. DoConvert reads InputFiles and the static output settings,
 * so these must be set before it is called. It writes each file to temporary files first, then
 * copies them into OutputDirectory under the chosen file-exists policy, and finally deletes the
 * temporary files. The Progress, UserActionRequired and FileExists events report each stage and
 * return the caller's decisions through ref parameters.
 */
using Bytescout.Spreadsheet;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// A progress function is called on each conversion step.
	/// </summary>
	/// <param name="progress">The progress of the current job.</param>
	/// <param name="status">The current job stage.</param>
	/// <param name="currentJobInputDocPath">The job currently being processed.</param>
	public delegate void ProgressEventHandler(

		double progress,
		string status,
		string currentJobInputDocPath,

		// If true, cancels the process
		ref bool cancel
	);

	/// <summary>
	/// A UserActionRequired function is called whenever there is something to report to the use during process. Also it provides
	/// a user input possibility (Retry and Cancel)
	/// </summary>
	/// <param name="inputDocPath"></param>
	/// <param name="e"></param>
	/// <param name="cancel">If true, cancels the process</param>
	public delegate void UserActionRequiredEventHandler(

		string inputDocPath,
		Exception e,

		// Set this to true to abort the job
		ref bool cancel
	);

	/// <summary>
	/// A FileExists function is called whenever a output file already exist in the target directory.
	/// </summary>
	/// <param name="path">The full path to the target file.</param>
	/// <param name="action">Specified how to deal with this file.</param>
	public delegate void FileExistsEventHandler(

		string path,

		// If Abort is set, the job will abort and the progress function will return "Interrupted by user...".
		ref FileExistsAction action
	);

	static class Program
	{
		public static Config Cfg = new Config();
		/// <summary>
		/// Shared queue of documents to convert, filled by Main from the command line and emptied
		/// by Reset; DoConvert processes it in list order.
		/// </summary>
		public static List<InputFile> InputFiles = new List<InputFile>();

		/// <summary>
		/// Created by DoConvert if it does not exist; output paths are joined to it with a
		/// backslash.
		/// </summary>
		public static string OutputDirectory = "";
		public static OutputFormat OutputFormat = OutputFormat.XLS;
		public static PDFDocScout.PageSize PDFPageSize = PDFDocScout.PageSize.A4;
		public static PDFDocScout.PageOrientation PDFPageOrientation = PDFDocScout.PageOrientation.Portrait;
		/// <summary>
		/// The three subfolder flags only matter when a source has more than one non-empty
		/// worksheet, because only then are several output files produced.
		/// </summary>
		public static bool HTMLCreateSubfolder = true;
		public static bool CSVCreateSubfolder = true;
		public static bool TXTCreateSubfolder = true;

		/// <summary>
		/// DoConvert invokes these three events without a null check, so handlers must be attached
		/// before a conversion starts.
		/// </summary>
		public static event ProgressEventHandler Progress;
		public static event UserActionRequiredEventHandler UserActionRequired;
		public static event FileExistsEventHandler FileExists;

		[STAThread]
		static void Main()
		{
			AppDomain.CurrentDomain.UnhandledException +=
				new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			Application.ThreadException +=
				new System.Threading.ThreadExceptionEventHandler(Thread_UnhandledException);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Create SendTo entry
			try
			{
				// The shortcut is created only when it is missing, and the surrounding catch
				// ignores any failure, so startup continues even if the Send To folder cannot be
				// written.
				string path = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
				string sendToPath = path + "\\" + "Bytescout Spreadsheet Tools.lnk";
				if (!File.Exists(sendToPath))
				{
					IWshRuntimeLibrary.WshShellClass wsh = new IWshRuntimeLibrary.WshShellClass();
					IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)
					(object)wsh.CreateShortcut(sendToPath);
					shortcut.TargetPath = Application.ExecutablePath;
					shortcut.Description = "Sends the document to Bytescout Spreadsheet Tools";
					shortcut.Save();
				}
			}
			catch
			{
			}

			// Need for the "SendTo" menu
			string[] args = Environment.GetCommandLineArgs();
			// Index 0 of GetCommandLineArgs is the executable itself, so real arguments start at
			// 1.
			if (args.Length > 1)
			{
				for (int i = 1; i < args.Length; i++)
				{
					if (File.Exists(args[i]))
					{
						string ext = Path.GetExtension(args[i]);
						if (String.Compare(ext, ".xls", true) == 0 || String.Compare(ext, ".xlsx", true) == 0 ||
							  String.Compare(ext, ".csv", true) == 0 || String.Compare(ext, ".txt", true) == 0 ||
							  String.Compare(ext, ".ods", true) == 0)
						{
							InputFiles.Add(new InputFile(args[i]));
						}
						else if (String.Compare(ext, ".tmp", true) == 0)
						{
							// A .tmp argument is read as a Unicode list of paths, one per line;
							// lines naming files that do not exist are dropped silently, and the
							// extension of each listed path is not checked here.
							using (TextReader reader = new StreamReader(args[i], Encoding.Unicode))
							{
								string line;
								while ((line = reader.ReadLine()) != null)
								{
									if (File.Exists(line))
									{
										InputFiles.Add(new InputFile(line));
									}
								}
							}
						}
					} 
					else 
					{
						// A missing path stops parsing of the remaining arguments, but files
						// already collected are kept and the main form still opens.
						MessageBox.Show("Invalid command line argument.", "Bytescout Spreadsheet Tools");
						break;
					}
				}
			}

			Application.Run(new MainForm());
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception exc = e.ExceptionObject as Exception;
			if (exc != null)
			{
				// The dialog lets the user continue or quit; only the Abort result exits the
				// application.
				ThreadExceptionDialog dialog = new ThreadExceptionDialog(exc);
				if (dialog.ShowDialog() == DialogResult.Abort)
				{
					Application.Exit();
				}
			}
		}


		static void Thread_UnhandledException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			Exception exc = e.Exception;
			if (exc != null)
			{
				ThreadExceptionDialog dialog = new ThreadExceptionDialog(exc);
				if (dialog.ShowDialog() == DialogResult.Abort)
				{
					Application.Exit();
				}
			}
		}

		/// <summary>
		/// Unlisted formats map to an empty string, which would leave a trailing dot in the output
		/// file name.
		/// </summary>
		static string FormatToExtension(OutputFormat format)
		{
			switch (format)
			{
				case OutputFormat.XLS:
					return "xls";
				case OutputFormat.XLSX:
					return "xlsx";
				case OutputFormat.CSV:
					return "csv";
				case OutputFormat.TXT:
					return "txt";
				case OutputFormat.HTML:
					return "html";
				case OutputFormat.PDF:
					return "pdf";
				default:
					return "";
			}
		}

		/// <summary>
		/// Runs the whole batch synchronously. Any exception that escapes the per-file handling,
		/// including a failure to create OutputDirectory, ends in a message box rather than
		/// propagating.
		/// </summary>
		public static void DoConvert()
		{
			Bytescout.Spreadsheet.Spreadsheet spreadsheet = null;

			double progress = 0;
			string currentInputPath = "";
			bool cancel = false;

			// Declared outside the loop so that an "All" choice from the FileExists handler
			// carries over to every later file; the starting value Overwrite makes sure the
			// handler is asked the first time a collision occurs.
			FileExistsAction action = FileExistsAction.Overwrite;

			try
			{
				if (!Directory.Exists(OutputDirectory))
				{
					Directory.CreateDirectory(OutputDirectory);
				}

				Progress(progress, "Starting...", "", ref cancel);

				for (int docInd = 0; docInd < InputFiles.Count; docInd++)
				{
					InputFile curFile = InputFiles[docInd];
					// The progress value is the share of files reached, counting the current one;
					// for example, with 4 files the second file reports (1 + 1) * 100 / 4 = 50.
					progress = (docInd + 1) * 100 / (double)InputFiles.Count;
					currentInputPath = curFile.path;

					try
					{
						// Init spreadsheet
						Progress(progress, "Loading document...", currentInputPath, ref cancel);
						if (cancel)
						{
							Progress(progress, "Interrupted by user...", currentInputPath, ref cancel);
							return;
						}

						spreadsheet = new Bytescout.Spreadsheet.Spreadsheet();
						spreadsheet.RegistrationName = "registration@vendor.example";
						spreadsheet.RegistrationKey = "YOUR-REGISTRATION-KEY";
						spreadsheet.LoadFromFile(curFile.path);

						// Do conversion
						int worksheetCount = 0;
						for (int i = 0; i < spreadsheet.Worksheets.Count; i++)
						{
							Worksheet worksheet = spreadsheet.Worksheets[i];
							// A worksheet counts as filled when its used range extends past row or
							// column 0. The count sizes the temp-path array and decides whether
							// multi-file output and subfolders are used.
							if (worksheet.UsedRangeRowMax > 0 || worksheet.UsedRangeColumnMax > 0)
							{
								worksheetCount++;
							}
						}
						// Even a workbook with no filled sheet produces one output file, so the
						// array always has at least one slot.
						worksheetCount = Math.Max(1, worksheetCount);
						
						Progress(progress, "Converting...", currentInputPath, ref cancel);
						if (cancel)
						{
							spreadsheet.Close();
							Progress(progress, "Interrupted by user...", currentInputPath, ref cancel);
							return;
						}

						string[] tempOutputDocPaths = new string[worksheetCount];
						bool convertSkipped = false;

						if (OutputFormat == OutputFormat.HTML && worksheetCount > 1)
						{
							// Multi-sheet HTML keeps the source name in the temp folder because
							// SaveAsHTML derives the names of the extra page files from it, and
							// those names are reused for the final output.
							tempOutputDocPaths[0] = Path.GetTempPath() + Path.GetFileNameWithoutExtension(curFile.path) + ".html";
						} 
						else
						{
							tempOutputDocPaths[0] = Path.GetTempFileName();
						}

						// The check compares enum member names. For example, an .xls input with
						// XLS output is copied without conversion, while .ods never matches an
						// output format and is always converted.
						if (Enum.GetName(typeof(InputFormat), curFile.format).CompareTo(Enum.GetName(typeof(OutputFormat), OutputFormat)) == 0)
						{
							convertSkipped = true;
						}
						
						try
						{
							if (!convertSkipped)
							{
								// GetTempFileName creates an empty file, so it is removed here
								// before the library writes to that path.
								File.Delete(tempOutputDocPaths[0]);

								switch (OutputFormat)
								{
									case OutputFormat.XLS:
										spreadsheet.SaveAsXLS(tempOutputDocPaths[0]);
										break;
									case OutputFormat.XLSX:
										spreadsheet.SaveAsXLSX(tempOutputDocPaths[0]);
										break;
									case OutputFormat.CSV:
										int csvInd = 0;
										// This loop uses the same filled-sheet test as the count
										// above, so each filled sheet gets its own slot in order
										// and slot 0 is reused for the first one.
										for (int i = 0; i < spreadsheet.Worksheets.Count; i++)
										{
											Worksheet worksheet = spreadsheet.Worksheets[i];
											if (worksheet.UsedRangeRowMax > 0 || worksheet.UsedRangeColumnMax > 0)
											{
												if (csvInd > 0)
												{
													tempOutputDocPaths[csvInd] = Path.GetTempFileName();
												}
												worksheet.SaveAsCSV(tempOutputDocPaths[csvInd]);
												csvInd++;
											}
										}
										// With no filled sheet, the kept slot takes the first sheet.
										if (csvInd == 0)
										{
											spreadsheet.Worksheets[0].SaveAsCSV(tempOutputDocPaths[0]);
										}
										break;
									case OutputFormat.TXT:
										int txtInd = 0;
										for (int i = 0; i < spreadsheet.Worksheets.Count; i++)
										{
											Worksheet worksheet = spreadsheet.Worksheets[i];
											if (worksheet.UsedRangeRowMax > 0 || worksheet.UsedRangeColumnMax > 0)
											{
												if (txtInd > 0)
												{
													tempOutputDocPaths[txtInd] = Path.GetTempFileName();
												}
												worksheet.SaveAsTXT(tempOutputDocPaths[txtInd]);
												txtInd++;
											}
										}
										if (txtInd == 0)
										{
											spreadsheet.Worksheets[0].SaveAsTXT(tempOutputDocPaths[0]);
										}
										break;
									case OutputFormat.HTML:
										// The returned array replaces the preallocated one, so the
										// copy loop later reads whatever paths the library
										// produced.
										tempOutputDocPaths = spreadsheet.SaveAsHTML(tempOutputDocPaths[0]);
										break;
									case OutputFormat.PDF:
										// Joing multiple HTML files and create PDF
										string[] tempHTMLPaths = spreadsheet.SaveAsHTML(
											Path.ChangeExtension(tempOutputDocPaths[0], ".html"), false);
										PDFDocScout.PDFDocument doc = new PDFDocScout.PDFDocumentClass();
										doc.InitLibrary("registration@vendor.example", "YOUR-LICENSE-KEY");
										doc.OutputFileName = tempOutputDocPaths[0];
										doc.BeginDocument();
										try
										{
											for (int i = 0; i < tempHTMLPaths.Length; i++)
											{
												doc.Page.Size = PDFPageSize;
												doc.Page.Orientation = PDFPageOrientation;
												doc.Page.AddHTMLBoxFromFileName(tempHTMLPaths[i], -1, -1, -1, -1, true);
												if (i < tempHTMLPaths.Length - 1)
												{
													doc.AddPage();
												}
											}
										}
										finally
										{
											// EndDocument runs even when adding a page throws, so
											// the PDF document is always closed, and every temporary
											// HTML file is removed.
											doc.EndDocument();
											foreach (string tempHTMLPath in tempHTMLPaths)
											{
												File.Delete(tempHTMLPath);
											}
										}
										tempHTMLPaths = null;
										break;
								}
							}
							else
							{
								// Same-format inputs are copied as-is to the temp path so the
								// output step below is the same for both branches.
								File.Copy(curFile.path, tempOutputDocPaths[0], true);
							}

							// Do output file path
							try
							{
								string outputPath = OutputDirectory;
								if (worksheetCount > 1)
								{
									if (OutputFormat == OutputFormat.HTML && HTMLCreateSubfolder ||
										OutputFormat == OutputFormat.CSV && CSVCreateSubfolder ||
										OutputFormat == OutputFormat.TXT && TXTCreateSubfolder)
									{
										outputPath += "\\" + Path.GetFileNameWithoutExtension(curFile.path);
										if (!Directory.Exists(outputPath))
										{
											Directory.CreateDirectory(outputPath);
										}
									}
								}

								// The main output keeps the source base name with the target
								// extension; for example, Book.xlsx converted to CSV becomes
								// Book.csv in outputPath.
								string newFilePath = outputPath + "\\" + Path.GetFileNameWithoutExtension(curFile.path) +
								  "." + FormatToExtension(OutputFormat);
								bool skip = false;

								// Check to see if there is an existing file
								if (File.Exists(newFilePath))
								{
									// Once an "All" action is stored, the handler is skipped; any
									// non-All value, including a single Overwrite, asks again at
									// the next collision.
									switch (action)
									{
										case FileExistsAction.OverwriteAll:
										case FileExistsAction.RenameAll:
										case FileExistsAction.BackupAll:
										case FileExistsAction.SkipAll:
											break;
										default:
											FileExists(newFilePath, ref action);
											break;
									}

									if (action == FileExistsAction.Rename || action == FileExistsAction.RenameAll)
									{
										newFilePath = IncrementFileName(newFilePath);
									}
									else if (action == FileExistsAction.Skip || action == FileExistsAction.SkipAll)
									{
										skip = true;
									}
									else if (action == FileExistsAction.Abort)
									{
										// The sentinel message is matched in the catch below,
										// which reports the interruption and returns; the finally
										// block still closes the spreadsheet and deletes the temp
										// files.
										throw new Exception("Abort!");
									}
								}

								if (!skip)
								{
									try
									{
										// Delete failures are ignored here; the overwrite flag on
										// the File.Copy below replaces an existing file in any
										// case.
										File.Delete(newFilePath);
									}
									catch
									{
									}

									string outputDir = Path.GetDirectoryName(newFilePath);
									if (!Directory.Exists(outputDir))
									{
										Directory.CreateDirectory(outputDir);
									}

									// Save the output file
									File.Copy(tempOutputDocPaths[0], newFilePath, true);

									if (worksheetCount > 1)
									{
										if (OutputFormat == OutputFormat.HTML || OutputFormat == OutputFormat.CSV ||
										  OutputFormat == OutputFormat.TXT)
										{
											// Extra sheets start at slot 1. Multi-sheet HTML keeps
											// the library's file names, while CSV and TXT append
											// _WorksheetN counted from 2; for example,
											// Book_Worksheet2.csv.
											for (int i = 1; i < worksheetCount; i++)
											{
												string newPageFilePath;
												if (OutputFormat == OutputFormat.HTML)
												{
													newPageFilePath = outputPath + "\\" + Path.GetFileName(tempOutputDocPaths[i]);
												}
												else
												{
													newPageFilePath = outputPath + "\\" + Path.GetFileNameWithoutExtension(newFilePath) +
													  "_Worksheet" + (i + 1) + "." + FormatToExtension(OutputFormat);
												}
												File.Copy(tempOutputDocPaths[i], newPageFilePath, true);
											}
										}
									}
								}
							}
							catch (Exception exc)
							{
								if (exc.Message == "Abort!")
								{
									Progress(progress, "Interrupted by user...", currentInputPath, ref cancel);
									return;
								}
								else
								{
									throw;
								}
							}
						}
						finally
						{
							// Cleanup runs after success, skip, abort or error. Null entries are
							// skipped because the CSV and TXT branches fill only as many slots as
							// filled sheets were found.
							spreadsheet.Close();

							// Remove temporary files
							foreach (string tempPath in tempOutputDocPaths)
							{
								if (tempPath != null)
								{
									try
									{
										File.Delete(tempPath);
									}
									catch
									{
									}
								}
							}
						}
					}
					catch (Exception exc)
					{
						// A per-file failure asks the handler whether to go on; if it does not
						// cancel, the file is reported as failed and the loop moves to the next
						// document.
						UserActionRequired(currentInputPath, exc, ref cancel);

						if (cancel)
						{
							Progress(progress, "Interrupted by user...", currentInputPath, ref cancel);
							return;
						}
						else
						{
							Progress(progress, "Failure...", currentInputPath, ref cancel);
						}
					}

					// A forced collection runs at indices 0, 10, 20 and so on, to release library
					// objects during long batches.
					if (docInd % 10 == 0)
					{
						GC.Collect();
						GC.WaitForPendingFinalizers();
					}

					// Done is reported only after the last file has been processed; an early
					// return for cancel or abort skips it.
					if (docInd == InputFiles.Count - 1)
					{
						Progress(100, "Done!", "", ref cancel);
					}
				}
			}
			catch (Exception exc)
			{
				string msg = exc.Message;
				if( exc.InnerException != null )
				{
					msg += "\n" + exc.InnerException.Message;
				}
				MessageBox.Show(msg, "Bytescout Spreadsheet Tools");
			}
		}

		/// <summary>
		/// Appends the first free counter before the extension; for example, if C:\out\a.xls and
		/// C:\out\a(1).xls exist, the result is C:\out\a(2).xls.
		/// </summary>
		static string IncrementFileName(string path)
		{
			string dir = Path.GetDirectoryName(path);
			string filename = Path.GetFileNameWithoutExtension(path);
			string ext = Path.GetExtension(path);

			string newPath;
			int n = 0;
			do
			{
				n++;
				newPath = string.Format("{0}\\{1}({2}){3}", dir, filename, n, ext);
			} while (File.Exists(newPath));

			return newPath;
		}

		/// <summary>
		/// Empties the shared queue and forces a collection so the next batch starts without
		/// earlier inputs.
		/// </summary>
		public static void Reset()
		{
			InputFiles.Clear();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}

	/// <summary>
	/// Holds one queued input. Its format comes from the file extension, and DoConvert compares it
	/// with the output format to decide whether to skip conversion.
	/// </summary>
	public class InputFile
	{
		public string path;
		public string root;  // optional
		public InputFormat format;

		public InputFile(string path)
		{
			this.path = path;
			this.root = null;

			// The extension is lowercased, so BOOK.XLS and book.xls map to the same format; any
			// other extension becomes Unknown.
			switch (Path.GetExtension(path).ToLower())
			{
				case ".xls":
					this.format = InputFormat.XLS;
					break;
				case ".xlsx":
					this.format = InputFormat.XLSX;
					break;
				case ".csv":
					this.format = InputFormat.CSV;
					break;
				case ".txt":
					this.format = InputFormat.TXT;
					break;
				case ".ods":
					this.format = InputFormat.ODS;
					break;
				default:
					this.format = InputFormat.Unknown;
					break;
			}
		}

		/// <summary>
		/// Sets root after the one-argument constructor has assigned path and format and cleared
		/// root.
		/// </summary>
		public InputFile(string path, string root)
			: this(path)
		{
			this.root = root;
		}
	}
}
