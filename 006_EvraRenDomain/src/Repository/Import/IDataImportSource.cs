namespace EvraRen.Domain.Repository.Import
{
    using System;

    internal interface IDataImportSource : IDisposable
    {
        int FrameCount { get; }

        /// <summary>
        /// Returns next frame's physical path, returns current path, when at the end
        /// </summary>
        /// <param name="path">Current physical path</param>
        /// <returns>Next physical path or current path, when end is reached</returns>
        string GetNextFramePath(string path);
    }
}
