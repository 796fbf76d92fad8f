/*
 * A disposable program that Run starts from an input path and an argument string.
 */
using System;
using EvraRen.UI.Base.Properties;

namespace EvraRen.UI.Base
{
    public interface IMercuryProgram : IDisposable
    {
        void Run(string inputDirOrFile, string args);
    }
}
