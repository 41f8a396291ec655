/*
 * Sends every API operation through PostAsync, which serializes the request with Newtonsoft.Json,
 * posts it as UTF-8 JSON to the base URL plus the operation name, and reads the answer back as
 * text. A status outside 2xx throws ApiException with that status and body. Otherwise the text
 * becomes the operation's response type, or default when it is empty. Operations with no result
 * call PostAsync with object and drop its value, so the caller sees only success or failure.
 */
namespace MelroRio.Server {

    /// <summary>
    /// Client of the API: each call posts its request as JSON to {baseUrl}/{operation}
    /// </summary>
    public partial class Client
    {
        private readonly string _baseUrl;
        private readonly System.Net.Http.HttpClient _httpClient;

        public Client(string baseUrl, System.Net.Http.HttpClient httpClient)
        {
            // Trailing slashes are cut so the join adds exactly one: "api/" becomes "api", and
            // Login then posts to "api/Login"; a null baseUrl throws here.
            _baseUrl = baseUrl.TrimEnd('/');
            _httpClient = httpClient;
        }

        public System.Threading.Tasks.Task<LoginRes> LoginAsync(LoginReq body) => PostAsync<LoginRes>("Login", body);

        public System.Threading.Tasks.Task<LoginRes> ResendLoginCodeAsync(ResendLoginCodeReq body) => PostAsync<LoginRes>("ResendLoginCode", body);

        public System.Threading.Tasks.Task<VerifyLoginRes> VerifyLoginAsync(VerifyLoginReq body) => PostAsync<VerifyLoginRes>("VerifyLogin", body);

        public System.Threading.Tasks.Task<BaseDataRes> BaseDataAsync(BaseDataReq body) => PostAsync<BaseDataRes>("BaseData", body);

        /// <summary>
        /// Cancelling and creating a reservation both answer with NextReservationRes.
        /// </summary>
        public System.Threading.Tasks.Task<NextReservationRes> CancelReservationAsync(CancelReservationReq body) => PostAsync<NextReservationRes>("CancelReservation", body);

        public System.Threading.Tasks.Task<NextReservationRes> CreateReservationAsync(CreateReservationReq body) => PostAsync<NextReservationRes>("CreateReservation", body);

        public System.Threading.Tasks.Task<ReservationSlotsRes> ReservationSlotsAsync(ReservationSlotsReq body) => PostAsync<ReservationSlotsRes>("ReservationSlots", body);

        public System.Threading.Tasks.Task<OpenQuestionnaireRes> OpenQuestionnaireAsync(OpenQuestionnaireReq body) => PostAsync<OpenQuestionnaireRes>("OpenQuestionnaire", body);

        public System.Threading.Tasks.Task<SaveQuestionnaireRes> SaveQuestionnaireAsync(SaveQuestionnaireReq body) => PostAsync<SaveQuestionnaireRes>("SaveQuestionnaire", body);

        public System.Threading.Tasks.Task<SubmitQuestionnaireRes> SubmitQuestionnaireAsync(SubmitQuestionnaireReq body) => PostAsync<SubmitQuestionnaireRes>("SubmitQuestionnaire", body);

        public System.Threading.Tasks.Task<ClearQuestionnaireRes> ClearQuestionnaireAsync(ClearQuestionnaireReq body) => PostAsync<ClearQuestionnaireRes>("ClearQuestionnaire", body);

        public System.Threading.Tasks.Task<DismissQuestionnaireRes> DismissQuestionnaireAsync(DismissQuestionnaireReq body) => PostAsync<DismissQuestionnaireRes>("DismissQuestionnaire", body);

        public System.Threading.Tasks.Task<MarketingPointTransactionsRes> MarketingPointTransactionsAsync(MarketingPointTransactionsReq body) => PostAsync<MarketingPointTransactionsRes>("MarketingPointTransactions", body);

        public System.Threading.Tasks.Task<ReferralsRes> ReferralsAsync(ReferralsReq body) => PostAsync<ReferralsRes>("Referrals", body);

        /// <summary>
        /// With T as object, any JSON answer is still parsed, but the untyped Task does not expose
        /// it.
        /// </summary>
        public System.Threading.Tasks.Task LogOffAsync(LogOffReq body) => PostAsync<object>("LogOff", body);

        public System.Threading.Tasks.Task ReportPushNotificationDeliveryAsync(ReportPushNotificationDeliveryReq body) => PostAsync<object>("ReportPushNotificationDelivery", body);

        /// <summary>
        /// Takes the base GenericAuthorizedRequest directly.
        /// </summary>
        public System.Threading.Tasks.Task RefreshDeviceRegistrationAsync(GenericAuthorizedRequest body) => PostAsync<object>("RefreshDeviceRegistration", body);

        /// <summary>
        /// Posts the request and reads the answer; an unsuccessful status throws ApiException
        /// </summary>
        private async System.Threading.Tasks.Task<T> PostAsync<T>(string operation, object body)
        {
            // Both usings dispose the content and the response even when ApiException is thrown;
            // ConfigureAwait(false) lets the method resume on any thread instead of the caller's
            // context.
            using (var content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json"))
            using (var response = await _httpClient.PostAsync(_baseUrl + "/" + operation, content).ConfigureAwait(false))
            {
                // The body is read before the status test so that an error body reaches
                // ApiException.Response.
                var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    // The constructor appends the status, so 404 gives "... not expected. Status:
                    // 404."; network failures are not caught and surface as their own exceptions.
                    throw new ApiException("The HTTP status code of the response was not expected.", (int)response.StatusCode, responseText, null);
                }
                // Empty text gives default(T), which is null for these classes; text that is not
                // valid JSON for T makes Newtonsoft throw.
                return string.IsNullOrEmpty(responseText) ? default(T) : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText);
            }
        }
    }
}
