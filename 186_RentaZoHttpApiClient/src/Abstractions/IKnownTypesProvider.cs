/*
 * Supplies extra types that DataContractApiClient passes to DataContractSerializer as known types.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.HttpApiClient.Abstractions
{
    public interface IKnownTypesProvider
    {
        IEnumerable<Type> KnownTypes { get; }
    }
}
