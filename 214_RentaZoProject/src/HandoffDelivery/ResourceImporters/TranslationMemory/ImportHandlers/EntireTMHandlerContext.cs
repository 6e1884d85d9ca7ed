/*
 * Adds the package TM and the shared old-to-new TM Guid map that EntireTMHandler fills after
 * import.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public record EntireTMHandlerContext : LocalTMHandlerContext {
    public required PackageTMInfo PackageTMInfo { get; init; }
    public required Dictionary<Guid, Guid> TMGuidMapping { get; init; }
}
