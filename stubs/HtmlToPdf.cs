// Stand-in for the commercial HTML-to-PDF library, which cannot be had here. It is a plain
// stand-in for a renderer: each page carries the text of the HTML put on it, one line per table
// row, in the standard Helvetica font. There is no HTML layout beyond that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PDFDocScout
{
	public enum PageSize
	{
		A3,
		A4
	}

	public enum PageOrientation
	{
		Portrait,
		Landscape
	}

	public interface PDFPage
	{
		PageSize Size { get; set; }
		PageOrientation Orientation { get; set; }
		void AddHTMLBoxFromFileName(string fileName, float left, float top, float width, float height, bool wrap);
	}

	public interface PDFDocument
	{
		string OutputFileName { get; set; }
		PDFPage Page { get; }
		void InitLibrary(string name, string key);
		void BeginDocument();
		void AddPage();
		void EndDocument();
	}

	public class PDFDocumentClass : PDFDocument
	{
		readonly List<TextPage> pages = new List<TextPage>();

		public string OutputFileName { get; set; }

		public PDFPage Page
		{
			get { return pages[pages.Count - 1]; }
		}

		public void InitLibrary(string name, string key)
		{
		}

		public void BeginDocument()
		{
			pages.Clear();
			AddPage();
		}

		public void AddPage()
		{
			pages.Add(new TextPage());
		}

		public void EndDocument()
		{
			var pdf = new MemoryStream();
			var offsets = new List<long>();
			Action<string> write = text =>
			{
				byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text);
				pdf.Write(bytes, 0, bytes.Length);
			};
			Action<string> writeObject = body =>
			{
				offsets.Add(pdf.Position);
				write(offsets.Count + " 0 obj\n" + body + "\nendobj\n");
			};

			write("%PDF-1.4\n");
			writeObject("<< /Type /Catalog /Pages 2 0 R >>");
			string kids = string.Join(" ", pages.Select((page, i) => (4 + 2 * i) + " 0 R"));
			writeObject("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
			writeObject("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
			for (int i = 0; i < pages.Count; i++)
			{
				int width, height;
				pages[i].GetSize(out width, out height);
				writeObject("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " " + height + "]" +
					" /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
				string content = pages[i].GetContent(height);
				writeObject("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
			}
			long xref = pdf.Position;
			write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
			foreach (long offset in offsets)
			{
				write(offset.ToString("D10") + " 00000 n \n");
			}
			write("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			File.WriteAllBytes(OutputFileName, pdf.ToArray());
		}

		class TextPage : PDFPage
		{
			const int Margin = 40;
			const int FontSize = 10;
			const int Leading = 12;
			readonly List<string> lines = new List<string>();

			public PageSize Size { get; set; }
			public PageOrientation Orientation { get; set; }

			public void AddHTMLBoxFromFileName(string fileName, float left, float top, float width, float height, bool wrap)
			{
				string html = File.ReadAllText(fileName);
				html = Regex.Replace(html, @"<(head|script|style)\b.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				html = Regex.Replace(html, @"</t[dh]>", " ", RegexOptions.IgnoreCase);
				html = Regex.Replace(html, @"<br\s*/?>|</(tr|p|div|li|caption|h\d)>", "\n", RegexOptions.IgnoreCase);
				html = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
				lines.AddRange(html.Split('\n').Select(line => Regex.Replace(line, @"\s+", " ").Trim())
					.Where(line => line.Length > 0));
			}

			public void GetSize(out int width, out int height)
			{
				width = (Size == PageSize.A3) ? 842 : 595;
				height = (Size == PageSize.A3) ? 1191 : 842;
				if (Orientation == PageOrientation.Landscape)
				{
					int swap = width;
					width = height;
					height = swap;
				}
			}

			public string GetContent(int height)
			{
				int count = Math.Min(lines.Count, (height - 2 * Margin) / Leading);
				var content = new StringBuilder("BT /F1 " + FontSize + " Tf " + Leading + " TL " + Margin + " " + (height - Margin) + " Td");
				foreach (string line in lines.Take(count))
				{
					string text = new string(line.Select(c => c > 255 ? '?' : c).ToArray());
					content.Append(" (" + text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*");
				}
				return content.Append(" ET").ToString();
			}
		}
	}
}
