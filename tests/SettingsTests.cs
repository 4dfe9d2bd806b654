/*
 * Checks that Config values survive a round trip: settings saved under the name "Tests" must come
 * back in a separate Config of that name, and profile values written as XML text must convert back
 * to their types.
 */
using System.Drawing;
using System.Xml;
using Bytescout.SpreadsheetTools;
using Xunit;

namespace Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SavedSettingsAreReadBackByANewConfig()
		{
			var config = new Config("Tests");
			config.WindowPlacement = new Rectangle(10, 20, 300, 400);
			config.OutputFormat = OutputFormat.PDF;
			config.PDFPageSize = PDFDocScout.PageSize.A4;
			config.OutputDirectory = "/tmp/out";
			// The assertion below expects Column2Width to come from the second entry of this
			// array, 80.
			config.Set("Widths", new[] { 360, 80 });
			config.Save();

			// A fresh Config can only see these values through what Save stored.
			var read = new Config("Tests");
			Assert.Equal(new Rectangle(10, 20, 300, 400), read.WindowPlacement);
			Assert.Equal(OutputFormat.PDF, read.OutputFormat);
			Assert.Equal(PDFDocScout.PageSize.A4, read.PDFPageSize);
			Assert.Equal("/tmp/out", read.OutputDirectory);
			Assert.Equal(new[] { 360, 80 }, read.Get<int[]>("Widths", null));
			Assert.Equal(80, read.Column2Width);
		}

		[Fact]
		public void ProfileSettingsReachTheConfig()
		{
			// Written as MainForm.AddSetting does, read back into options as MainForm.GetSetting does.
			var xml = new XmlDocument();
			XmlElement node = xml.CreateElement("settings_group");
			foreach (var setting in new[] { new { Name = "OutputDirectory", Value = (object)"/tmp/profile" },
				new { Name = "OutputFormat", Value = (object)OutputFormat.HTML } })
			{
				XmlElement element = xml.CreateElement("setting");
				element.SetAttribute("name", setting.Name);
				// Utils.ToStr turns both a string and an enum into element text; FromStr<T> below
				// must turn that text back into the same value.
				element.InnerText = Utils.ToStr(setting.Value);
				node.AppendChild(element);
			}

			var config = new Config("Tests");
			// The XPath picks the setting whose name attribute matches; writing into options
			// directly, with no Save, checks that the properties read from options.
			config.options["OutputDirectory"] = Utils.FromStr<string>(node.SelectSingleNode("setting[@name='OutputDirectory']").InnerText);
			config.options["OutputFormat"] = Utils.FromStr<OutputFormat>(node.SelectSingleNode("setting[@name='OutputFormat']").InnerText);
			Assert.Equal("/tmp/profile", config.OutputDirectory);
			Assert.Equal(OutputFormat.HTML, config.OutputFormat);
		}
	}
}
