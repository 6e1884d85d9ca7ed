/*
 * Service that holds configuration page descriptions, with a list of them and an add method.
 */
using RentaZo.Activator.Common;
using System.Collections.Generic;

namespace RentaZo.Common.Interfaces
{
  public interface IGlobalConfiguration : IService
  {
    List<ConfigPageInfo> ConfigPageInfos { get; }

    void AddConfigPageInfo(ConfigPageInfo configPageInfo);
  }
}
