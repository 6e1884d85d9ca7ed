using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// How documents re-imported from a content source are X-translated from their earlier version.
    /// </summary>
    [Serializable]
    public class ContentSourceXTransOptions
    {
        protected bool workWithContextIds;
        protected PretranslateSourceFilter sourceType;
        protected bool insertEmptyTranslations;
        protected ExpectedFinalTranslationState expectedStateAfterXtranslate;
        protected bool autoLock;

        public bool WorkWithContextIds { get => workWithContextIds; set => workWithContextIds = value; }
        public PretranslateSourceFilter SourceType { get => sourceType; set => sourceType = value; }
        public bool InsertEmptyTranslations { get => insertEmptyTranslations; set => insertEmptyTranslations = value; }
        public ExpectedFinalTranslationState ExpectedStateAfterXtranslate { get => expectedStateAfterXtranslate; set => expectedStateAfterXtranslate = value; }
        public bool AutoLock { get => autoLock; set => autoLock = value; }
    }
}
