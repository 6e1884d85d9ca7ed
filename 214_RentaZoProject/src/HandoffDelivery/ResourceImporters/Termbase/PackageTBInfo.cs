/*
 * Pairs a package termbase description with its project assignments.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

public record PackageTBInfo(TBGlobalInfo TBInfo, IReadOnlyCollection<TBProjectAssignment> TBProjectAssignments);
