/*
 * Describes one project in the backup scope together with the locally held resources it uses,
 * which other scopes can match against their own items. The record-based constructor derives
 * languages, local last access and the resource collections from the project data, then hands them
 * to the primary constructor. Translation memories and termbases map each Guid to whether any
 * project entry for it is master or primary, while the other resources are plain Guid sets. Clone
 * goes through the copy constructor, which also carries selection and disabled state.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.Muse.GUI;
using RentaZo.Project;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal class ProjectScopeItem : ScopeItem
    {
        public ProjectScopeItem(Guid id, string name, IReadOnlyCollection<string> languages, DateTime lastAccessed,
            IReadOnlyDictionary<Guid, bool> translationMemories, IReadOnlyDictionary<Guid, bool> termBases, IReadOnlyCollection<Guid> corpora,
            IReadOnlyCollection<Guid> lightResources, IReadOnlyCollection<Guid> muses)
            : base(id, name)
        {
            // Null collections become empty ones. The Guid lists are copied into new hash sets,
            // while the two dictionaries are kept by reference.
            Languages = languages ?? Array.Empty<string>();
            LastAccessed = lastAccessed;
            TranslationMemories = translationMemories ?? new Dictionary<Guid, bool>();
            TermBases = termBases ?? new Dictionary<Guid, bool>();
            Corpora = corpora?.ToHashSet() ?? new HashSet<Guid>();
            LightResources = lightResources?.ToHashSet() ?? new HashSet<Guid>();
            Muses = muses?.ToHashSet() ?? new HashSet<Guid>();
        }

        /// <summary>
        /// Languages list the source first, then the targets, as display names. Only local TMs,
        /// termbases and corpora and non-remote Muses are kept. Grouping by Guid merges repeated
        /// entries, so a TM listed twice, once as primary, maps to true.
        /// </summary>
        public ProjectScopeItem(ProjectAdminInfoBlock project, ProjectInfo projectRecord,
            IReadOnlyCollection<Guid> lightResources)
            : this(project.CoreInfo.ID, project.CoreInfo.Name,
                new[] { project.CoreInfo.SourceLanguage }.Concat(project.CoreInfo.TargetLanguages).Select(l => l.DisplayName)
                    .ToArray(), project.LastAccess.AsLocalDateTime(),
                projectRecord.TMProjectInfos.GetAll(tm => tm.GlobalInfo.IsLocal()).GroupBy(tm => tm.Guid)
                    .ToDictionary(tmGroup => tmGroup.Key, tmGroup => tmGroup.Any(tm => tm.IsMaster || tm.IsPrimary)),
                projectRecord.TBProjectInfos.GetAll(tb => tb.GlobalInfo.IsLocal()).GroupBy(tb => tb.Guid)
                    .ToDictionary(tbGroup => tbGroup.Key, tbGroup => tbGroup.Any(tb => tb.IsPrimary)),
                projectRecord.RDProjectInfos.CorpusList.Where(c => c.IsLocal()).Select(c => c.Guid)
                    .ToHashSet(), lightResources,
                projectRecord.MuseProjectInfos.Muses.Where(m => !m.IsRemote).Select(m => m.MuseGuid).ToHashSet())
        {
        }

        public ProjectScopeItem(ProjectScopeItem other) : this(other.Id, other.Name, other.Languages,
            other.LastAccessed, other.TranslationMemories, other.TermBases, other.Corpora.ToHashSet(),
            other.LightResources.ToHashSet(), other.Muses.ToHashSet())
        {
            // The chained constructor leaves the item selected and enabled, so the source's state
            // is copied over. A disabled source reports IsSelected as true.
            IsSelected = other.IsSelected;
            IsDisabled = other.IsDisabled;
        }

        public IReadOnlyCollection<string> Languages { get; }

        public DateTime LastAccessed { get; }

        public IReadOnlyDictionary<Guid, bool> TranslationMemories { get; }

        public IReadOnlyDictionary<Guid, bool> TermBases { get; }

        public IReadOnlyCollection<Guid> Corpora { get; }

        public IReadOnlyCollection<Guid> LightResources { get; }

        public IReadOnlyCollection<Guid> Muses { get; }

        public override string ToolTip => LanguageCollectionToStringConverter.GetToolTip(Languages);

        public override ScopeItem Clone()
        {
            return new ProjectScopeItem(this);
        }
    }
}
