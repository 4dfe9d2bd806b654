// Stand-in for the commercial spreadsheet SDK, which cannot be had here. It holds the members
// that the program calls: .xls and .xlsx are read and written through NPOI, .csv and .txt are
// read as comma- and tab-separated text, .ods is read from its content.xml.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Bytescout.Spreadsheet
{
	public static class Constants
	{
		public enum PatternStyle
		{
			None = -4142,
			Solid = 1
		}
	}

	/// <summary>
	/// The format of a cell, row or column: what the file holds where NPOI reads it, otherwise none.
	/// </summary>
	public class Format
	{
		public Font Font { get; private set; }
		public Color FontColor { get; private set; }
		public Constants.PatternStyle FillPattern { get; private set; } = Constants.PatternStyle.None;
		public Color FillPatternForeColor { get; private set; }
		public Color FillPatternBackColor { get; private set; }

		internal void SetFormat(ICellStyle style, IWorkbook book)
		{
			if (style == null)
			{
				return;
			}
			IFont font = style.GetFont(book);
			Font = new Font(font.FontName, (float)font.FontHeightInPoints,
				(font.IsBold ? FontStyle.Bold : FontStyle.Regular) | (font.IsItalic ? FontStyle.Italic : FontStyle.Regular));
			FontColor = ToColor(font is XSSFFont ? ((XSSFFont)font).GetXSSFColor() : (IColor)((HSSFFont)font).GetHSSFColor((HSSFWorkbook)book));
			if (style.FillPattern != NPOI.SS.UserModel.FillPattern.NoFill)
			{
				FillPattern = (Constants.PatternStyle)(int)style.FillPattern;
			}
			FillPatternForeColor = ToColor(style.FillForegroundColorColor);
			FillPatternBackColor = ToColor(style.FillBackgroundColorColor);
		}

		static Color ToColor(IColor color)
		{
			byte[] rgb = (color is XSSFColor) ? ((XSSFColor)color).RGB : (color is HSSFColor) ? ((HSSFColor)color).RGB : null;
			return (rgb == null) ? Color.Empty : Color.FromArgb(rgb[0], rgb[1], rgb[2]);
		}
	}

	public class Cell : Format
	{
		public object Value { get; internal set; }
		public string ValueAsExcelDisplays { get; internal set; } = "";
	}

	public class Row : Format
	{
		internal readonly List<Cell> cells = new List<Cell>();

		public double Height { get; internal set; } = 20;
		public int ColumnMin { get; private set; } = -1;
		public int ColumnMax { get; private set; } = -1;

		public bool IsNotEmptyCells
		{
			get { return ColumnMax >= 0; }
		}

		public Cell this[int column]
		{
			get { return (column < cells.Count && cells[column] != null) ? cells[column] : new Cell(); }
		}

		internal Cell Set(int column, Cell cell)
		{
			while (cells.Count <= column)
			{
				cells.Add(null);
			}
			cells[column] = cell;
			ColumnMin = (ColumnMin < 0) ? column : Math.Min(ColumnMin, column);
			ColumnMax = Math.Max(ColumnMax, column);
			return cell;
		}
	}

	public class Column : Format
	{
		public double Width { get; internal set; } = 64;
	}

	public class Rows
	{
		internal readonly List<Row> rows = new List<Row>();

		public Row this[int row]
		{
			get
			{
				while (rows.Count <= row)
				{
					rows.Add(new Row());
				}
				return rows[row];
			}
		}
	}

	public class Columns
	{
		internal readonly List<Column> columns = new List<Column>();

		/// <summary>
		/// The last column that the file gives a width or a style, or -1; it may lie before or past
		/// the last used column.
		/// </summary>
		public int LastFormatedColumn { get; internal set; } = -1;

		public Column this[int column]
		{
			get { return (column < columns.Count) ? columns[column] : new Column(); }
		}
	}

	public class Worksheet
	{
		public Worksheet(string name)
		{
			Name = name;
			Rows = new Rows();
			Columns = new Columns();
			UsedRangeRowMin = UsedRangeRowMax = UsedRangeColumnMax = -1;
		}

		public string Name { get; private set; }
		public Rows Rows { get; private set; }
		public Columns Columns { get; private set; }
		public int UsedRangeRowMin { get; private set; }
		public int UsedRangeRowMax { get; private set; }
		public int UsedRangeColumnMax { get; private set; }

		public Cell Cell(int row, int column)
		{
			return Rows[row][column];
		}

		internal Cell Set(int row, int column, object value, string display)
		{
			UsedRangeRowMin = (UsedRangeRowMin < 0) ? row : Math.Min(UsedRangeRowMin, row);
			UsedRangeRowMax = Math.Max(UsedRangeRowMax, row);
			UsedRangeColumnMax = Math.Max(UsedRangeColumnMax, column);
			return Rows[row].Set(column, new Cell { Value = value, ValueAsExcelDisplays = display });
		}

		public void SaveAsCSV(string fileName)
		{
			SaveDelimited(fileName, ',');
		}

		public void SaveAsTXT(string fileName)
		{
			SaveDelimited(fileName, '\t');
		}

		void SaveDelimited(string fileName, char delimiter)
		{
			var text = new StringBuilder();
			for (int r = 0; r <= UsedRangeRowMax; r++)
			{
				for (int c = 0; c <= UsedRangeColumnMax; c++)
				{
					string field = Cell(r, c).ValueAsExcelDisplays;
					if (field.IndexOfAny(new[] { delimiter, '"', '\r', '\n' }) >= 0)
					{
						field = "\"" + field.Replace("\"", "\"\"") + "\"";
					}
					text.Append((c > 0) ? delimiter + field : field);
				}
				text.Append("\r\n");
			}
			File.WriteAllText(fileName, text.ToString());
		}
	}

	public class Workbook
	{
		public List<Worksheet> Worksheets { get; } = new List<Worksheet>();
	}

	public class Spreadsheet
	{
		public string RegistrationName { get; set; }
		public string RegistrationKey { get; set; }
		public Workbook Workbook { get; } = new Workbook();

		public List<Worksheet> Worksheets
		{
			get { return Workbook.Worksheets; }
		}

		public void LoadFromFile(string fileName)
		{
			Worksheets.Clear();
			switch (Path.GetExtension(fileName).ToLowerInvariant())
			{
				case ".xls":
				case ".xlsx":
					LoadWorkbook(fileName);
					break;
				case ".csv":
					LoadDelimited(fileName, ',');
					break;
				case ".txt":
					LoadDelimited(fileName, '\t');
					break;
				case ".ods":
					LoadOds(fileName);
					break;
				default:
					throw new NotSupportedException("Unsupported file type: " + fileName);
			}
		}

		void LoadWorkbook(string fileName)
		{
			IWorkbook book;
			using (var stream = File.OpenRead(fileName))
			{
				book = WorkbookFactory.Create(stream);
			}
			var formatter = new DataFormatter(CultureInfo.CurrentCulture);
			for (int i = 0; i < book.NumberOfSheets; i++)
			{
				ISheet sheet = book.GetSheetAt(i);
				var worksheet = new Worksheet(sheet.SheetName);
				Worksheets.Add(worksheet);
				for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
				{
					IRow row = sheet.GetRow(r);
					if (row == null)
					{
						continue;
					}
					if (row.IsFormatted)
					{
						worksheet.Rows[r].SetFormat(row.RowStyle, book);
					}
					for (int c = 0; c < row.LastCellNum; c++)
					{
						ICell cell = row.GetCell(c);
						if (cell == null)
						{
							continue;
						}
						bool formula = (cell.CellType == CellType.Formula);
						object value = GetValue(cell, formula ? cell.CachedFormulaResultType : cell.CellType);
						if (value != null)
						{
							string display = formula ? Convert.ToString(value) : formatter.FormatCellValue(cell);
							worksheet.Set(r, c, value, display).SetFormat(cell.CellStyle, book);
						}
					}
					// A row is at least as tall as its largest font, as the spreadsheet application
					// fits it; a font that stands in for a missing one may be taller.
					worksheet.Rows[r].Height = worksheet.Rows[r].cells.Where(cell => cell != null && cell.Font != null)
						.Select(cell => cell.Font.Height + 4.0).Concat(new[] { row.HeightInPoints * 96.0 / 72 }).Max();
				}
				for (int c = 0; c <= ((book is HSSFWorkbook) ? NPOI.SS.SpreadsheetVersion.EXCEL97 : NPOI.SS.SpreadsheetVersion.EXCEL2007).LastColumnIndex; c++)
				{
					ICellStyle style = GetColumnStyle(sheet, c);
					if (sheet.GetColumnWidth(c) != sheet.DefaultColumnWidth * 256 || (style != null && style.Index != 0))
					{
						worksheet.Columns.LastFormatedColumn = c;
					}
				}
				for (int c = 0; c <= worksheet.Columns.LastFormatedColumn; c++)
				{
					var column = new Column { Width = sheet.GetColumnWidth(c) / 256.0 * 7 + 5 };
					column.SetFormat(GetColumnStyle(sheet, c), book);
					worksheet.Columns.columns.Add(column);
				}
			}
		}

		/// <summary>
		/// The column's style, or null; NPOI's own lookup throws for an .xlsx column with a width
		/// and no style.
		/// </summary>
		static ICellStyle GetColumnStyle(ISheet sheet, int column)
		{
			var xssf = sheet as XSSFSheet;
			if (xssf == null)
			{
				return sheet.GetColumnStyle(column);
			}
			var col = xssf.GetColumnHelper().GetColumn(column, false);
			return (col != null && col.style.HasValue) ? xssf.Workbook.GetCellStyleAt((short)col.style.Value) : null;
		}

		static object GetValue(ICell cell, CellType type)
		{
			switch (type)
			{
				case CellType.Numeric:
					return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
				case CellType.String:
					return (cell.StringCellValue.Length == 0) ? null : cell.StringCellValue;
				case CellType.Boolean:
					return cell.BooleanCellValue;
				case CellType.Error:
					return FormulaError.ForInt(cell.ErrorCellValue).String;
				default:
					return null;
			}
		}

		void LoadDelimited(string fileName, char delimiter)
		{
			var worksheet = new Worksheet(Path.GetFileNameWithoutExtension(fileName));
			Worksheets.Add(worksheet);
			string text = File.ReadAllText(fileName);
			var field = new StringBuilder();
			bool quoted = false;
			int r = 0, c = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				char ch = (i < text.Length) ? text[i] : '\n';
				if (quoted && ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append(ch);
					i++;
				}
				else if (ch == '"' && (quoted || field.Length == 0))
				{
					quoted = !quoted;
				}
				else if (quoted || (ch != delimiter && ch != '\r' && ch != '\n'))
				{
					field.Append(ch);
				}
				else
				{
					if (field.Length > 0)
					{
						double number;
						string value = field.ToString();
						bool isNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
						worksheet.Set(r, c, isNumber ? (object)number : value, value);
						field.Clear();
					}
					if (ch == delimiter)
					{
						c++;
					}
					else if (ch == '\n' || i + 1 >= text.Length || text[i + 1] != '\n')
					{
						r++;
						c = 0;
					}
				}
			}
		}

		void LoadOds(string fileName)
		{
			XNamespace table = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
			XNamespace office = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
			XNamespace text = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
			XDocument content;
			using (var zip = new ZipArchive(File.OpenRead(fileName)))
			using (var stream = zip.GetEntry("content.xml").Open())
			{
				content = XDocument.Load(stream);
			}
			foreach (XElement sheet in content.Descendants(table + "table"))
			{
				var worksheet = new Worksheet((string)sheet.Attribute(table + "name"));
				Worksheets.Add(worksheet);
				int r = 0;
				foreach (XElement row in sheet.Descendants(table + "table-row"))
				{
					int rowsRepeated = (int?)row.Attribute(table + "number-rows-repeated") ?? 1;
					int c = 0;
					foreach (XElement cell in row.Elements().Where(e => e.Name == table + "table-cell" || e.Name == table + "covered-table-cell"))
					{
						int columnsRepeated = (int?)cell.Attribute(table + "number-columns-repeated") ?? 1;
						string display = string.Join("\n", cell.Elements(text + "p").Select(p => p.Value));
						string number = (string)cell.Attribute(office + "value");
						object value = (number != null) ? double.Parse(number, CultureInfo.InvariantCulture) : (object)display;
						if (display.Length > 0 || number != null)
						{
							for (int i = 0; i < rowsRepeated * columnsRepeated; i++)
							{
								worksheet.Set(r + i / columnsRepeated, c + i % columnsRepeated, value, (display.Length > 0) ? display : number);
							}
						}
						c += columnsRepeated;
					}
					r += rowsRepeated;
				}
			}
		}

		public void SaveAsXLS(string fileName)
		{
			SaveWorkbook(new HSSFWorkbook(), fileName);
		}

		public void SaveAsXLSX(string fileName)
		{
			SaveWorkbook(new XSSFWorkbook(), fileName);
		}

		void SaveWorkbook(IWorkbook book, string fileName)
		{
			ICellStyle dateStyle = book.CreateCellStyle();
			dateStyle.DataFormat = book.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
			foreach (Worksheet worksheet in Worksheets)
			{
				ISheet sheet = book.CreateSheet(WorkbookUtil.CreateSafeSheetName(worksheet.Name));
				for (int r = 0; r <= worksheet.UsedRangeRowMax; r++)
				{
					Row row = worksheet.Rows[r];
					for (int c = row.ColumnMin; row.IsNotEmptyCells && c <= row.ColumnMax; c++)
					{
						object value = row[c].Value;
						if (value == null)
						{
							continue;
						}
						ICell cell = (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c);
						if (value is double)
						{
							cell.SetCellValue((double)value);
						}
						else if (value is bool)
						{
							cell.SetCellValue((bool)value);
						}
						else if (value is DateTime)
						{
							cell.SetCellValue((DateTime)value);
							cell.CellStyle = dateStyle;
						}
						else
						{
							cell.SetCellValue(value.ToString());
						}
					}
				}
			}
			using (var stream = File.Create(fileName))
			{
				book.Write(stream);
			}
		}

		public string[] SaveAsHTML(string fileName)
		{
			return SaveAsHTML(fileName, true);
		}

		/// <summary>
		/// Writes one HTML file per sheet: the first at fileName, sheet n beside it as name_n.ext.
		/// </summary>
		public string[] SaveAsHTML(string fileName, bool links)
		{
			string[] paths = Worksheets.Select((worksheet, i) => (i == 0) ? fileName : Path.Combine(Path.GetDirectoryName(fileName),
				Path.GetFileNameWithoutExtension(fileName) + "_" + (i + 1) + Path.GetExtension(fileName))).ToArray();
			for (int i = 0; i < Worksheets.Count; i++)
			{
				Worksheet worksheet = Worksheets[i];
				var html = new StringBuilder("<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>" +
					WebUtility.HtmlEncode(worksheet.Name) + "</title></head>\n<body>\n");
				if (links)
				{
					html.Append("<p>" + string.Join(" | ", Worksheets.Select((sheet, j) => (i == j) ? "<b>" + WebUtility.HtmlEncode(sheet.Name) + "</b>" :
						"<a href=\"" + WebUtility.HtmlEncode(Path.GetFileName(paths[j])) + "\">" + WebUtility.HtmlEncode(sheet.Name) + "</a>")) + "</p>\n");
				}
				html.Append("<table border=\"1\">\n");
				for (int r = 0; r <= worksheet.UsedRangeRowMax; r++)
				{
					html.Append("<tr>");
					for (int c = 0; c <= worksheet.UsedRangeColumnMax; c++)
					{
						html.Append("<td>" + WebUtility.HtmlEncode(worksheet.Cell(r, c).ValueAsExcelDisplays) + "</td>");
					}
					html.Append("</tr>\n");
				}
				File.WriteAllText(paths[i], html.Append("</table>\n</body>\n</html>\n").ToString());
			}
			return paths;
		}

		public void Close()
		{
			Worksheets.Clear();
		}
	}
}
