/*
 * Translates version-history models to protobuf DTOs and back. This covers a major version with
 * its chain of minor versions, the metadata of each minor version, its polymorphic details object
 * and its creation-reason enum. The major-version converters hand each minor version to the
 * minor-version converters, which in turn use the details type switch and the reason mapping
 * further down. Enum-typed detail fields travel as ints. Every switch throws
 * ArgumentOutOfRangeException on a subtype or enum member it does not list, so a new kind of
 * details or a new reason needs a case in both directions.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Models.Date.Converters;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.ServerProject.Models;

namespace RentaZo.Networking.Common.Model.VersionInfo.Converters
{
    public static class MajorVersionInfoDtoConverterExtensions
    {
        /// <summary>
        /// Walks the minor versions from CurrentMinorVersion down to 0, so the DTO lists them
        /// newest first. With CurrentMinorVersion 2 the list holds minor 2, then 1, then 0. Each
        /// entry is fetched through GetMinorVersionInfo and converted by the MinorVersionInfo
        /// overload below.
        /// </summary>
        public static MajorVersionInfoDto ToDto(this MajorVersionInfo model)
        {
            var dto = new MajorVersionInfoDto()
            {
                MajorVersion = model.MajorVersion,
                MinorVersions = new List<MinorVersionInfoDto>()
            };

            // Counting downward fixes the DTO order that ToModel relies on. If CurrentMinorVersion
            // is below zero the loop runs no times, and MinorVersions stays an empty list rather
            // than null.
            for (var i = model.CurrentMinorVersion; i >= 0; i--)
            {
                var item = model.GetMinorVersionInfo(i);

                // Each entry converts its own details and reason, so an unmapped details type or
                // reason in any one minor version makes the whole major-version conversion throw.
                dto.MinorVersions.Add(item.ToDto());
            }

            return dto;
        }

        /// <summary>
        /// Rebuilds the major version by reading the DTO list from its last element to its first,
        /// which undoes the newest-first order of ToDto. For the list 2, 1, 0 it calls
        /// AddMinorVersion with minor 0, then 1, then 2. MinorVersions is read without a null
        /// check, so the DTO must carry a list, which may be empty.
        /// </summary>
        public static MajorVersionInfo ToModel(this MajorVersionInfoDto dto)
        {
            var model = new MajorVersionInfo()
            {
                MajorVersion = dto.MajorVersion
            };
            
            // The reverse walk matters because AddMinorVersion is called in loop order, and a
            // forward loop would hand it the newest minor version first.
            for (var i = dto.MinorVersions.Count - 1; i >= 0; i--)
            {
                // Each element goes through the MinorVersionInfo overload of ToModel. If it meets
                // an unmapped reason or details type, the exception propagates and no major
                // version is returned.
                model.AddMinorVersion(dto.MinorVersions[i].ToModel());
            }

            return model;
        }

        /// <summary>
        /// Copies the minor-version metadata field for field. CreationTime and Details are
        /// converted only when present, so a missing value stays null. CreateReason is always
        /// mapped, and it throws for a reason with no DTO counterpart.
        /// </summary>
        public static MinorVersionInfoDto ToDto(this MinorVersionInfo model)
        {
            var dto = new MinorVersionInfoDto()
            {
                CreationTime = model.CreationTime?.ToDto(),
                CreatorUser = model.CreatorUser,
                Comment = model.Comment,
                Details = model.Details?.ToDto(),
                CreateReason = model.CreateReason.ToDto(),
                CreatedThroughView = model.CreatedThroughView,
                Tag = model.Tag,
                MinorVersionStoreFilePos = model.MinorVersionStoreFilePos
            };

            return dto;
        }

        /// <summary>
        /// Builds the model through MinorVersionCreateParams, where reason, user, details, comment
        /// and time are constructor arguments and CreatedThroughView and Tag are set by
        /// initializer. It then wraps those params in a new MinorVersionInfo.
        /// </summary>
        public static MinorVersionInfo ToModel(this MinorVersionInfoDto dto)
        {
            // A DTO without CreationTime yields TimeStamp.MinValue, so a null time written by
            // ToDto comes back as MinValue, not null. Details, in contrast, maps null back to
            // null.
            var creationParams = new MinorVersionCreateParams(
                reason: dto.CreateReason.ToModel(),
                creatorUser: dto.CreatorUser,
                details: dto.Details?.ToModel(),
                comment: dto.Comment,
                creationTime: dto.CreationTime?.ToTimeStamp() ?? Bridarix.Utils.TimeStamp.MinValue
            )
            {
                CreatedThroughView = dto.CreatedThroughView,
                Tag = dto.Tag
            };

            // The store file position is assigned on the finished model, outside the create
            // params, and passes through unchanged in both directions.
            var model = new MinorVersionInfo(creationParams)
            {
                MinorVersionStoreFilePos = dto.MinorVersionStoreFilePos
            };

            return model;
        }

        /// <summary>
        /// Picks the DTO subclass that matches the runtime type of the details object and copies
        /// its fields, casting each enum to int for the wire. Type patterns are tried top to
        /// bottom, so a class derived from a listed type takes the first case it matches. A null
        /// model matches no case and reaches the throwing default, but the minor-version converter
        /// above calls this only through ?., so null never arrives from there.
        /// </summary>
        public static MinorVersionDetailsBaseDto ToDto(this MinorVersionDetailsBase model)
        {
            MinorVersionDetailsBaseDto dto;

            switch (model)
            {
                // All five enum-typed option fields are stored as their int values. The reverse
                // cast in ToModel restores the same members only while both sides keep the same
                // numeric values for these enums.
                case MinorVersionDetailsBilingExport bilingExport:
                    dto = new MinorVersionDetailsBilingExportDto()
                    {
                        TargetPath = bilingExport.TargetPath,
                        BilingualType = (int)bilingExport.BilingualType,
                        TwoColumpRtfProperties = (int)bilingExport.TwoColumpRtfProperties,
                        TableDocxProperties = (int)bilingExport.TableDocxProperties,
                        BilingRtfProperties = (int)bilingExport.BilingRtfProperties,
                        XliffProperties = (int)bilingExport.XliffProperties
                    };
                    break;
                // The bilingual type is sent as an int and read back as
                // MinorVersionDetailsBilingExport.BilingType, the same enum the export case uses.
                case MinorVersionDetailsBilingualUpdate bilingUpdate:               
                    dto = new MinorVersionDetailsBilingualUpdateDto()
                    {
                        SourcePath = bilingUpdate.SourcePath,
                        BilingualType = (int)bilingUpdate.BilingualType
                    };
                    break;
                // Only the source language is carried, and it is copied unchanged.
                case MinorVersionDetailsCloned cloned:
                    dto = new MinorVersionDetailsClonedDto()
                    {
                        SourceLanguage = cloned.SourceLanguage
                    };
                    break;
                // HandoffRole and Partial are copied as they are, with no conversion step.
                case MinorVersionDetailsDelivery delivery:              
                    dto = new MinorVersionDetailsDeliveryDto()
                    {
                        HandoffRole = delivery.HandoffRole,
                        Partial = delivery.Partial
                    };
                    break;
                // Deadline is converted by its own ToDto with no null-conditional, unlike the
                // null-checked CreationTime in the minor-version converter.
                case MinorVersionDetailsHandoff handoff:
                    dto = new MinorVersionDetailsHandoffDto()
                    {
                        Deadline = handoff.Deadline.ToDto(),
                        Role = handoff.Role,
                        User = handoff.User
                    };
                    break;
                case MinorVersionDetailsImport import:                   
                    dto = new MinorVersionDetailsImportDto()
                    {
                        FilePath = import.FilePath
                    };
                    break;
                // Both row counts pass through as plain ints. Each is assigned by name, so the
                // protobuf field numbers of the DTO do not affect this mapping.
                case MinorVersionDetailsMTFinished mtFinished:
                    dto = new MinorVersionDetailsMTFinishedDto()
                    {
                        NumOfSkippedRows = mtFinished.NumOfSkippedRows,
                        NumOfUpdatedRows = mtFinished.NumOfUpdatedRows
                    };
                    break;
                // Acceptance and Options leave as ints, and ToModel casts them back to the enums
                // nested in MinorVersionDetailsPreTranslate.
                case MinorVersionDetailsPreTranslate preTranslate:                  
                    dto = new MinorVersionDetailsPreTranslateDto()
                    {
                        Acceptance = (int)preTranslate.Acceptance,
                        Options = (int)preTranslate.Options
                    };
                    break;
                // The old and new workflow statuses are copied as raw ushort values with no
                // mapping between status sets.
                case MinorVersionDetailsServerDelivery serverDelivery:                   
                    dto = new MinorVersionDetailsServerDeliveryDto()
                    {
                        NewWorkflowStatus = serverDelivery.NewWorkflowStatus,
                        OldWorkflowStatus = serverDelivery.OldWorkflowStatus
                    };
                    break;
                // The revert detail holds a major and a minor version number, and both pass
                // through unchanged.
                case RevertMinorVersionDetail revertDetail:
                    dto = new RevertMinorVersionDetailDto()
                    {
                        MajorVersionNumber = revertDetail.MajorVersionNumber,
                        MinorVersionNumber = revertDetail.MinorVersionNumber
                    };
                    break;
                // The changed-segment count is copied as an int.
                case MinorVersionDetailsMonolingualUpdate monolingualUpdate:                
                    dto = new MinorVersionDetailsMonolingualUpdateDto()
                    {
                        NumChangedSegments = monolingualUpdate.NumChangedSegments
                    };
                    break;
                // Any details subtype not listed above, and null, lands here. A details class
                // added without a case makes serializing any minor version that carries it throw.
                default:
                    throw new ArgumentOutOfRangeException(nameof(model), model, null);
            }

            return dto;
        }

        /// <summary>
        /// Mirrors the switch above: it selects the model class from the runtime DTO type and casts
        /// each int back to its enum. The casts do not check the value, so an int with no defined
        /// enum member becomes an enum holding that number, not an error.
        /// </summary>
        public static MinorVersionDetailsBase ToModel(this MinorVersionDetailsBaseDto dto)
        {
            MinorVersionDetailsBase model;

            switch (dto)
            {
                // The five ints are cast back to the option enums nested in
                // MinorVersionDetailsBilingExport, in the same field pairing that ToDto used.
                case MinorVersionDetailsBilingExportDto bilingExport:             
                    model = new MinorVersionDetailsBilingExport
                    {
                        TargetPath = bilingExport.TargetPath,
                        BilingualType = (MinorVersionDetailsBilingExport.BilingType)bilingExport.BilingualType,
                        TwoColumpRtfProperties = (MinorVersionDetailsBilingExport.TwoColumnRtfOptions)bilingExport.TwoColumpRtfProperties,
                        TableDocxProperties = (MinorVersionDetailsBilingExport.TableDocxOptions)bilingExport.TableDocxProperties,
                        BilingRtfProperties = (MinorVersionDetailsBilingExport.BilingRtfOptions)bilingExport.BilingRtfProperties,
                        XliffProperties = (MinorVersionDetailsBilingExport.XliffOptions)bilingExport.XliffProperties
                    };
                    break;
                // The bilingual update reuses the BilingType enum of the export details, which
                // matches the cast in ToDto.
                case MinorVersionDetailsBilingualUpdateDto bilingUpdate:            
                    model = new MinorVersionDetailsBilingualUpdate
                    {
                        SourcePath = bilingUpdate.SourcePath,
                        BilingualType = (MinorVersionDetailsBilingExport.BilingType)bilingUpdate.BilingualType
                    };
                    break;
                case MinorVersionDetailsClonedDto cloned:
                    model = new MinorVersionDetailsCloned
                    {
                        SourceLanguage = cloned.SourceLanguage
                    };
                    break;
                case MinorVersionDetailsDeliveryDto delivery:
                    model = new MinorVersionDetailsDelivery
                    {
                        HandoffRole = delivery.HandoffRole,
                        Partial = delivery.Partial
                    };
                    break;
                // Deadline is converted back through its ToModel counterpart, again with no
                // null-conditional.
                case MinorVersionDetailsHandoffDto handoff:
                    model = new MinorVersionDetailsHandoff
                    {
                        Deadline = handoff.Deadline.ToModel(),
                        Role = handoff.Role,
                        User = handoff.User
                    };
                    break;
                case MinorVersionDetailsImportDto import:              
                    model = new MinorVersionDetailsImport
                    {
                        FilePath = import.FilePath
                    };
                    break;
                case MinorVersionDetailsMTFinishedDto mtFinished:
                    model = new MinorVersionDetailsMTFinished
                    {
                        NumOfSkippedRows = mtFinished.NumOfSkippedRows,
                        NumOfUpdatedRows = mtFinished.NumOfUpdatedRows
                    };
                    break;
                // These casts restore the enum values that ToDto turned into ints, and they assume
                // both ends agree on the numbering.
                case MinorVersionDetailsPreTranslateDto preTranslate:                  
                    model = new MinorVersionDetailsPreTranslate
                    {
                        Acceptance = (MinorVersionDetailsPreTranslate.PreTranslateAcceptance)preTranslate.Acceptance,
                        Options = (MinorVersionDetailsPreTranslate.PreTranslateOptions)preTranslate.Options
                    };
                    break;
                // The workflow statuses come back as the same ushort values that were sent.
                case MinorVersionDetailsServerDeliveryDto serverDelivery:                    
                    model = new MinorVersionDetailsServerDelivery
                    {
                        NewWorkflowStatus = serverDelivery.NewWorkflowStatus,
                        OldWorkflowStatus = serverDelivery.OldWorkflowStatus
                    };
                    break;
                case RevertMinorVersionDetailDto revertMinorVersion:
                    model = new RevertMinorVersionDetail()
                    {
                        MajorVersionNumber = revertMinorVersion.MajorVersionNumber,
                        MinorVersionNumber = revertMinorVersion.MinorVersionNumber
                    };
                    break;
                case MinorVersionDetailsMonolingualUpdateDto monolingualUpdate:
                    model = new MinorVersionDetailsMonolingualUpdate()
                    {
                        NumChangedSegments = monolingualUpdate.NumChangedSegments
                    };
                    break;
                // An unlisted DTO subtype or a null DTO throws here. The minor-version ToModel
                // calls this only when Details is non-null.
                default:
                    throw new ArgumentOutOfRangeException(nameof(dto), dto, null);
            }

            return model;
        }

        /// <summary>
        /// Maps each creation reason to the DTO member of the same name, one case per member, so
        /// the result never depends on the two enums sharing numeric values. A member missing here
        /// throws ArgumentOutOfRangeException rather than falling back to UnknownReason.
        /// </summary>
        public static MinorCreationReasonDto ToDto(this MinorCreationReason model)
        {
            MinorCreationReasonDto dto;

            switch (model)
            {
                case MinorCreationReason.Import:
                    dto = MinorCreationReasonDto.Import;
                    break;
                case MinorCreationReason.BilingualExport:
                    dto = MinorCreationReasonDto.BilingualExport;
                    break;
                case MinorCreationReason.Reimport:
                    dto = MinorCreationReasonDto.Reimport;
                    break;
                case MinorCreationReason.ClonedFromOtherTargetLang:
                    dto = MinorCreationReasonDto.ClonedFromOtherTargetLang;
                    break;
                case MinorCreationReason.CreateHandoff:
                    dto = MinorCreationReasonDto.CreateHandoff;
                    break;
                case MinorCreationReason.CreateDelivery:
                    dto = MinorCreationReasonDto.CreateDelivery;
                    break;
                case MinorCreationReason.BeforeReceivingDelivery:
                    dto = MinorCreationReasonDto.BeforeReceivingDelivery;
                    break;
                case MinorCreationReason.AfterReceivingDelivery:
                    dto = MinorCreationReasonDto.AfterReceivingDelivery;
                    break;
                case MinorCreationReason.BeforeBilingualUpdate:
                    dto = MinorCreationReasonDto.BeforeBilingualUpdate;
                    break;
                case MinorCreationReason.AfterBilingualUpdate:
                    dto = MinorCreationReasonDto.AfterBilingualUpdate;
                    break;
                case MinorCreationReason.Snapshot:
                    dto = MinorCreationReasonDto.Snapshot;
                    break;
                case MinorCreationReason.Export:
                    dto = MinorCreationReasonDto.Export;
                    break;
                case MinorCreationReason.EnterProject:
                    dto = MinorCreationReasonDto.EnterProject;
                    break;
                case MinorCreationReason.Synchro:
                    dto = MinorCreationReasonDto.Synchro;
                    break;
                case MinorCreationReason.BeforePreTranslate:
                    dto = MinorCreationReasonDto.BeforePreTranslate;
                    break;
                case MinorCreationReason.AfterPreTranslate:
                    dto = MinorCreationReasonDto.AfterPreTranslate;
                    break;
                case MinorCreationReason.Delivered:
                    dto = MinorCreationReasonDto.Delivered;
                    break;
                case MinorCreationReason.Returned:
                    dto = MinorCreationReasonDto.Returned;
                    break;
                case MinorCreationReason.WorkflowStatusChanged:
                    dto = MinorCreationReasonDto.WorkflowStatusChanged;
                    break;
                case MinorCreationReason.FinalizeBeforeReimport:
                    dto = MinorCreationReasonDto.FinalizeBeforeReimport;
                    break;
                case MinorCreationReason.LaunchProject:
                    dto = MinorCreationReasonDto.LaunchProject;
                    break;
                case MinorCreationReason.MachineTranslationInitiated:
                    dto = MinorCreationReasonDto.MachineTranslationInitiated;
                    break;
                case MinorCreationReason.MachineTranslationResultsFetched:
                    dto = MinorCreationReasonDto.MachineTranslationResultsFetched;
                    break;
                // UnknownReason maps like any other member and is not used as a fallback for
                // unlisted values.
                case MinorCreationReason.UnknownReason:
                    dto = MinorCreationReasonDto.UnknownReason;
                    break;
                case MinorCreationReason.BeforeVersionRevert:
                    dto = MinorCreationReasonDto.BeforeVersionRevert;
                    break;
                case MinorCreationReason.VersionReverted:
                    dto = MinorCreationReasonDto.VersionReverted;
                    break;
                case MinorCreationReason.BeforeUpdateFromHandoff:
                    dto = MinorCreationReasonDto.BeforeUpdateFromHandoff;
                    break;
                case MinorCreationReason.AfterUpdateFromHandoff:
                    dto = MinorCreationReasonDto.AfterUpdateFromHandoff;
                    break;
                case MinorCreationReason.BeforeMonolingualUpdate:
                    dto = MinorCreationReasonDto.BeforeMonolingualUpdate;
                    break;
                case MinorCreationReason.AfterMonolingualUpdate:
                    dto = MinorCreationReasonDto.AfterMonolingualUpdate;
                    break;
                // Reached by an undefined numeric value, or by a member added to
                // MinorCreationReason without a case here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(model), model, null);
            }

            return dto;
        }

        /// <summary>
        /// Inverse of the mapping above, matched by member name. Both switches must list the same
        /// members, or a round trip throws in one direction.
        /// </summary>
        public static MinorCreationReason ToModel(this MinorCreationReasonDto dto)
        {
            MinorCreationReason model;

            switch (dto)
            {
                case MinorCreationReasonDto.Import:
                    model = MinorCreationReason.Import;
                    break;
                case MinorCreationReasonDto.BilingualExport:
                    model = MinorCreationReason.BilingualExport;
                    break;
                case MinorCreationReasonDto.Reimport:
                    model = MinorCreationReason.Reimport;
                    break;
                case MinorCreationReasonDto.ClonedFromOtherTargetLang:
                    model = MinorCreationReason.ClonedFromOtherTargetLang;
                    break;
                case MinorCreationReasonDto.CreateHandoff:
                    model = MinorCreationReason.CreateHandoff;
                    break;
                case MinorCreationReasonDto.CreateDelivery:
                    model = MinorCreationReason.CreateDelivery;
                    break;
                case MinorCreationReasonDto.BeforeReceivingDelivery:
                    model = MinorCreationReason.BeforeReceivingDelivery;
                    break;
                case MinorCreationReasonDto.AfterReceivingDelivery:
                    model = MinorCreationReason.AfterReceivingDelivery;
                    break;
                case MinorCreationReasonDto.BeforeBilingualUpdate:
                    model = MinorCreationReason.BeforeBilingualUpdate;
                    break;
                case MinorCreationReasonDto.AfterBilingualUpdate:
                    model = MinorCreationReason.AfterBilingualUpdate;
                    break;
                case MinorCreationReasonDto.Snapshot:
                    model = MinorCreationReason.Snapshot;
                    break;
                case MinorCreationReasonDto.Export:
                    model = MinorCreationReason.Export;
                    break;
                case MinorCreationReasonDto.EnterProject:
                    model = MinorCreationReason.EnterProject;
                    break;
                case MinorCreationReasonDto.Synchro:
                    model = MinorCreationReason.Synchro;
                    break;
                case MinorCreationReasonDto.BeforePreTranslate:
                    model = MinorCreationReason.BeforePreTranslate;
                    break;
                case MinorCreationReasonDto.AfterPreTranslate:
                    model = MinorCreationReason.AfterPreTranslate;
                    break;
                case MinorCreationReasonDto.Delivered:
                    model = MinorCreationReason.Delivered;
                    break;
                case MinorCreationReasonDto.Returned:
                    model = MinorCreationReason.Returned;
                    break;
                case MinorCreationReasonDto.WorkflowStatusChanged:
                    model = MinorCreationReason.WorkflowStatusChanged;
                    break;
                case MinorCreationReasonDto.FinalizeBeforeReimport:
                    model = MinorCreationReason.FinalizeBeforeReimport;
                    break;
                case MinorCreationReasonDto.LaunchProject:
                    model = MinorCreationReason.LaunchProject;
                    break;
                case MinorCreationReasonDto.MachineTranslationInitiated:
                    model = MinorCreationReason.MachineTranslationInitiated;
                    break;
                case MinorCreationReasonDto.MachineTranslationResultsFetched:
                    model = MinorCreationReason.MachineTranslationResultsFetched;
                    break;
                case MinorCreationReasonDto.UnknownReason:
                    model = MinorCreationReason.UnknownReason;
                    break;
                case MinorCreationReasonDto.BeforeVersionRevert:
                    model = MinorCreationReason.BeforeVersionRevert;
                    break;
                case MinorCreationReasonDto.VersionReverted:
                    model = MinorCreationReason.VersionReverted;
                    break;
                case MinorCreationReasonDto.BeforeUpdateFromHandoff:
                    model = MinorCreationReason.BeforeUpdateFromHandoff;
                    break;
                case MinorCreationReasonDto.AfterUpdateFromHandoff:
                    model = MinorCreationReason.AfterUpdateFromHandoff;
                    break;
                case MinorCreationReasonDto.BeforeMonolingualUpdate:
                    model = MinorCreationReason.BeforeMonolingualUpdate;
                    break;
                case MinorCreationReasonDto.AfterMonolingualUpdate:
                    model = MinorCreationReason.AfterMonolingualUpdate;
                    break;
                // Ends here when a received value has no named member, or when a member was added
                // to MinorCreationReasonDto without a case.
                default:
                    throw new ArgumentOutOfRangeException(nameof(dto), dto, null);
            }

            return model;
        }
    }
}
