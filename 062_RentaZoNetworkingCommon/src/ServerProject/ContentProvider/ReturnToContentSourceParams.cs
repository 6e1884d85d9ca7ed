/*
 * Serializable options for returning documents chosen by Guid, with three flags for handling empty
 * or faulty targets.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.ContentProvider
{
    [Serializable]
    public class ReturnToContentSourceParams
    {
        public Guid[] DocumentGuids;
        public bool CopySourceToEmptyTarget;
        public bool FixFaultyTargetsByAddingMissingTags;
        public bool RevertFaultyTargetsToSource;
    }
}
