// Stand-in for the maker's PDF report library ReportGenerator (not served): the one font its reports are set in, a
// sans-serif TrueType file of the system (DejaVu Sans from Debian's fonts-dejavu-core, or Arial on Windows), handed
// to PDFsharp, which embeds it.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace ReportGenerator
{
    internal class FontResolver : IFontResolver
    {
        private const string FaceName = "ReportSans";
        private static readonly string[] FileNames = { "DejaVuSans.ttf", "arial.ttf" };
        private static readonly string[] Folders = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts" };

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo(FaceName);

        public byte[] GetFont(string faceName)
        {
            var path = Folders.Where(item => !string.IsNullOrEmpty(item) && Directory.Exists(item))
                .SelectMany(folder => FileNames.SelectMany(name => Directory.EnumerateFiles(folder, name, SearchOption.AllDirectories)))
                .FirstOrDefault();
            if (path == null) throw new FileNotFoundException($"No font for the report: none of {string.Join(", ", FileNames)} is installed.");
            return File.ReadAllBytes(path);
        }
    }
}
