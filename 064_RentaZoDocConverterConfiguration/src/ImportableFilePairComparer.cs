/*
 * Orders ImportableFilePair rows by one of three columns, given as index 1, 2 or 3, in the
 * direction given by SortOrder. Columns 1 and 3 compare the source or target file name and fall
 * back to the other name when both records lack the chosen one; column 2 compares LinkType and
 * breaks ties by file name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.DocConverterConfiguration
{
    public class ImportableFilePairComparer<T>: IComparer<T> where T : ImportableFilePair
    {
        int sortColumnIdx;
        SortOrder sortOrder;

        public ImportableFilePairComparer(int ColumnIdx, SortOrder so)
        {
            this.sortColumnIdx = ColumnIdx;
            this.sortOrder = so;
        }

        public int Compare(T rec1, T rec2)
        {
            // mult flips the sign of the result for Descending; any other SortOrder value sorts
            // ascending.
            int mult = 1;
            if (this.sortOrder == SortOrder.Descending)
                mult = -1;

            if (this.sortColumnIdx == 1)//first file to set the sorting order
            {
                //use the second file for sorting when both first files are empty
                if (rec1.SourceFileName == "" && rec2.SourceFileName == "")
                    return mult * rec1.TargetFileName.CompareTo(rec2.TargetFileName);
                else
                    return mult * rec1.SourceFileName.CompareTo(rec2.SourceFileName);
            }
            else
                if (this.sortColumnIdx == 2)//link type to set the sorting order
                {
                    if (rec1.LinkType.Equals(rec2.LinkType) == false)
                        return (mult * rec1.LinkType.CompareTo(rec2.LinkType));
                    else
                    {
                        // Each record is represented by its source name if it has one, otherwise
                        // by its target name; this tie-break is not multiplied by mult, so rows
                        // with equal link types stay in ascending name order in either direction.
                        if (!String.IsNullOrEmpty(rec1.SourceFileName))
                        {
                            if (!String.IsNullOrEmpty(rec2.SourceFileName))
                                return rec1.SourceFileName.CompareTo(rec2.SourceFileName);//1,1
                            else
                                return rec1.SourceFileName.CompareTo(rec2.TargetFileName);//1,2
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(rec2.SourceFileName))
                                return rec1.TargetFileName.CompareTo(rec2.SourceFileName);//2,1
                            else
                                return rec1.TargetFileName.CompareTo(rec2.TargetFileName);//2,2
                        }
                    }
                }
                else
                    if (this.sortColumnIdx == 3)//second file
                    {
                        //use the first file for sorting when both second files are empty
                        if (rec1.TargetFileName == "" && rec2.TargetFileName == "")
                            return mult * rec1.SourceFileName.CompareTo(rec2.SourceFileName);
                        else
                            return mult * rec1.TargetFileName.CompareTo(rec2.TargetFileName);
                    }
            // Reached for any column index other than 1 to 3; the negative value orders the first
            // record before the second.
            return -2;
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }
    }
}
