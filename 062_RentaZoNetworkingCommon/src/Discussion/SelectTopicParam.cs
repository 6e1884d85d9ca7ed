using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What to compute for each topic listed.</summary>
    [Serializable]
    public class SelectTopicParam
    {
        public SelectTopicParam(bool calculateHasNote = false)
        {
            CalculateHasNote = calculateHasNote;
        }

        public bool CalculateHasNote { get; set; }
    }
}
