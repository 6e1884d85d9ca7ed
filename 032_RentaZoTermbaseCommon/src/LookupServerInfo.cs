/*
 * Serializable value pairing a lookup server's Guid with its query info and an index into the
 * client's project info collection.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public struct LookupServerInfo
{
	public Guid Guid;
	public TBQueryInfo QueryInfo;
	public int IndexInProjectInfoCollectionOnClient;
}
