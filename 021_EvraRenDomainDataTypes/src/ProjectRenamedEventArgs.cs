using System;

namespace EvraRen.Domain.DataTypes
{
    public class ProjectRenamedEventArgs : EventArgs
    {
        public ProjectRenamedEventArgs(string oldProjectFileName)
        {
            OldProjectFileName = oldProjectFileName;
        }

        public string OldProjectFileName { get; }
    }
}
