/*
 * Deserialized JSON reply of the final-fee request, reporting the credit and OCR credit the
 * account has and what the document needs. Newtonsoft.Json honours the DataContract and DataMember
 * names. Each property is filled from the snake_case key beside it, and keys missing from the
 * reply leave zero, false or null.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    [DataContract]
    public class CreditInfo
    {
        #region - Properties -

        [DataMember(Name = "credit")]
        public int AvailableCredit { get; set; }

        [DataMember(Name = "ocr_per_month")]
        public int AvailableOcrCreditPerMonth { get; set; }

        [DataMember(Name = "fee_pages")]
        public int CreditNeeded { get; set; }

        [DataMember(Name = "details")]
        public string Details { get; set; }

        [DataMember(Name = "file_name")]
        public string Filename { get; set; }

        [DataMember(Name = "valid_infix_license")]
        public bool HasValidInfixLicense { get; set; }

        [DataMember(Name = "num_issues")]
        public int NumberOfIssues { get; set; }

        [DataMember(Name = "ocr_credit")]
        public int OcrCreditNeeded { get; set; }

        [DataMember(Name = "ocrs_used")]
        public int UsedOcrCredit { get; set; }

        #endregion
    }
}
