/*
 * Base description of a light resource by name, language code and type string; unlike the other
 * package model bases, it accepts null for all three.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public class PackageLightResource
    {
        public PackageLightResource(string name, string languageCode, string resourceType)
        {
            this.Name = name;
            this.LanguageCode = languageCode;
            this.Type = resourceType;
        }

        public string Name { get; }
        public string LanguageCode { get; }
        public string Type { get; }
    }
}
