// Stand-in for the Windows Script Host COM library IWshRuntimeLibrary (no COM under Mono):
// CreateShortcut gives a shortcut whose Save writes its fields, one "Name=Value" line each, to the file it names.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public IWshShortcut CreateShortcut(string pathLink) => new WshShortcut(pathLink);

        private sealed class WshShortcut : IWshShortcut
        {
            private readonly string _path;

            public WshShortcut(string path)
            {
                _path = path;
            }

            public string TargetPath { get; set; }
            public string Arguments { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                File.WriteAllLines(_path, new[]
                {
                    
                    "TargetPath=" + TargetPath,
                    "Arguments=" + Arguments,
                    "IconLocation=" + IconLocation
                });
            }
        }
    }
}
