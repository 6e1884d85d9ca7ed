/*
 * Carries everything one LightResourceImportHandler needs for a single import. Every member is
 * required and init-only, so each must be set when the context is created.
 * LightResourceGuidMapping is a mutable dictionary that the handler adds to, so contexts sharing
 * one instance share mappings across imports.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers
{
    public record LightResourceImportHandlerContext
    {
        public required IJob ParentJob { get; init; }
        public required IProgressContext ProgressContext { get; init; }
        public required IHandoffLightResourceFunctions LightResourceFunctions { get; init; }
        public required IHandoffLightResourceSource LightResourceSource { get; init; }
        public required ProjectBasicInfo ProjectInfo { get; init; }
        public required PackageLightResourceInfo PackageLightResourceInfo { get; init; }
        public required Dictionary<Guid, Guid> LightResourceGuidMapping { get; init; }
        public required string MqresPath { get; init; }
        public required string ResourceTypeName { get; init; }
    }
}
