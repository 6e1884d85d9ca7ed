/*
 * Pairs an ImportType with a column name for display, and ToString returns the name. The
 * constructor chains to this() so every struct field is assigned before its body runs.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Job;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Import
{
    public struct ImportTypeInstance
    {
        public ImportType Type;
        public string Name;

        public ImportTypeInstance(ImportType type, string name)
            : this()
        {
            Type = type;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
