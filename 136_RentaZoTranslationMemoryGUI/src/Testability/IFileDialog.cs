/*
 * Abstracts a Windows Forms file dialog behind an interface so that another implementation can
 * stand in for the real one. ShowDialog returns the standard DialogResult, and the settable
 * properties mirror the usual dialog options.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.TranslationMemory.GUI.Testability
{
    internal interface IFileDialog
    {
        DialogResult ShowDialog();
        /// <summary>
        /// The name is lower-case, unlike the other members, and implementations must use it
        /// exactly.
        /// </summary>
        void reset();
        string GetDirectoryName();
        string GetDirectoryFilename();
        string FileName { get; }
        string[] FileNames { get; }
        string InitialDirectory { get; set; }
        bool Multiselect { get; set; }
        bool CheckFileExists { get; set; }
        bool CheckPathExists { get; set; }
        bool RestoreDirectory { get; set; }
        bool ShowHelp { get; set; }
        bool DereferenceLinks { get; set; }
        String Filter { get; set; }
    }
}
