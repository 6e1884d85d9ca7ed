/*
 * Serializable bundle of untyped report objects and an id; WeightConfig is OptionalField, so data
 * serialized without it still loads, leaving it null.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DocumentAnalysisReportInfo
    {
        public object ReportOfDocument;
        public object ReportSettings;
        public object ReportInfo;
        public Guid Id;

        [System.Runtime.Serialization.OptionalField]
        public WeightConfig WeightConfig;
    }
}
