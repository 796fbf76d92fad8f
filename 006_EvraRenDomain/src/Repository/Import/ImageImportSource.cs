/*
 * Hands out a fixed list of image paths one at a time, in list order, as an import source with
 * nothing to release.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.Repository.Import
{
    class ImageImportSource : IDataImportSource
    {
        private readonly IList<string> _imageNames;
        private int _i = -1;

        public ImageImportSource(IList<string> imageNames)
        {
            _imageNames = imageNames;
        }

        public int FrameCount => _imageNames.Count;

        public void Dispose()
        {
        }

        /// <summary>
        /// The path argument is ignored. The cursor starts at -1, so the first call returns the
        /// first name, and every call past the end returns null.
        /// </summary>
        public string GetNextFramePath(string path)
        {
            _i++;
            if (_i >= FrameCount)
            {
                return null;
            }
            return _imageNames[_i];
        }
    }
}
