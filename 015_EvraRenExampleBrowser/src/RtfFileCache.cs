/*
 * Maps a notes file's URL path to its text, so RemoteExampleBrowser reuses the text instead of
 * downloading again; failed downloads are cached as empty text.
 */
using System.Collections.Generic;


namespace EvraRen.ExampleBrowser
{
   internal class RtfFileCache
   {
      private readonly Dictionary<string, string> _cache = new Dictionary<string, string>();

      internal void AddToCache(string rtfFilePath, string rtfText)
      {
         // Dictionary.Add throws on a duplicate key, so callers check Contains first.
         _cache.Add(rtfFilePath, rtfText);
      }

      internal string Get(string rtfFilePath)
      {
         return _cache[rtfFilePath];
      }

      internal bool Contains(string rtfFilePath)
      {
         return _cache.ContainsKey(rtfFilePath);
      }

   }
}
