/*
 * Enumerates three prefix values in order: stored, changed and old.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Windows;

namespace RentaZo.DocConverterConfiguration 
{
  public enum ReimportContainerPrefix
  {
    stored,
    changed,
    old,
  }
}
