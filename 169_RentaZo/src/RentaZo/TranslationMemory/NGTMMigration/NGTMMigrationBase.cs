/*
 * Serves as a base for translation-memory migration jobs. Its constructor stores the TM info and
 * fills JobInfo with a localized description containing the TM name, the non-gradual progress flag
 * and the migration job type id.
 */
using System;
using System.Text;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Languages;
using RentaZo.Common.Framework;

namespace RentaZo.TranslationMemory.NGTMMigration
{
    public abstract class NGTMMigrationBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        protected TMGlobalInfo info;

        protected NGTMMigrationBase(TMGlobalInfo info)
        {
            this.info = info;

            JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration"), info.Name);
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.JobTypeId = JobTypeIds.NGTMMigration;
        }
    }
}
