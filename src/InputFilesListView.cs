/*
 * A list view that draws a grey, centered "(no input files)" hint whenever it holds no items.
 */
using System.Windows.Forms;
namespace Bytescout.SpreadsheetTools
{
	using System.Drawing;

	public class InputFilesListView : ListView
	{
		protected override void WndProc(ref Message m)
		{
			// The base control paints first, so the hint is drawn on top of its output.
			base.WndProc(ref m);
			if ((m.Msg == 0x0F) && (Items.Count == 0))
			{
				using (Graphics g = Graphics.FromHwnd(m.HWnd))
				{
					using (var sf = new StringFormat())
					{
						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Center;
						g.DrawString("(no input files)", DefaultFont, SystemBrushes.ControlDark, ClientRectangle, sf);
					}
				}
			}
		}
	}
}
