using System;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents a machine translation hit.
    /// </summary>
    [Serializable]
    public class MachineTranslatableHit : ITextPairProvider
    {
        /// <summary>
        /// The confidence value of the translation.
        /// </summary>
        public double Confidence;

        /// <summary>
        /// Additional information about the translation.
        /// </summary>
        public string Info;
        /// <summary>
        /// Set from the translation result or remote hit, and kept by both constructors.
        /// </summary>
        public string ConfidenceProviderName
        {
            get;
            set;
        }
        /// <summary>
        /// The name of the plugin that produced the translation.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// The id of the plugin that produced the translation.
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
        /// Gets the plugin icon.
        /// </summary>
        public byte[] PluginIcon
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the icon format.
        /// </summary>
        public string IconFormat
        {
            get;
            set;
        }

        /// <summary>
        /// The source of the hit.
        /// </summary>
        public string sourceName = "MachineTranslation";

        /// <summary>
        /// Initializes a new instance of the <see cref="MachineTranslatableHit"/> class.
        /// </summary>
        /// <param name="segment">The translation source.</param>
        /// <param name="translationResult">the translation result.</param>
        /// <param name="pluginName">The name of the translatin plugin</param>
        /// <param name="pluginID">The unique id of the translatin plugin.</param>
        public MachineTranslatableHit(Segment segment, TranslationResult translationResult, string pluginName = null, string pluginID = null)
        {
            // translationResult must not be null; its fields are read at once.
            this.GetText1 = segment;
            this.Confidence = translationResult.Confidence;
            this.Info = translationResult.Info;
            this.PluginName = pluginName;
            this.PluginID = pluginID;
            this.ConfidenceProviderName = translationResult.ConfidenceProviderName;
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
        /// 210's older MTManager: a hit of the source segment whose translation result is given after (TransResult).
        /// </summary>
        public MachineTranslatableHit(Segment segment)
        {
            this.GetText1 = segment;
        }

        /// <summary>
        /// 210's older MTManager: sets the hit's confidence, info and translation from a translation result, as the
        /// two-argument constructor does.
        /// </summary>
        public TranslationResult TransResult
        {
            set
            {
                this.Confidence = value.Confidence;
                this.Info = value.Info;
                this.ConfidenceProviderName = value.ConfidenceProviderName;
                this.GetText2 = value is TranslationResultWithChangeTracking tracked ? tracked.Translation : SegmentConverter.Convert(value.Translation);
            }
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
        /// Constructs a local <see cref="RentaZo.TranslationEnvironment.Common.MachineTranslatableHit"/> 
        /// object from its serializable remote counterpart <see cref="RentaZo.TranslationEnvironment.Common.MTHitRemote"/>
        /// </summary>
        /// <param name="mtHit">The remote object which was serialized elsewhere and needs to be reconstructed here.</param>
        public MachineTranslatableHit(MTHitRemote mtHit)
        {
            // This constructor does not set icon data, so PluginIcon and IconFormat stay null.
            this.Confidence = mtHit.Confidence;
            this.GetText1 = mtHit.SourceSegment;
            this.GetText2 = mtHit.TranslatedSegment;
            this.PluginID = mtHit.PluginID;
            this.PluginName = mtHit.PluginName;
            this.Info = mtHit.Info;
            this.ConfidenceProviderName = mtHit.ConfidenceProviderName;

        }
    }
}
