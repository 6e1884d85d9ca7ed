/*
 * Serializable request for an XTranslate run over given documents and source major versions, with
 * options for the scenario, source filter and final translation state.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
	public class XTranslateRequest
	{
        public Guid ServerProjectId;
        public Guid[] DocumentGuids;
        public int[] SourceMajorVersions;
        public XTranslateScenario XTranslateSenario;
        public bool WorkWithContextIds;
        public XTranslateSourceFilter SelectedSourceType;
        public bool InsertEmptyTanslations;
        ExpectedFinalTranslationState ExpectedStateAfterXtranslate;
        /// <summary>
        /// Together with ExpectedStateAfterXtranslate, this encodes SignedConfirmedReviewer1 as
        /// Signed plus true. Data missing this optional field reads as false, so it yields plain
        /// Signed.
        /// </summary>
        [OptionalField]
        bool ExpectedStateConfirmedReviewer1;
        public bool AutoLock;

        /// <summary>
        /// IgnoreDataMember keeps this property out of data-contract serialization; the two private
        /// fields hold the state.
        /// </summary>
        [IgnoreDataMember]
        public ExpectedFinalTranslationState ExpectedStateAfterXtranslateEx
        {
            get
            {
                if (ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.Signed
                    &&
                    ExpectedStateConfirmedReviewer1) // our backward-compatibility convention. we rarely need to set Signed, so don't worry.
                    return ExpectedFinalTranslationState.SignedConfirmedReviewer1;

                return ExpectedStateAfterXtranslate;
            }
            set
            {
                // For example, setting SignedConfirmedReviewer1 stores Signed and true, and the
                // getter returns SignedConfirmedReviewer1 again. Any other value clears the flag.
                if (value == ExpectedFinalTranslationState.SignedConfirmedReviewer1)
                {
                    ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.Signed;
                    ExpectedStateConfirmedReviewer1 = true;
                }
                else
                {
                    ExpectedStateAfterXtranslate = value;
                    ExpectedStateConfirmedReviewer1 = false;
                }
            }
        }
    }
}
