/*
 * Identifies a translation package view model by its package Guid.
 */
using System;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.TranslationsTab
{
    internal interface ITranslationPackageViewModel
    {
        Guid PackageId { get; }
    }
}
