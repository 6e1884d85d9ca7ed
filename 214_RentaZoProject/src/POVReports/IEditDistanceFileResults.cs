/*
 * Holds edit-distance results for one document, keyed by GUID and file name. Results can be merged
 * with Add or copied with Clone.
 */
using System;

namespace RentaZo.Project.POVReports
{
    public interface IEditDistanceFileResults
    {
        Guid DocumentGuid { get; set; }

        string FileName { get; set; }

        void Add(IEditDistanceFileResults other);

        IEditDistanceFileResults Clone();
    }
}
