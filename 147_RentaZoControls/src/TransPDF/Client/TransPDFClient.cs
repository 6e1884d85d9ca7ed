/*
 * Client for the remote PDF translation service. Login or LoginAsync stores the session id
 * returned by the server, and every other call posts it as session_id along with a target or task
 * id. The upload reply carries target_lang_id. ProcessPdf and the Build methods take a target id
 * and return a task id that GetProgress accepts. The download methods write the target's result to
 * a file. Replies are JSON mapped to small result classes, except two: login, whose raw body
 * becomes the session id, and downloads, whose bytes go straight to disk.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    #region - Using -

    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Newtonsoft.Json;

    #endregion

    public class TransPDFClient
    {
        #region - Fields -

        /// <summary>
        /// Resolves each endpoint constant to a full URL. It is fixed at construction, so the
        /// server cannot change for the life of the client.
        /// </summary>
        private readonly Addresses addressBook;

        /// <summary>
        /// Sent as cat_tool at login, only when no API key is given. It is null when the
        /// constructor default is used.
        /// </summary>
        private readonly string catToolName;

        #endregion

        #region - State -

        /// <summary>
        /// Raw login reply, sent as session_id on every later call. It is null before the first
        /// Login and again after Logout.
        /// </summary>
        private string sessionId;

        #endregion

        #region - Constructors -

        public TransPDFClient(string catToolName = null)
        {
            this.catToolName = catToolName;
            this.addressBook = new Addresses();
        }

        /// <summary>
        /// serverAddress replaces the default base and is joined to the relative paths unchanged,
        /// so it needs its trailing slash.
        /// </summary>
        public TransPDFClient(string serverAddress, string catToolName = null)
        {
            this.catToolName = catToolName;
            this.addressBook = new Addresses(serverAddress);
        }

        #endregion

        #region - Other Methods -

        /// <summary>
        /// Starts a comparison PDF build for the target and returns the task id parsed from the
        /// JSON reply, for use with GetProgress.
        /// </summary>
        public int BuildComparisonPdf(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.BuildComparisonPdf);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        public async Task<int> BuildComparisonPdfAsync(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.BuildComparisonPdf);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        /// <summary>
        /// Starts the preview build, or the final build when buildFinal is true, and returns its
        /// task id.
        /// </summary>
        public int BuildPreviewAndFinalPdf(int targetId, bool buildFinal = false)
        {
            var url = this.addressBook.GetAddress(Addresses.BuildPreviewOrFinalPdf);
            var parameters = this.getSessionParameters();
            // bool.ToString gives "True" or "False" with a capital first letter, and that exact
            // text is what the server receives.
            parameters["final"] = buildFinal.ToString();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        public async Task<int> BuildPreviewAndFinalPdfAsync(int targetId, bool buildFinal = false)
        {
            var url = this.addressBook.GetAddress(Addresses.BuildPreviewOrFinalPdf);
            var parameters = this.getSessionParameters();
            parameters["final"] = buildFinal.ToString();
            parameters["target_id"] = targetId.ToString();

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        /// <summary>
        /// Starts XLIFF generation for the target and returns its task id. DownloadXliff fetches
        /// the file from its own endpoint.
        /// </summary>
        public int BuildXliff(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.BuildXliff);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        /// <summary>
        /// The reply body is read and discarded, so only an exception signals that the delete
        /// failed.
        /// </summary>
        public void DeleteFile(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.DeleteFile);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            HttpHelper.SendPostDownloadString(url, parameters);
        }

        public async Task DeleteFileAsync(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.DeleteFile);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            await HttpHelper.SendPostDownloadStringAsync(url, parameters);
        }

        /// <summary>
        /// Loads the whole PDF into memory, then writes it to filePath, replacing any existing
        /// file. Nothing is written when the download throws.
        /// </summary>
        public void DownloadComparisonPdf(int targetId, string filePath)
        {
            var url = this.addressBook.GetAddress(Addresses.DownloadComparisonPdf);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadBytes(url, parameters);
            File.WriteAllBytes(filePath, result);
        }

        /// <summary>
        /// The awaited download is followed by a synchronous file write.
        /// </summary>
        public async Task DownloadComparisonPdfAsync(int targetId, string filePath)
        {
            var url = this.addressBook.GetAddress(Addresses.DownloadComparisonPdf);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = await HttpHelper.SendPostDownloadBytesAsync(url, parameters);
            File.WriteAllBytes(filePath, result);
        }

        /// <summary>
        /// downloadFinal chooses the final PDF over the preview and is sent as "True" or "False",
        /// as in the build call.
        /// </summary>
        public void DownloadPreviewOrFinalPdf(int targetId, string filePath, bool downloadFinal = false)
        {
            var url = this.addressBook.GetAddress(Addresses.DownloadPreviewOrFinalPdf);
            var parameters = this.getSessionParameters();
            parameters["final"] = downloadFinal.ToString();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadBytes(url, parameters);
            File.WriteAllBytes(filePath, result);
        }

        public async Task DownloadPreviewOrFinalPdfAsync(int targetId, string filePath, bool downloadFinal = false)
        {
            var url = this.addressBook.GetAddress(Addresses.DownloadPreviewOrFinalPdf);
            var parameters = this.getSessionParameters();
            parameters["final"] = downloadFinal.ToString();
            parameters["target_id"] = targetId.ToString();

            var result = await HttpHelper.SendPostDownloadBytesAsync(url, parameters);
            File.WriteAllBytes(filePath, result);
        }

        /// <summary>
        /// Same download-then-write pattern for the generated XLIFF file.
        /// </summary>
        public void DownloadXliff(int targetId, string filePath)
        {
            var url = this.addressBook.GetAddress(Addresses.DownloadXliff);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadBytes(url, parameters);
            File.WriteAllBytes(filePath, result);
        }

        /// <summary>
        /// Returns the credit figures for the target; this call exists only in an awaitable form.
        /// </summary>
        public async Task<CreditInfo> GetFinalFeeAsync(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.FinalFee);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            var creditInfo = JsonConvert.DeserializeObject<CreditInfo>(result);
            return creditInfo;
        }

        /// <summary>
        /// Returns the reply's target_lang_id; a reply without that key yields 0.
        /// </summary>
        public int GetOcrDocId(int targetId)
        {
            var url = this.addressBook.GetAddress(Addresses.OcrDocId);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            OcrDocInfo ocrDocInfo = JsonConvert.DeserializeObject<OcrDocInfo>(result);
            return ocrDocInfo.TargetId;
        }

        /// <summary>
        /// Fetches one status snapshot and neither waits nor repeats; the caller decides when to
        /// ask again.
        /// </summary>
        public ProgressInfo GetProgress(int taskId)
        {
            var url = this.addressBook.GetAddress(Addresses.Progress);
            var parameters = this.getSessionParameters();
            parameters["task_id"] = taskId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            var progressInfo = JsonConvert.DeserializeObject<ProgressInfo>(result);
            return progressInfo;
        }

        public async Task<ProgressInfo> GetProgressAsync(int taskId)
        {
            var url = this.addressBook.GetAddress(Addresses.Progress);
            var parameters = this.getSessionParameters();
            parameters["task_id"] = taskId.ToString();

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            var progressInfo = JsonConvert.DeserializeObject<ProgressInfo>(result);
            return progressInfo;
        }

        /// <summary>
        /// Sends only session_id and parses the reply as a JSON array of Language objects.
        /// </summary>
        public async Task<System.Collections.Generic.List<Language>> GetSupportedLanguagesAsync()
        {
            var url = this.addressBook.GetAddress(Addresses.SupportedLanguages);
            var parameters = this.getSessionParameters();

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            var languages = JsonConvert.DeserializeObject<System.Collections.Generic.List<Language>>(result);
            return languages;
        }

        /// <summary>
        /// The reply body is stored as the session id exactly as received, without JSON parsing. A
        /// WebException from an error status leaves the previous id in place, because the
        /// assignment comes after the call.
        /// </summary>
        public void Login(string username, string password, string apiKey = null)
        {
            var url = this.addressBook.GetAddress(Addresses.Login);
            var parameters = this.getLoginParameters(username, password, apiKey);

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            this.sessionId = result;
        }

        public async Task LoginAsync(string username, string password, string apiKey = null)
        {
            var url = this.addressBook.GetAddress(Addresses.Login);
            var parameters = this.getLoginParameters(username, password, apiKey);

            var result = await HttpHelper.SendPostDownloadStringAsync(url, parameters);
            this.sessionId = result;
        }

        /// <summary>
        /// The id is cleared only after the server call returns; if the call throws, the client
        /// keeps its session id.
        /// </summary>
        public void Logout()
        {
            var url = this.addressBook.GetAddress(Addresses.Logout);
            var parameters = this.getSessionParameters();

            HttpHelper.SendPostDownloadString(url, parameters);

            this.sessionId = null;
        }

        public async Task LogoutAsync()
        {
            var url = this.addressBook.GetAddress(Addresses.Logout);
            var parameters = this.getSessionParameters();

            await HttpHelper.SendPostDownloadStringAsync(url, parameters);

            this.sessionId = null;
        }

        /// <summary>
        /// Starts processing of an uploaded target and returns its task id. can_ocr is sent as
        /// "True" or "False".
        /// </summary>
        public int ProcessPdf(int targetId, bool allowOcr = false)
        {
            var url = this.addressBook.GetAddress(Addresses.ProcessPdf);
            var parameters = this.getSessionParameters();
            parameters["can_ocr"] = allowOcr.ToString();
            parameters["target_id"] = targetId.ToString();

            var result = HttpHelper.SendPostDownloadString(url, parameters);
            var conversionResult = JsonConvert.DeserializeObject<ConversionResult>(result);
            return conversionResult.TaskId;
        }

        /// <summary>
        /// Uploads a PDF with its source and target language codes, for example
        /// Language.LanguageCode values. The parsed reply includes doc_id and target_lang_id.
        /// </summary>
        public async Task<UploadPdfResult> UploadPdfAsync(string filePath, string originalLangCode, string targetLangCode, string filename = null)
        {
            var url = this.addressBook.GetAddress(Addresses.UploadPdf);
            var parameters = this.getSessionParameters();
            parameters["original_lang"] = originalLangCode;
            parameters["target_lang"] = targetLangCode;

            var response = await this.uploadFile(url, filePath, parameters, filename);
            var result = JsonConvert.DeserializeObject<UploadPdfResult>(response);
            return result;
        }

        /// <summary>
        /// Uploads an XLIFF file for an existing target and returns the parsed reply.
        /// </summary>
        public async Task<UploadXliffResult> UploadXliffAsync(string filePath, int targetId, string filename = null)
        {
            var url = this.addressBook.GetAddress(Addresses.UploadXliff);
            var parameters = this.getSessionParameters();
            parameters["target_id"] = targetId.ToString();

            var response = await this.uploadFile(url, filePath, parameters, filename);
            var result = JsonConvert.DeserializeObject<UploadXliffResult>(response);
            return result;
        }

        /// <summary>
        /// Builds the login fields. An API key replaces cat_tool, so the two are never sent
        /// together. An empty apiKey counts as absent, so cat_tool is sent instead.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> getLoginParameters(string username, string password, string apiKey)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                { "username", username },
                { "password", password }
            };

            if (string.IsNullOrEmpty(apiKey))
            {
                parameters["cat_tool"] = this.catToolName;
            }
            else
            {
                parameters["api_key"] = apiKey;
            }

            return parameters;
        }

        /// <summary>
        /// Every non-login request starts from this. Each call gets a new dictionary, so fields
        /// added by one method never carry over to another.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> getSessionParameters()
        {
            return new System.Collections.Generic.Dictionary<string, string>
            {
                { "session_id", this.sessionId }
            };
        }

        /// <summary>
        /// Shared upload path: it cleans a caller-supplied name and turns a 402 reply into a quota
        /// exception. With a null filename, HttpHelper falls back to the name in filePath, which is
        /// sent without cleaning.
        /// </summary>
        private async Task<string> uploadFile(string url, string filePath, System.Collections.Generic.Dictionary<string, string> parameters, string filename)
        {
            if (filename != null)
            {
                filename = this.sanitizeFilename(filename);
            }

            try
            {
                var response = await HttpHelper.UploadAsync(url, filePath, parameters, filename);
                return response;
            }
            catch (HttpRequestException exception) when (exception.Message.Contains(((int)HttpStatusCode.PaymentRequired).ToString()))
            {
                // Only a 402 Payment Required reply is reported as a quota error, with the original
                // kept as inner exception; any other failure reaches the caller as it is.
                throw new TransPDFQuotaExceededException("Quota is exceeded.", exception);
            }
        }

        /// <summary>
        /// Replaces anything outside A-Z, a-z, 0-9, '_', '-' and '.' with '_'. The dot stays, so "my
        /// file.pdf" becomes "my_file.pdf". The whitespace pass then has nothing left to match.
        /// </summary>
        private string sanitizeFilename(string filename)
        {
            const string IllegalFilenameAlteredPattern = @"[^A-Za-z0-9_\-.]";
            const string IllegalFilenameAlteredReplacement = @"_";

            var regex = new Regex(IllegalFilenameAlteredPattern);
            // For "Rapport été.pdf", the space and each 'é' become '_', which gives
            // "Rapport__t_.pdf".
            var sanitizedFilename = regex.Replace(filename, IllegalFilenameAlteredReplacement);

            // Multiple whitespaces to one space
            sanitizedFilename = Regex.Replace(sanitizedFilename, @"\s+", " ");

            return sanitizedFilename;
        }

        #endregion
    }
}
