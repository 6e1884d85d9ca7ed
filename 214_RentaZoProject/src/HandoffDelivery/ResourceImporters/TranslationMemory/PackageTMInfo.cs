/*
 * Pairs a package TM's info with its per-language project assignments.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;

public record PackageTMInfo(TMGlobalInfo TMInfo, IReadOnlyCollection<TMProjectAssignment> TMProjectAssignments);
