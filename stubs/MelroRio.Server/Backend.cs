// Stand-in for the backend that MelroRio.Server.Client calls: every operation is POST {base}/{Operation}
// at "/" and "/mobile", its body and answer are Newtonsoft JSON of the client's own request and response classes.
using MelroRio.Server;
using Newtonsoft.Json;

namespace MelroRio.Backend
{
    /// <summary>
    /// Starts the stand-in and offers the few looks into its state that tests need.
    /// </summary>
    public static class Backend
    {
        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc };

        /// <summary>
        /// Listens on url (e.g. http://127.0.0.1:5080) until the returned app is stopped. The log gets one
        /// line per call and the text messages with the verification codes (default: the console).
        /// </summary>
        public static WebApplication Start(string url, TextWriter log = null)
        {
            log = TextWriter.Synchronized(log ?? Console.Out);
            var store = new Store(Path.Combine(Path.GetDirectoryName(typeof(Backend).Assembly.Location), "seed.json"), log);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            var operations = new Dictionary<string, Func<string, object>>
            {
                ["Login"] = b => store.Login(Read<LoginReq>(b)),
                ["ResendLoginCode"] = b => store.ResendLoginCode(Read<ResendLoginCodeReq>(b)),
                ["VerifyLogin"] = b => store.VerifyLogin(Read<VerifyLoginReq>(b)),
                ["BaseData"] = b => store.BaseData(Read<BaseDataReq>(b)),
                ["CancelReservation"] = b => store.CancelReservation(Read<CancelReservationReq>(b)),
                ["CreateReservation"] = b => store.CreateReservation(Read<CreateReservationReq>(b)),
                ["ReservationSlots"] = b => store.ReservationSlots(Read<ReservationSlotsReq>(b)),
                ["OpenQuestionnaire"] = b => store.OpenQuestionnaire(Read<OpenQuestionnaireReq>(b)),
                ["SaveQuestionnaire"] = b => store.SaveQuestionnaire(Read<SaveQuestionnaireReq>(b)),
                ["SubmitQuestionnaire"] = b => store.SubmitQuestionnaire(Read<SubmitQuestionnaireReq>(b)),
                ["ClearQuestionnaire"] = b => store.ClearQuestionnaire(Read<ClearQuestionnaireReq>(b)),
                ["DismissQuestionnaire"] = b => store.DismissQuestionnaire(Read<DismissQuestionnaireReq>(b)),
                ["MarketingPointTransactions"] = b => store.MarketingPointTransactions(Read<MarketingPointTransactionsReq>(b)),
                ["Referrals"] = b => store.Referrals(Read<ReferralsReq>(b)),
                ["LogOff"] = b => store.LogOff(Read<LogOffReq>(b)),
                ["ReportPushNotificationDelivery"] = b => store.ReportPushNotificationDelivery(Read<ReportPushNotificationDeliveryReq>(b)),
                ["RefreshDeviceRegistration"] = b => store.RefreshDeviceRegistration(Read<GenericAuthorizedRequest>(b)),
            };

            RequestDelegate handler = async ctx =>
            {
                string operation = (string)ctx.Request.RouteValues["operation"];
                if (!operations.TryGetValue(operation, out var call))
                {
                    ctx.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }

                string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                string answer;
                try
                {
                    lock (store)
                    {
                        object result = call(body);
                        answer = result == null ? string.Empty : JsonConvert.SerializeObject(result, Json);
                    }
                    log.WriteLine($"{operation}: 200");
                }
                catch (Exception e)
                {
                    // A refusal is a managed error the app shows by its title; anything else is a fault here.
                    var refusal = e as Refusal ?? new Refusal(StatusCodes.Status500InternalServerError, e.GetType().Name, e.Message, "EX_UNMANAGED");
                    log.WriteLine($"{operation}: {refusal.Status} {refusal.Detail}{(e is Refusal ? "" : $" {e}")}");
                    ctx.Response.StatusCode = refusal.Status;
                    ctx.Response.ContentType = "application/problem+json";
                    await ctx.Response.WriteAsync(JsonConvert.SerializeObject(new { type = refusal.Type, title = refusal.Message, status = refusal.Status, detail = refusal.Detail }));
                    return;
                }

                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(answer);
            };
            app.MapPost("/{operation}", handler);
            app.MapPost("/mobile/{operation}", handler);

            app.Start();
            log.WriteLine($"Backend stand-in listening on {url}");
            return app;
        }

        private static T Read<T>(string body)
        {
            return JsonConvert.DeserializeObject<T>(body, Json);
        }

        private static Store StoreOf(WebApplication app)
        {
            return app.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// The verification code last sent to the donor, or null.
        /// </summary>
        public static string LastCode(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { return store.LastCode(donorNumber); }
        }

        /// <summary>
        /// Lets the donor's pending verification codes run out now.
        /// </summary>
        public static void ExpireLoginCodes(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { store.ExpireLoginCodes(donorNumber); }
        }

        /// <summary>
        /// Unregisters the donor's devices, as if done on the server side.
        /// </summary>
        public static void RemoveDevices(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { store.RemoveDevices(donorNumber); }
        }

        public static int DeviceCount(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { return store.DevicesOf(donorNumber).Count(); }
        }

        /// <summary>
        /// The notification token of the donor's last registered device, or null.
        /// </summary>
        public static string NotificationToken(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { return store.DevicesOf(donorNumber).LastOrDefault()?.NotificationToken; }
        }

        /// <summary>
        /// The push delivery reports of the donor's registered devices, in order of arrival.
        /// </summary>
        public static IReadOnlyList<(string MessageId, string EventType)> Reports(this WebApplication app, string donorNumber)
        {
            var store = StoreOf(app);
            lock (store) { return store.DevicesOf(donorNumber).SelectMany(d => d.Reports).ToList(); }
        }

        /// <summary>
        /// The donor's saved (or submitted) value of a questionnaire part, or null.
        /// </summary>
        public static string SavedValue(this WebApplication app, string donorNumber, long questionnaireId, long partId)
        {
            var store = StoreOf(app);
            lock (store) { return store.SavedValue(donorNumber, questionnaireId, partId); }
        }
    }
}
