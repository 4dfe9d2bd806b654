// Stand-in for the Windows shell's shortcut object (Windows Script Host). There are no .lnk
// files off Windows: Save writes a small text file at the shortcut's path naming its target and
// description.
using System.IO;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; set; }
		string Description { get; set; }
		void Save();
	}

	public class WshShellClass
	{
		public IWshShortcut CreateShortcut(string pathLink)
		{
			return new Shortcut(pathLink);
		}

		class Shortcut : IWshShortcut
		{
			readonly string path;

			public Shortcut(string path)
			{
				this.path = path;
			}

			public string TargetPath { get; set; }
			public string Description { get; set; }

			public void Save()
			{
				File.WriteAllLines(path, new[] { "TargetPath=" + TargetPath, "Description=" + Description });
			}
		}
	}
}
