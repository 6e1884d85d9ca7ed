/*
 * Wraps an image transcript accessor as an editable item: the constructor copies the current
 * instruction and transcript into settable properties, while the file name, path, lock, status and
 * source language are read from or written to the accessor on each access. Edits stay in the
 * properties until SaveAsync compares them with the accessor's current stored values and writes
 * back only those that differ. Save is a blocking wrapper around SaveAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using RentaZo.Controls;
using RentaZo.ApplicationFramework;

using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.Project;

using RentaZo.Controls.Job;
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project.ImageLocalization
{
    class ImageItem
    {
        private ImageTranscriptAccessor accessor;

        public ImageItem( ImageTranscriptAccessor accessor, IEnumerable<DocumentInfo> documentInfos )
        {
            this.accessor = accessor;
            // A null from the accessor becomes Segment.Empty, so the Equals checks in SaveAsync
            // never run on a null segment.
            Instruction = accessor.GetInstruction() ?? Segment.Empty;
            Transcription = accessor.GetTranscript() ?? Segment.Empty;
            DocumentInfos = documentInfos.ToList();
        }

        public string FileName
        {
            get
            {
                return accessor.ImageName;
            }
        }
        
        public Segment Transcription { get; set; }

        public Segment Instruction { get; set; }

        public string FilePath
        {
            get
            {
                return accessor.ImageFilePath;
            }
        }

        public bool Locked
        {
            get
            {
                return accessor.GetLocked();
            }
            set
            {
                accessor.SetLocked( value );
            }
        }

        public ImageDocumentStatus Status
        {
            get
            {
                return accessor.GetStatus();
            }
        }

        public String SourceLangCode
        {
            get
            {
                return accessor.GetSourceLanguage();
            }
        }

        public List<DocumentInfo> DocumentInfos { get; private set; }

        public bool Save()
        {
            // Starts SaveAsync on a task from the task factory and blocks until it completes; a
            // failure surfaces wrapped in AggregateException.
            return Task.Factory.StartNew( () => { return SaveAsync().Result; } ).Result;
        }
        public async Task<bool> SaveAsync()
        {
            bool changed = false;
            // The comparison uses the accessor's current value, not the copy taken in the
            // constructor, with the same null-to-Empty rule; for example, if only the instruction
            // was edited, only SetInstruction runs and the method returns true.
            Segment transcr = accessor.GetTranscript() ?? Segment.Empty;
            if( !transcr.Equals( Transcription ) )
            {
                changed = true;
                await accessor.SetTranscriptAsync( Transcription );
            }
            Segment instr = accessor.GetInstruction() ?? Segment.Empty;
            if( !instr.Equals( Instruction ) )
            {
                accessor.SetInstruction( Instruction );
                changed = true;
            }
            // True when at least one of the two segments was written.
            return changed;
        }
    }
}
