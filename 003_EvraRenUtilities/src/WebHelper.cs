using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Reads pages of a web server: the text of a page, and the files and subfolders of a folder
    /// from the server's directory listing.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// A link and what follows it up to the next link or the end of the line, where a listing
        /// writes the date of the entry.
        /// </summary>
        private static readonly Regex ListingLinkRegex = new Regex(
            "<a\\s[^>]*href\\s*=\\s*[\"'](?<href>[^\"']*)[\"'][^>]*>.*?</a>(?<rest>(?:(?!<a\\s)[^\\n])*)",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex ListingDateRegex = new Regex(
            @"\d{4}-\d{2}-\d{2} \d{2}:\d{2}(:\d{2})?|\d{2}-[A-Za-z]{3}-\d{4} \d{2}:\d{2}(:\d{2})?");

        private static readonly string[] ListingDateFormats =
        {
            "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "dd-MMM-yyyy HH:mm", "dd-MMM-yyyy HH:mm:ss"
        };

        /// <summary>
        /// Returns the text of the page at <paramref name="uri"/>; throws <see cref="WebException"/>
        /// when the server cannot be reached or answers with an error.
        /// </summary>
        public static string GetResponse(Uri uri)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }

        /// <summary>
        /// Reads a directory listing page (as web servers write it for a folder): each link to an
        /// entry of the folder is a file, or a subfolder where it ends with '/'. The date and time
        /// written on the line of a file's link is its creation time, <see cref="DateTime.MinValue"/>
        /// where the listing gives none. Links with a query (sorting), to a parent or to other
        /// places are not entries.
        /// </summary>
        public static WebFolder GetFolderContent(string html)
        {
            var folder = new WebFolder();
            foreach (Match link in ListingLinkRegex.Matches(html))
            {
                var href = WebUtility.HtmlDecode(link.Groups["href"].Value);
                if (href.Length == 0 || href.Contains("?") || href.Contains(":") || href.StartsWith("/"))
                    continue;

                var name = Uri.UnescapeDataString(href.TrimEnd('/'));
                if (name.Length == 0 || name == "." || name == ".." || name.Contains("/"))
                    continue;

                if (href.EndsWith("/"))
                    folder.AddSubfolder(name);
                else
                    folder.AddFile(name, GetListingDate(link.Groups["rest"].Value));
            }

            return folder;
        }

        private static DateTime GetListingDate(string lineRest)
        {
            var date = ListingDateRegex.Match(lineRest);
            if (date.Success && DateTime.TryParseExact(date.Value, ListingDateFormats, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var time))
            {
                return time;
            }

            return DateTime.MinValue;
        }
    }
}
