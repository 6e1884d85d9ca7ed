/*
 * Defines the contracts that link open documents with external preview tools. The application side
 * gives the dispatcher-facing manager a GUI context, a data source for each opened document,
 * content-range updates, highlight changes and close notices, all keyed by document Guid. Protocol
 * wrappers call the wrapper-facing manager to register, connect, request content or preview part
 * id updates and disconnect, keyed by preview tool Guid. The internal ForOperationExecuter
 * interfaces give enqueue methods on the manager and push methods on the wrappers. Settings keep
 * the registered tools, and a flags enum encodes interpreted formatting.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    public enum ContentComplexityLevel
    {
        Minimal,
        PlainWithInterpretedFormatting
    }

    public interface IExternalPreviewDataSource
    {
        Guid DocumentGuid { get; }

        string SourceLangCode { get; }

        string TargetLangCode { get; }

        IEnumerable<Guid> MemberDocumentGuids { get; }

        int AllRowCount { get; }

        TranslationRowForPreview GetRowForPreview(int rowIndex);

        /// <summary>
        /// Returns two dictionaries in one Tuple, each mapping an int key to a list of segment
        /// parts; Item1 and Item2 are told apart only by position.
        /// </summary>
        Tuple<Dictionary<int, List<SegmentPartForPreview>>, Dictionary<int, List<SegmentPartForPreview>>> GetSegmentPartsForStructuralLabels(Guid sourceDocumentGuid, int[] structuralLabels);

        List<int> GetSegmentIndexesForStructuralLabel(Guid sourceDocumentGuid, int[] structuralLabels);

        PreviewProperty[] GetPreviewProperties(Guid sourceDocumentGuid, int[] structuralLabels);

        bool HasDocumentLevelPreviewProperty(Guid sourceDocumentGuid, string propertyName);
    }

    public interface IExternalPreviewGuiContext
    {
        bool SetPreviewRowActive(Guid documentGuid, int activeRowIndex);

        void SyncInvoke(Action action);

        IParentForm GetApplicationMainForm();
    }

    public interface IPreviewToolManagerForDispatcher
    {
        void RegisterGuiContext(IExternalPreviewGuiContext guiContext);

        void OnDocumentOpened(IExternalPreviewDataSource previewDataSource);

        /// <summary>
        /// startIndex and length give a range as start plus count; for example, 10 and 5 cover
        /// indexes 10 to 14.
        /// </summary>
        void UpdateContentInPreviewTools(Guid documentGuid, int startIndex, int length);

        void ChangeHighlightInPreviewTools(Guid documentGuid, int activeRowIndex);

        void OnDocumentClosed(Guid documentGuid);
    }

    internal interface IPreviewToolManagerForOperationExecuter
    {
        void EnqueueContentUpdateRequest(Guid previewToolId, Dictionary<string, string[]> previewPartIdsWithTargetLangs);

        /// <summary>
        /// Has the same parameter types as the wrapper-facing ChangeHighlightInRentaZo, so in a
        /// class implementing both interfaces one public method satisfies both.
        /// </summary>
        void ChangeHighlightInRentaZo(Guid previwToolId, PreviewToolChangeHighlightRequest changeHighlightRequest);

        void EnqueuePreviewPartIdUpdateRequest(Guid previewToolId);
    }

    public interface IPreviewToolManagerForWrappers
    {
        /// <summary>
        /// Register and Connect both receive the wrapper type, so the manager learns which protocol
        /// each tool arrived through.
        /// </summary>
        bool Register(PreviewToolRegistrationRequest registrationRequest, ProtocolWrapperTypes protocolWrapperType);

        bool Connect(Guid previewToolId, ProtocolWrapperTypes protocolWrapperType);

        void ChangeRuntimeSettings(Guid previewToolId, PreviewToolChangeRuntimeSettingsRequest changeRuntimeSettingsRequest);

        void RequestContentUpdate(Guid previewToolId, string[] previewPartIds, string[] targetLangCodes);

        void ChangeHighlightInRentaZo(Guid previewToolId, PreviewToolChangeHighlightRequest changeHighlightRequest);

        void RequestPreviewPartIdUpdate(Guid previewToolId);

        void Disconnect(Guid previewToolId);
    }

    public interface IPreviewToolSettings
    {
        bool PreviewToolsEnabled { get; }

        void RegisterPreviewTool(RegisteredPreviewToolSettings settings);

        void UpdatePreviewToolSettings(RegisteredPreviewToolSettings settings);

        /// <summary>
        /// Uses the Try pattern: C# requires settings to be assigned on every return, and the bool
        /// says whether the value can be used.
        /// </summary>
        bool TryGetPreviewToolSettings(Guid previewToolId, out RegisteredPreviewToolSettings settings);

        void RemovePreviewTool(RegisteredPreviewToolSettings settings);

        IEnumerable<RegisteredPreviewToolSettings> GetPreviewTools();

        IEnumerable<RegisteredPreviewToolSettings> GetEnabledPreviewTools();
    }

    internal interface IProtocolWrapperForOperationExecuter
    {
        void OnConnectionEstablished(Guid previewToolId, bool newRegistration);

        void UpdateContent(Guid previewToolId, PreviewPart[] previewParts);

        void ChangeHighlight(Guid previewToolId, PreviewPartWithFocusedRange[] activePreviewParts);

        void UpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds);
    }

    /// <summary>
    /// The values are powers of two, so they combine: Bold | Underline is 5, and None (0) means no
    /// formatting.
    /// </summary>
    [Flags]
    internal enum InterpretedPreviewFormattings
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Superscript = 8,
        Subscript = 16
    }

    public enum ProtocolWrapperTypes
    {
        NamedPipe,
        REST,
        Rigi // RigiProtocolWrapper connects the Rigi viewer under this type (held by no file; written from that caller)
    }
}
