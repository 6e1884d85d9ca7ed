/*
 * Resolves a template's reviewer configuration to one of the available configuration entries,
 * trying looser matches in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;

namespace RentaZo.Project.ServerProject.InCountryReview
{
    public class IcrConfigClientSelector
    {
        private readonly IReadOnlyCollection<IcrConfigMeta> configs;
        public IcrConfigClientSelector(
            IReadOnlyCollection<IcrConfigMeta> configs)
        {
            this.configs = configs;
        }

        public IcrConfigMeta Find(TemplateOnlineProjectIcrConfig templateConfig)
        {
            // Tries a match by Id, then by Name, then the entry whose Id is Guid.Empty, and
            // returns null if all three miss; templateConfig must not be null.
            return configs.FirstOrDefault(c => c.Id == templateConfig.Id)
                ?? configs.FirstOrDefault(c => c.Name == templateConfig.Name)
                ?? configs.FirstOrDefault(c => c.Id == Guid.Empty);
        }
    }
}
