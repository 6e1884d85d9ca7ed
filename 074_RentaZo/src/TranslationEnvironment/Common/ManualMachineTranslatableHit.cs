using System;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents a manual machine translation hit.
    /// </summary>
    public class ManualMachineTranslatableHit : ITextPairProvider
    {
        /// <summary>
        /// The confidence value of the translation.
        /// </summary>
        public double Confidence;
        public string ConfidenceProviderName;
        /// <summary>
        /// Additional information about the translation.
        /// </summary>
        public string Info;
        

        /// <summary>
        /// The name of the plugin that was used for this hit.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// The id of the plugin that was used for this hit.
        /// </summary>
        public string PluginID { get; set; }

        /// <summary>
        /// The source segment of the hit.
        /// </summary>
        public Segment GetText1 { get; private set; }

        /// <summary>
        /// The target segment of the hit
        /// </summary>
        public Segment GetText2 { get; private set; }

        /// <summary>
        /// The text representation of this hit.
        /// </summary>
        public string Description
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// The source of the hit.
        /// </summary>
        public string sourceName = "ManualMachineTranslation";

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualMachineTranslatableHit"/> class.
        /// </summary>
        /// <param name="segment">The translation source.</param>
        /// <param name="translationResult">the translation result.</param>
        /// <param name="pluginName">The name of the translatin plugin</param>
        /// <param name="pluginID">The unique id of the translatin plugin.</param>
        public ManualMachineTranslatableHit(Segment segment, TranslationResult translationResult, string pluginName = null, string pluginID = null)
        {
            // translationResult must not be null; its fields are read at once.
            this.GetText1 = segment;
            this.Confidence = translationResult.Confidence;
            this.ConfidenceProviderName = translationResult.ConfidenceProviderName;
            this.Info = translationResult.Info;
            this.PluginName = pluginName;
            this.PluginID = pluginID;
            // A change-tracking result keeps its own segment; any other result has its translation
            // converted into a segment.
            if ((translationResult is TranslationResultWithChangeTracking))
            {
                this.GetText2 = ((TranslationResultWithChangeTracking)translationResult).Translation;
            }
            else
            {
                this.GetText2 = SegmentConverter.Convert(translationResult.Translation);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualMachineTranslatableHit"/> class.
        /// </summary>
        /// <param name="machineTranslatableHit">other machine translation hit</param>
        public ManualMachineTranslatableHit(MachineTranslatableHit machineTranslatableHit)
        {
            this.GetText1 = machineTranslatableHit.GetText1;
            this.GetText2 = machineTranslatableHit.GetText2;
            this.Confidence = machineTranslatableHit.Confidence;
            this.ConfidenceProviderName = machineTranslatableHit.ConfidenceProviderName;
            this.Info = machineTranslatableHit.Info;
            this.PluginName = machineTranslatableHit.PluginName;
            this.PluginID = machineTranslatableHit.PluginID;
        }

        /// <summary>
        /// Gives the representation of this instance.
        /// </summary>
        /// <returns>The string representation of the hit.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Source: ");
            sb.Append(sourceName);
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// The hit is its own creator object.
        /// </summary>
        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        /// <summary>
        /// Constructs a local <see cref="RentaZo.TranslationEnvironment.Common.ManualMachineTranslatableHit"/> 
        /// object from its serializable remote counterpart <see cref="RentaZo.TranslationEnvironment.Common.MTHitRemote"/>
        /// </summary>
        /// <param name="mtHit">The remote object which was serialized elsewhere and needs to be reconstructed here.</param>
        public ManualMachineTranslatableHit(MTHitRemote mtHit)
        {
            // Rebuilds from the remote object, taking the segments as they are.
            this.Confidence = mtHit.Confidence;
            this.ConfidenceProviderName = mtHit.ConfidenceProviderName;
            this.GetText1 = mtHit.SourceSegment;
            this.GetText2 = mtHit.TranslatedSegment;
            this.PluginID = mtHit.PluginID;
            this.PluginName = mtHit.PluginName;
            this.Info = mtHit.Info;

        }
    }
}
