/*
 * JSON reply of a PDF upload, describing the stored document and the account's credit and OCR
 * state. Several keys, among them fee_pages, ocr_credit, ocrs_used and ocr_per_month, share names
 * with CreditInfo but arrive here in the upload reply. TargetId holds target_lang_id.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    
    [DataContract]
    public class UploadPdfResult
    {
        [DataMember(Name = "credit")]
        public int Credit { get; set; }

        [DataMember(Name = "details")]
        public string Details { get; set; }

        [DataMember(Name = "display_name")]
        public string DisplayName { get; set; }

        [DataMember(Name = "doc_id")]
        public int DocumentId { get; set; }

        [DataMember(Name = "doc_needs_ocr")]
        public bool DoesDocNeedOcr { get; set; }

        [DataMember(Name = "file_name")]
        public string FileName { get; set; }
        
        [DataMember(Name = "valid_infix_license")]
        public bool HasValidInfixLicense { get; set; }

        [DataMember(Name = "ocr_available")]
        public bool IsOcrAvailable { get; set; }

        /// <summary>
        /// Filled from fee_pages, the same key that CreditInfo maps to CreditNeeded.
        /// </summary>
        [DataMember(Name = "fee_pages")]
        public int NumPaidPages { get; set; }

        [DataMember(Name = "num_translations")]
        public int NumTranslations { get; set; }

        [DataMember(Name = "ocr_credit")]
        public int OcrCredit { get; set; }

        [DataMember(Name = "ocr_per_month")]
        public int OcrPerMonth { get; set; }

        [DataMember(Name = "ocrs_used")]
        public int OcrsUsed { get; set; }

        [DataMember(Name = "target_lang_id")]
        public int TargetId { get; set; }

        [DataMember(Name = "target_lang")]
        public string TargetLanguage { get; set; }
    }
}
