/*
 * Serializable value pairing a manual lookup's Guid with its manual lookup settings and an index
 * into the client's project info collection.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public struct ManualLookupServerInfo
{
	public Guid Guid;
	public ManualTBLookupSettings querySettings;
	public int IndexInProjectInfoCollectionOnClient;
}
