using System;

namespace RentaZo.Networking.Common.BackroundTask
{
    /// <summary>A background task (work unit) of the server as it lists them: project, type, owner, start, status, progress.</summary>
    [Serializable]
    public class BackgroundTaskInfo
    {
        public Guid WorkUnitID;
        public string ProjectName;
        public int TaskTypeID;
        public string OwnerUser;
        public DateTime StartedAt;
        public int StatusID;
        public int Progress;
    }
}
