/*
 * Carries an in-country review configuration's Id and Name. It can be built from a server meta
 * object or turned into a template config. Both conversions copy only those two values.
 */
using System;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor.Models
{
    internal class IcrConfigMetaGui
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        internal TemplateOnlineProjectIcrConfig ToTemplate()
        {
            return new TemplateOnlineProjectIcrConfig
            {
                Id = Id,
                Name = Name
            };
        }

        internal static IcrConfigMetaGui FromMeta(IcrConfigMeta meta)
        {
            return new IcrConfigMetaGui
            {
                Id = meta.Id,
                Name = meta.Name
            };
        }
    }
}
