/*
 * Holds the query-window filter saved for one translation memory. That covers a modification date
 * range; lists of authors, modifiers, domains, subjects, client ids and project ids; an optional
 * custom filter in serializable form; tags; a role mask; and the sort choice. It is built either
 * from a QueryFilter or from every value separately, and TMAllQueryFilterSettings stores and
 * returns it only through Clone. Public read-write properties and a parameterless constructor let
 * the XML serializer persist it.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;
using static RentaZo.TranslationMemory.Common.TMAllQueryFilterSettings;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMQueryFilterSettings
    {
        private Guid tmGuid;

        /// <summary>
        /// MinValue and MaxValue span the whole DateTime range. These defaults remain only with the
        /// parameterless constructor, since both other constructors set the dates.
        /// </summary>
        private DateTime modifiedAfter = DateTime.MinValue;

        private DateTime modifiedBefore = DateTime.MaxValue;

        private string[] authors;

        private string[] modifiers;

        private string[] domain;

        private string[] subject;

        private string[] clientID;

        private string[] projectID;

        private TMAllQueryFilterSettings.SerTMFilter customFilter;

        private QueryWindowSortDimension sortDimension;

        private QueryWindowSortOrder sortOrder;

        /// <summary>
        /// Default mask for settings made by the parameterless constructor, including those
        /// GetSettings returns for an unknown memory. Both other constructors overwrite it.
        /// </summary>
        private ulong roleFilterMask = 0x7F00000000000000UL;

        private int tags;

        /// <summary>
        /// Keeps the arrays and custom filter as passed, without copying, and Clone is what
        /// supplies copies.
        /// </summary>
        public TMQueryFilterSettings(Guid tm, DateTime modAfter, DateTime modBefore, string[] authors, string[] modifiers, string[] domains, string[] subjects,
            string[] clientIDs, string[] projectIDs, TMAllQueryFilterSettings.SerTMFilter customFilter, int tags, ulong roleFilterMask, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder)
        {
            this.tmGuid = tm;
            this.modifiedAfter = modAfter;
            this.modifiedBefore = modBefore;
            this.authors = authors;
            this.modifiers = modifiers;
            this.domain = domains;
            this.subject = subjects;
            this.clientID = clientIDs;
            this.projectID = projectIDs;
            this.customFilter = customFilter;
            this.sortDimension = sortDimension;
            this.sortOrder = sortOrder;
            this.tags = tags;
            this.roleFilterMask = roleFilterMask;
        }

        /// <summary>
        /// Copies the QueryFilter's values, but the arrays stay shared with the QueryFilter. A
        /// non-null custom filter is converted into a new SerTMFilter.
        /// </summary>
        public TMQueryFilterSettings(Guid tm, QueryFilter queryfilter, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder)
        {
            this.tmGuid = tm;
            this.modifiedAfter = queryfilter.ModifiedAfter;
            this.modifiedBefore = queryfilter.ModifiedBefore;
            this.authors = queryfilter.Authors;
            this.modifiers = queryfilter.Modifiers;
            this.domain = queryfilter.Domain;
            this.subject = queryfilter.Subject;
            this.clientID = queryfilter.ClientID;
            this.projectID = queryfilter.ProjectID;
            this.customFilter = queryfilter.CustomFilter == null ? null : new SerTMFilter(queryfilter.CustomFilter);
            this.sortDimension = sortDimension;
            this.sortOrder = sortOrder;
            this.tags = queryfilter.Tags;
            this.roleFilterMask = queryfilter.RoleFilterMask;
        }

        /// <summary>
        /// Required for XML deserialization, which then sets the public properties.
        /// </summary>
        public TMQueryFilterSettings() { }

        public Guid TMGuid
        {
            get
            {
                return tmGuid;
            }

            set
            {
                tmGuid = value;
            }
        }

        /// <summary>
        /// Property names are used as they stand. Under default XML serialization they also name
        /// the stored elements, so renaming one changes the format of files already saved.
        /// </summary>
        public DateTime ModifedAfter
        {
            get
            {
                return modifiedAfter;
            }

            set
            {
                modifiedAfter = value;
            }
        }

        public DateTime ModifedBefore
        {
            get
            {
                return modifiedBefore;
            }

            set
            {
                modifiedBefore = value;
            }
        }

        public string[] Authors
        {
            get
            {
                return authors;
            }

            set
            {
                authors = value;
            }
        }

        public string[] Modifiers
        {
            get
            {
                return modifiers;
            }

            set
            {
                modifiers = value;
            }
        }

        public string[] Domain
        {
            get
            {
                return domain;
            }

            set
            {
                domain = value;
            }
        }

        public string[] Subject
        {
            get
            {
                return subject;
            }

            set
            {
                subject = value;
            }
        }

        public string[] ClientID
        {
            get
            {
                return clientID;
            }

            set
            {
                clientID = value;
            }
        }

        public string[] ProjectID
        {
            get
            {
                return projectID;
            }

            set
            {
                projectID = value;
            }
        }

        /// <summary>
        /// Holds the serializable filter, from which SerTMFilter.Clone rebuilds the live
        /// conditions.
        /// </summary>
        public TMAllQueryFilterSettings.SerTMFilter CustomFilter
        {
            get
            {
                return customFilter;
            }

            set
            {
                customFilter = value;
            }
        }

        public QueryWindowSortDimension SortDimension
        {
            get
            {
                return sortDimension;
            }

            set
            {
                sortDimension = value;
            }
        }

        public QueryWindowSortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }

            set
            {
                sortOrder = value;
            }
        }

        public ulong RoleFilterMask
        {
            get
            {
                return roleFilterMask;
            }

            set
            {
                roleFilterMask = value;
            }
        }

        public int Tags
        {
            get
            {
                return tags;
            }

            set
            {
                tags = value;
            }
        }

        /// <summary>
        /// Each string array is copied with Array.Clone, which makes a new array holding the same
        /// strings, and null arrays stay null. The custom filter goes through SerTMFilter.Clone,
        /// which returns null when the filter has no conditions list, so such a filter is dropped
        /// from the copy.
        /// </summary>
        public TMQueryFilterSettings Clone()
        {
            return new TMQueryFilterSettings(
                this.tmGuid,
                this.modifiedAfter,
                this.modifiedBefore,
                this.authors == null ? null : this.authors.Clone() as string[],
                this.modifiers == null ? null : this.modifiers.Clone() as string[],
                this.domain == null ? null : this.domain.Clone() as string[],
                this.subject == null ? null : this.subject.Clone() as string[],
                this.clientID == null ? null : this.clientID.Clone() as string[],
                this.projectID == null ? null : this.projectID.Clone() as string[],
                this.customFilter == null ? null : this.customFilter.Clone() as TMAllQueryFilterSettings.SerTMFilter,
                this.tags,
                this.roleFilterMask,
                this.sortDimension,
                this.sortOrder);
        }
    }
}
