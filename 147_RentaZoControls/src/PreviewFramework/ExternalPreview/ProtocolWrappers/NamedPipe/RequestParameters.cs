/*
 * Defines the JSON payloads carried inside pipe commands. Incoming request payloads implement
 * IInputParameter and validate in two stages. Json.NET's Required.Always rejects a missing or null
 * field during deserialization, and IsValid then checks the values in a fixed order and reports
 * only the first rule that fails. Outgoing payloads are built from ExternalPreview entities
 * through copy constructors or carry a result such as accepted, refused or invalid, where the
 * invalid result includes the original PipeCommand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RentaZo.Controls.PreviewFramework.ExternalPreview.Entities;
using RentaZo.Languages;
using Newtonsoft.Json;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
#pragma warning disable IDE1006 // Naming styles

    /// <summary>
    /// On failure this returns false and sets validationError to the first rule broken. On success
    /// it returns true with validationError null.
    /// </summary>
    interface IInputParameter
    {
        bool IsValid(out string validationError);
    }

    #region CommandRequst
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ChangeHighlightRequestFromPreviewToolParameters : IInputParameter
    {
        /// <summary>
        /// Required.Always cannot catch an all-zero Guid because a Guid is never null, so IsValid
        /// checks Guid.Empty separately.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        /// <summary>
        /// Json.NET has already rejected a missing or null value here, so IsValid only needs to
        /// reject empty or whitespace ids.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string PreviewPartId;

        /// <summary>
        /// Language code of the source content.
        /// Can be null in case the source has not changed.
        /// </summary>
        public string SourceLangCode;

        /// <summary>
        /// Language code of the target content.
        /// Can be null in case the target has not changed.
        /// </summary>
        public string TargetLangCode;

        /// <summary>
        /// These strings matter to validation only when the matching focused range is present,
        /// because the range is checked against their length.
        /// </summary>
        public string SourceContent;
        public string TargetContent;

        /// <summary>
        /// Null means no source range is sent, and the range check is then skipped entirely.
        /// </summary>
        public FocusedRange SourceFocusedRange;

        public FocusedRange TargetFocusedRange;

        /// <summary>
        /// The order of checks fixes which error is reported when several rules fail: preview tool
        /// id, part id, language codes, source range, then target range.
        /// </summary>
        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(PreviewPartId))
            {
                validationError = "The id of the preview part cannot be empty.";
                return false;
            }

            // A null code skips the check, and any non-null code must be accepted by LanguageData.
            if (SourceLangCode != null && !LanguageData.IsValidSourceLang(SourceLangCode))
            {
                validationError = "The source language code is not valid source language code.";
                return false;
            }

            if (TargetLangCode != null && !LanguageData.IsValidTargetLang(TargetLangCode))
            {
                validationError = "The target language code is not valid target language code.";
                return false;
            }

            if (SourceFocusedRange != null)
            {
                // The end check is written as Length greater than Content.Length minus StartIndex
                // so that StartIndex plus Length cannot overflow. For a five-character content,
                // start 3 with length 2 passes because 2 is not greater than 2. Start 3 with
                // length 3 fails. Start 5 with length 0 passes, so an empty range at the very end
                // is allowed. Start 6 gives a limit of -1, so every length fails. A range given
                // without its content always fails.
                if (SourceFocusedRange.StartIndex < 0 || SourceFocusedRange.Length < 0
                    || SourceContent == null
                    || SourceFocusedRange.Length > SourceContent.Length - SourceFocusedRange.StartIndex)
                {
                    validationError = "The source focused range is not valid.";
                    return false;
                }
            }

            if (TargetFocusedRange != null)
            {
                // Uses the same rules as the source range, applied to TargetContent.
                if (TargetFocusedRange.StartIndex < 0 || TargetFocusedRange.Length < 0
                    || TargetContent == null
                    || TargetFocusedRange.Length > TargetContent.Length - TargetFocusedRange.StartIndex)
                {
                    validationError = "The target focused range is not valid.";
                    return false;
                }
            }

            validationError = null;
            return true;
        }
    }

    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ConnectionRequestParameters : IInputParameter
    {
        /// <summary>
        /// Json.NET rejects JSON without this field, and IsValid rejects the all-zero Guid.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            validationError = null;
            return true;
        }
    }

    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ContentUpdateRequestFromPreviewToolParameters : IInputParameter
    {
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        /// <summary>
        /// Because Required.Always rejects a missing or null array during deserialization, IsValid
        /// reads Length without a null check.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string[] PreviewPartIds;

        /// <summary>
        /// This field is optional. When it is null the language check is skipped; when it is
        /// present, every entry must be non-empty and a valid target language.
        /// </summary>
        public string[] TargetLangCodes;

        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            // An empty array is refused before any element is examined.
            if (PreviewPartIds.Length == 0)
            {
                validationError = "There is no preview part id in the request.";
                return false;
            }

            // The first blank or whitespace id stops validation. The message does not say which id
            // it was.
            foreach (string previewPartId in PreviewPartIds)
            {
                if (string.IsNullOrWhiteSpace(previewPartId))
                {
                    validationError = "There is at least one invalid preview part id.";
                    return false;
                }
            }

            if (TargetLangCodes != null)
            {
                foreach (string targetLangCode in TargetLangCodes)
                {
                    // The empty check comes first, so LanguageData only ever sees non-empty codes.
                    // The message quotes the offending code.
                    if (string.IsNullOrEmpty(targetLangCode) || !LanguageData.IsValidTargetLang(targetLangCode))
                    {
                        validationError = $"The target language code \"{targetLangCode}\" is not valid target language code.";
                        return false;
                    }
                }
            }

            validationError = null;
            return true;
        }
    }

    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class NegotiationRequestParameters : IInputParameter
    {
        /// <summary>
        /// Json.NET guarantees presence, so IsValid only has to reject an empty array.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string[] KnownProtocolVersions;

        public bool IsValid(out string validationError)
        {
            // Only emptiness is checked here; the individual version strings are not examined.
            if (KnownProtocolVersions.Length == 0)
            {
                validationError = "The array of the known protocol versions cannot be empty.";
                return false;
            }

            validationError = null;
            return true;
        }
    }

    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewPartIdUpdateRequestFromPreviewToolParameters : IInputParameter
    {
        /// <summary>
        /// Only the tool id travels in this payload, and IsValid rejects the all-zero Guid.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            validationError = null;
            return true;
        }
    }

    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class RegistrationRequestParameters : IInputParameter
    {
        /// <summary>
        /// Among the registration fields, only PreviewToolId, PreviewToolName and
        /// PreviewPartIdRegex get content checks beyond the Required.Always presence rule.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        [JsonProperty(Required = Required.Always)]
        public string PreviewToolName;

        public string PreviewToolDescription;

        public string AutoStartupCommand;

        /// <summary>
        /// This must be non-blank and must compile as a .NET regular expression.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string PreviewPartIdRegex;

        [JsonProperty(Required = Required.Always)]
        public bool RequiresWebPreviewBaseUrl;

        [JsonProperty(Required = Required.Always)]
        public ContentComplexityLevel ContentComplexity;

        /// <summary>
        /// Every entry must appear in PropertyNames.SupportedProperties. An empty array passes.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public readonly string[] RequiredProperties;

        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(PreviewToolName))
            {
                validationError = "The name of the preview tool cannot be empty.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(PreviewPartIdRegex))
            {
                validationError = "The preview part id regex cannot be empty.";
                return false;
            }

            try
            {
                // Constructing the Regex is the whole test: an invalid pattern throws, and the
                // instance is discarded. The bare catch turns any exception from construction into
                // a validation failure.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(PreviewPartIdRegex);
            }
            catch
            {
                validationError = "The preview part id regex is invalid.";
                return false;
            }

            // The lookup uses LINQ Contains, and the first unsupported name is reported in the
            // message.
            foreach (string requiredProperty in RequiredProperties)
            {
                if (!PropertyNames.SupportedProperties.Contains(requiredProperty))
                {
                    validationError = $"The property {requiredProperty} is not supported.";
                    return false;
                }
            }

            validationError = null;
            return true;
        }
    }

#pragma warning restore IDE1006 // Naming styles
    #endregion

    #region NamedPipeCommand

    /// <summary>
    /// This class and the ones after it are outgoing payloads. They carry no validation and hold
    /// whatever their constructors receive.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ChangeHighlightRequestFromMQParameters
    {
        public readonly PreviewPartWithFocusedRange[] ActivePreviewParts;

        public ChangeHighlightRequestFromMQParameters(PreviewPartWithFocusedRange[] activePreviewParts)
        {
            this.ActivePreviewParts = activePreviewParts;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ContentUpdateRequestFromMQParameters
    {
        public readonly PreviewPart[] PreviewParts;

        public ContentUpdateRequestFromMQParameters(PreviewPart[] previewParts)
        {
            this.PreviewParts = previewParts;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class InvalidRequestParameters
    {
        /// <summary>
        /// Sends the rejected command back alongside the text explaining why it was rejected.
        /// </summary>
        public readonly PipeCommand OriginalRequest;
        public readonly string ErrorMessage;

        public InvalidRequestParameters(PipeCommand originalRequest, string errorMessage)
        {
            this.OriginalRequest = originalRequest;
            this.ErrorMessage = errorMessage;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class NegotiationResponseParameters
    {
        /// <summary>
        /// The parameterless constructor and public field let this response be both built locally
        /// and deserialized.
        /// </summary>
        public string ProtocolVersion;

        public NegotiationResponseParameters()
        {
        }

        public NegotiationResponseParameters(string protocolVersion)
        {
            this.ProtocolVersion = protocolVersion;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewContent
    {
        public ContentComplexityLevel Complexity;
        public string Content;

        public PreviewContent()
        {
        }

        public PreviewContent(ExternalPreview.PreviewContent previewContent)
        {
            // Only RawText maps to RawText; every other complexity level of the source is sent as
            // FormattedText.
            this.Complexity = previewContent.Complexity == Entities.ContentComplexityLevel.RawText ?
                ContentComplexityLevel.RawText : ContentComplexityLevel.FormattedText;
            this.Content = previewContent.Content;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewPartIdUpdateRequestFromMQParameters
    {
        public readonly string[] PreviewPartIds;

        public PreviewPartIdUpdateRequestFromMQParameters(string[] previewPartIds)
        {
            this.PreviewPartIds = previewPartIds;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewPartWithFocusedRange : PreviewPart
    {
        public FocusedRange SourceFocusedRange;
        public FocusedRange TargetFocusedRange;

        public PreviewPartWithFocusedRange()
        {
        }

        /// <summary>
        /// The base constructor copies the PreviewPart members, and the two lines below copy both
        /// focused ranges through FocusedRange's copy constructor.
        /// </summary>
        public PreviewPartWithFocusedRange(ExternalPreview.PreviewPartWithFocusedRange previewPartWithFocusedRange) : base(previewPartWithFocusedRange)
        {
            this.SourceFocusedRange = new FocusedRange(previewPartWithFocusedRange.SourceFocusedRange);
            this.TargetFocusedRange = new FocusedRange(previewPartWithFocusedRange.TargetFocusedRange);
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewProperty
    {
        public string Name;
        public object Value;

        /// <summary>
        /// Name and Value are taken over as they are. Value stays typed as object, so its
        /// serialized form depends on its runtime type.
        /// </summary>
        public PreviewProperty(ExternalPreview.PreviewProperty property)
        {
            this.Name = property.Name;
            this.Value = property.Value;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class RequestAcceptedParameters
    {
        /// <summary>
        /// Echoes the CommandType of the request being acknowledged.
        /// </summary>
        public readonly string CommandType;

        public RequestAcceptedParameters(string commandType)
        {
            this.CommandType = commandType;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class RequestRefusedParameters
    {
        /// <summary>
        /// Pairs the refused command type with an error code and a human-readable message.
        /// </summary>
        public readonly string CommandType;
        public readonly string ErrorCode;
        public readonly string ErrorMessage;

        public RequestRefusedParameters(string commandType, string errorCode, string errorMessage)
        {
            this.CommandType = commandType;
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }
    }

    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class SourceDocument
    {
        public Guid DocumentGuid;
        public string DocumentName;
        public string ImportPath;

        public SourceDocument()
        {
        }

        /// <summary>
        /// Copies the document's Guid, name and import path field by field.
        /// </summary>
        public SourceDocument(ExternalPreview.SourceDocument sourceDocument)
        {
            this.DocumentGuid = sourceDocument.DocumentGuid;
            this.DocumentName = sourceDocument.DocumentName;
            this.ImportPath = sourceDocument.ImportPath;
        }
    }
    #endregion
}
