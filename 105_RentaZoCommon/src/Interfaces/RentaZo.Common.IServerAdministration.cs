/*
 * Service holding configuration page descriptions for server administration, with a list of them
 * and an add method.
 */
using RentaZo.Activator.Common;
using System.Collections.Generic;

namespace RentaZo.Common.Interfaces
{
  public interface IServerAdministration : IService
  {
    List<ConfigPageInfo> ConfigPageInfos { get; }

    void AddConfigPageInfo(ConfigPageInfo configPageInfo);
  }
}
