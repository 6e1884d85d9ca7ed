/*
 * Serializable description of a termbase filter: its own guid, the owning termbase's guid and
 * name, a display name and description, a default flag and an entry-level criterion, all kept in
 * plain properties.
 */
using System;
using RentaZo.Activator;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Common.Model;
using System.ServiceModel;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Termbase.Common;
namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBFilterInfo
    {
        Guid guid;
        /// <summary>
        /// A new filter has TBGuid Guid.Empty until one is assigned.
        /// </summary>
        Guid tbGuid = Guid.Empty;
        string tbName;
        string name, description;

        /// <summary>
        /// Nullable and OptionalField, so data saved without it loads as null rather than false.
        /// </summary>
        [OptionalField]
        public bool? IsDefault;

        TBFilterCriterion<TBFilterContext.Entry> criterion;

        public Guid Guid { get { return guid; } set { guid = value; } }
        public Guid TBGuid { get { return tbGuid; } set { tbGuid = value; } }
        public string TBName { get { return tbName; } set { tbName = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Description { get { return description; } set { description = value; } }
        public TBFilterCriterion<TBFilterContext.Entry> Criterion { get { return criterion; } set { criterion = value; } }
    }

}
