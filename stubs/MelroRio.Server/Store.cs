// Stand-in for the backend's logic: log-in with a verification code, device registration and its secret,
// base data, reservation slots from opening hours, questionnaires, points, referrals and push reports.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using MelroRio.Server;
using Newtonsoft.Json;

namespace MelroRio.Backend
{
    internal class Store
    {
        private const int CODE_MINUTES = 5;
        private const int CODE_TRIES = 3;
        // A slot id is centreId * SLOT_ID_CENTER + minutes since 1970 (UTC) of its start.
        private const long SLOT_ID_CENTER = 10_000_000_000L;

        private readonly Seed _seed;
        private readonly TextWriter _log;
        private readonly Dictionary<Guid, PendingLogin> _logins = new Dictionary<Guid, PendingLogin>();
        private readonly Dictionary<string, string> _lastCodes = new Dictionary<string, string>();
        private readonly List<Device> _devices = new List<Device>();
        private readonly List<Booking> _bookings = new List<Booking>();
        private readonly Dictionary<(long DonorId, long QuestionnaireId), Answers> _answers = new Dictionary<(long DonorId, long QuestionnaireId), Answers>();
        private long _lastLookupId = 1000;
        private long _lastBookingId = 0;

        public Store(string seedPath, TextWriter log)
        {
            _log = log;
            _seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath), Backend.Json);

            DateTime today = DateTime.UtcNow.Date;
            foreach (var q in _seed.Questionnaires)
            {
                q.DateFrom = today.AddDays(q.DateFromDays);
                q.DateTo = today.AddDays(q.DateToDays);
            }
            foreach (var d in _seed.Donors)
            {
                d.Data.MarketingPoints = d.Transactions.Sum(t => t.PointsChange);
                if (d.Reservation != null)
                {
                    var center = Center(d.Reservation.CenterId);
                    DateTime from = DateTime.UtcNow.AddDays(d.Reservation.InDays);
                    DateTime start = SlotStarts(center, from, from.AddDays(14)).First(s => !IsTaken(center.Id, s));
                    _bookings.Add(new Booking { Id = ++_lastBookingId, DonorId = d.Data.Id, CenterId = center.Id, Start = start });
                }
            }
        }

        #region Log-in

        public LoginRes Login(LoginReq req)
        {
            var donor = _seed.Donors.FirstOrDefault(d => d.DonorNumber == Digits(req.DonorCode) && d.Password == req.Password)
                ?? throw new Refusal(400, "LOGIN_INVALID_CREDENTIALS", "The donor number or password is not valid.");
            var login = new PendingLogin { Id = Guid.NewGuid(), Donor = donor };
            _logins[login.Id] = login;
            return SendCode(login);
        }

        public LoginRes ResendLoginCode(ResendLoginCodeReq req)
        {
            return SendCode(FindLogin(req.LoginId));
        }

        public VerifyLoginRes VerifyLogin(VerifyLoginReq req)
        {
            var login = FindLogin(req.LoginId);
            if (login.ValidTo <= DateTime.UtcNow)
            {
                throw new Refusal(400, "LOGIN_CODE_EXPIRED", "The verification code has expired. Please ask for a new one.");
            }
            if (login.RemainingTries <= 0)
            {
                throw new Refusal(400, "LOGIN_CODE_NO_TRIES_LEFT", "The verification code was entered wrongly too many times. Please ask for a new one.");
            }

            if (req.VerificationCode?.Trim() != login.Code)
            {
                login.RemainingTries--;
                return new VerifyLoginRes { IsVerified = false, RemainingTries = login.RemainingTries, ValidTo = login.ValidTo };
            }

            _logins.Remove(login.Id);
            var device = new Device { LookupId = ++_lastLookupId, Id = Guid.NewGuid(), Donor = login.Donor, VendorId = req.DeviceVendorId, NotificationToken = req.NotificationToken };
            _devices.Add(device);
            _log.WriteLine($"Device {device.LookupId} registered for donor {login.Donor.DonorNumber}");
            return new VerifyLoginRes { IsVerified = true, DeviceId = device.Id, DeviceLookupId = device.LookupId, RemainingTries = login.RemainingTries, ValidTo = login.ValidTo };
        }

        private PendingLogin FindLogin(Guid loginId)
        {
            return _logins.TryGetValue(loginId, out var login) ? login
                : throw new Refusal(400, "LOGIN_NOT_FOUND", "This log-in is no longer valid. Please log in again.");
        }

        private LoginRes SendCode(PendingLogin login)
        {
            login.Code = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
            login.ValidTo = DateTime.UtcNow.AddMinutes(CODE_MINUTES);
            login.RemainingTries = CODE_TRIES;
            _lastCodes[login.Donor.DonorNumber] = login.Code;

            string phone = login.Donor.Data.PhoneNumber;
            // The text message is only written to the log and never sent. Tests read the code
            // through LastCode instead.
            _log.WriteLine($"SMS to {phone}: Your verification code is {login.Code}");

            // Only the country code and the last three digits stay readable.
            string masked = new string(phone.Select((ch, i) => char.IsDigit(ch) && i >= 4 && i < phone.Length - 3 ? '*' : ch).ToArray());
            return new LoginRes
            {
                LoginId = login.Id,
                InstructionsText = $"<p>We have sent a verification code by text message to <b>{masked}</b>.</p><p>Enter it within {CODE_MINUTES} minutes.</p>",
                RemainingTries = login.RemainingTries,
                ValidTo = login.ValidTo
            };
        }

        #endregion

        #region Device

        /// <summary>
        /// The device whose secret the request carries: "{lookupId}:{hash}", the hash computed as the app does.
        /// </summary>
        private Device Authorize(GenericAuthorizedRequest req)
        {
            string[] secret = (req.DeviceSecret ?? string.Empty).Split(':');
            var device = secret.Length == 2 && long.TryParse(secret[0], out long lookupId) ? _devices.FirstOrDefault(d => d.LookupId == lookupId) : null;
            if (device == null || !string.Equals(secret[1], Hash(device.Id, req.RequestTimestamp), StringComparison.OrdinalIgnoreCase))
            {
                throw new Refusal(401, "DB_CHECK_DEVICE_REGISTRATION_INVALID_SECRET", "This device is no longer registered. Please log in again.");
            }
            return device;
        }

        /// <summary>
        /// MD5 over the UTF-16LE bytes of "{deviceId:D}:{timestamp:yyyyMMddhhmmss}" upper-cased, as uppercase hex.
        /// </summary>
        private static string Hash(Guid deviceId, DateTime timestamp)
        {
            string source = $"{deviceId:D}:{timestamp.ToString("yyyyMMddhhmmss", CultureInfo.InvariantCulture)}".ToUpperInvariant();
            return Convert.ToHexString(MD5.HashData(Encoding.Unicode.GetBytes(source)));
        }

        /// <summary>
        /// The donor of the device, if the request names that donor.
        /// </summary>
        private static SeedDonor Own(Device device, long donorId, long? mobileUserId = null)
        {
            if (device.Donor.Data.Id != donorId || (mobileUserId.HasValue && device.Donor.Data.MobileUserId != mobileUserId))
            {
                throw new Refusal(403, "DB_CHECK_DEVICE_REGISTRATION_OPERATION_NOT_AUTHORIZED", "This device may not do this for another donor.");
            }
            return device.Donor;
        }

        public object LogOff(LogOffReq req)
        {
            var device = Authorize(req);
            _devices.Remove(device);
            _log.WriteLine($"Device {device.LookupId} unregistered");
            return null;
        }

        public object RefreshDeviceRegistration(GenericAuthorizedRequest req)
        {
            Authorize(req).NotificationToken = req.NotificationToken;
            return null;
        }

        public object ReportPushNotificationDelivery(ReportPushNotificationDeliveryReq req)
        {
            Authorize(req).Reports.Add((req.MessageId, req.EventType));
            return null;
        }

        #endregion

        #region Base data, points, referrals

        public BaseDataRes BaseData(BaseDataReq req)
        {
            var donor = Authorize(req).Donor;
            return new BaseDataRes
            {
                NewsBanners = _seed.NewsBanners,
                Questionnaires = OpenQuestionnaires(donor),
                DonorCenters = _seed.Centers.Select(c => new DonorCenter { Id = c.Id, Name = c.Name, TimeZoneId = c.TimeZoneId }).ToList(),
                Links = _seed.Links,
                NextReservation = NextReservation(donor),
                DonorData = donor.Data,
                DonorInvitation = Invitation(donor)
            };
        }

        public MarketingPointTransactionsRes MarketingPointTransactions(MarketingPointTransactionsReq req)
        {
            var donor = Authorize(req).Donor;
            return new MarketingPointTransactionsRes
            {
                MarketingPoints = donor.Data.MarketingPoints,
                MarketingPointsCatchup = donor.Data.MarketingPointsCatchup,
                Transactions = donor.Transactions.OrderByDescending(t => t.Date).ToList()
            };
        }

        public ReferralsRes Referrals(ReferralsReq req)
        {
            var donor = Authorize(req).Donor;
            return new ReferralsRes { Referrals = donor.Referrals, DonorInvitation = Invitation(donor) };
        }

        private ReferralInvitation Invitation(SeedDonor donor)
        {
            string Fill(string s) => s?.Replace("{firstName}", donor.Data.FirstName).Replace("{donorId}", donor.Data.Id.ToString());
            var i = _seed.Invitation;
            return new ReferralInvitation { Subject = Fill(i.Subject), Title = Fill(i.Title), Text = Fill(i.Text), Url = Fill(i.Url) };
        }

        #endregion

        #region Reservations

        public ReservationSlotsRes ReservationSlots(ReservationSlotsReq req)
        {
            Authorize(req);
            var center = Center(req.DonorCenterId);
            DateTime now = DateTime.UtcNow;
            // The app sends the last day of its calendar range as DateTo: that whole day is included.
            var slots = SlotStarts(center, req.DateFrom > now ? req.DateFrom : now, req.DateTo.AddDays(1))
                .Where(s => s > now && !IsTaken(center.Id, s))
                .Select(s => new Slot { Id = center.Id * SLOT_ID_CENTER + (long)(s - DateTime.UnixEpoch).TotalMinutes, TimeFrom = s, TimeTo = s.AddMinutes(center.SlotMinutes) })
                .ToList();
            return new ReservationSlotsRes { AvailableSlots = slots };
        }

        public NextReservationRes CreateReservation(CreateReservationReq req)
        {
            var donor = Own(Authorize(req), req.DonorId);
            if (NextReservation(donor) != null)
            {
                throw new Refusal(400, "RESERVATION_ALREADY_EXISTS", "You already have a reservation. Cancel it before making another one.");
            }

            var center = _seed.Centers.FirstOrDefault(c => c.Id == req.SlotId / SLOT_ID_CENTER);
            DateTime start = DateTime.UnixEpoch.AddMinutes(req.SlotId % SLOT_ID_CENTER);
            if (center == null || start <= DateTime.UtcNow || IsTaken(center.Id, start) || !SlotStarts(center, start, start.AddMinutes(1)).Contains(start))
            {
                throw new Refusal(400, "RESERVATION_SLOT_NOT_AVAILABLE", "The chosen time is no longer available.");
            }

            _bookings.Add(new Booking { Id = ++_lastBookingId, DonorId = donor.Data.Id, CenterId = center.Id, Start = start });
            return new NextReservationRes { NextReservation = NextReservation(donor) };
        }

        public NextReservationRes CancelReservation(CancelReservationReq req)
        {
            var donor = Own(Authorize(req), req.DonorId, req.MobileUserId);
            var booking = _bookings.FirstOrDefault(b => b.Id == req.ReservationId && b.DonorId == donor.Data.Id && b.Start > DateTime.UtcNow)
                ?? throw new Refusal(400, "RESERVATION_NOT_FOUND", "The reservation was not found or can no longer be cancelled.");
            _bookings.Remove(booking);
            return new NextReservationRes { NextReservation = NextReservation(donor) };
        }

        private Reservation NextReservation(SeedDonor donor)
        {
            return _bookings.Where(b => b.DonorId == donor.Data.Id && b.Start > DateTime.UtcNow).OrderBy(b => b.Start)
                .Select(b => new Reservation { Id = b.Id, DonorCenterId = b.CenterId, TimeFrom = b.Start }).FirstOrDefault();
        }

        private bool IsTaken(long centerId, DateTime start)
        {
            return _bookings.Any(b => b.CenterId == centerId && b.Start == start);
        }

        private SeedCenter Center(long id)
        {
            return _seed.Centers.FirstOrDefault(c => c.Id == id)
                ?? throw new Refusal(400, "DONOR_CENTER_NOT_FOUND", "The donor centre was not found.");
        }

        /// <summary>
        /// Slot starts (UTC) in [fromUtc, toUtc) from the centre's opening hours in its own time zone.
        /// </summary>
        private static IEnumerable<DateTime> SlotStarts(SeedCenter center, DateTime fromUtc, DateTime toUtc)
        {
            var tz = TimeZoneInfo.FindSystemTimeZoneById(center.TimeZoneId);
            var length = TimeSpan.FromMinutes(center.SlotMinutes);
            for (DateTime day = TimeZoneInfo.ConvertTimeFromUtc(fromUtc, tz).Date; day <= TimeZoneInfo.ConvertTimeFromUtc(toUtc, tz).Date; day = day.AddDays(1))
            {
                if (!center.Hours.TryGetValue(day.DayOfWeek, out string hours))
                {
                    continue;
                }
                foreach (string span in hours.Split(','))
                {
                    string[] times = span.Split('-');
                    TimeSpan close = TimeSpan.Parse(times[1].Trim(), CultureInfo.InvariantCulture);
                    for (TimeSpan t = TimeSpan.Parse(times[0].Trim(), CultureInfo.InvariantCulture); t + length <= close; t += length)
                    {
                        DateTime local = day + t;
                        if (tz.IsInvalidTime(local))
                        {
                            continue;
                        }
                        DateTime start = TimeZoneInfo.ConvertTimeToUtc(local, tz);
                        if (start >= fromUtc && start < toUtc)
                        {
                            yield return start;
                        }
                    }
                }
            }
        }

        #endregion

        #region Questionnaires

        public OpenQuestionnaireRes OpenQuestionnaire(OpenQuestionnaireReq req)
        {
            var donor = Authorize(req).Donor;
            var q = OpenOne(donor, req.QuestionnaireId);
            var values = AnswersOf(donor, q.Id).Values;
            return new OpenQuestionnaireRes
            {
                QuestionnaireParts = q.Parts.Select(p => new QuestionnairePart { PartId = p.PartId, ParentPartId = p.ParentPartId, Type = p.Type, Title = p.Title, Placeholder = p.Placeholder, Value = values.GetValueOrDefault(p.PartId) }).ToList(),
                QuestionnaireRules = q.Rules,
                QuestionnaireRuleTriggerExpressions = q.TriggerExpressions,
                QuestionnaireRuleCalculationExpressions = q.CalculationExpressions,
                QuestionnaireDictionaries = q.Dictionaries.SelectMany(d => d.Value.Select((value, i) => new QuestionnaireDictionary { DictionaryId = d.Key, DictionaryItemId = i + 1, Value = value })).ToList()
            };
        }

        public SaveQuestionnaireRes SaveQuestionnaire(SaveQuestionnaireReq req)
        {
            var donor = Authorize(req).Donor;
            Keep(donor, req.QuestionnaireId, req.QuestionnaireData);
            return new SaveQuestionnaireRes { Questionnaires = OpenQuestionnaires(donor) };
        }

        public SubmitQuestionnaireRes SubmitQuestionnaire(SubmitQuestionnaireReq req)
        {
            var donor = Authorize(req).Donor;
            Keep(donor, req.QuestionnaireId, req.QuestionnaireData).Submitted = true;
            return new SubmitQuestionnaireRes { Questionnaires = OpenQuestionnaires(donor) };
        }

        public ClearQuestionnaireRes ClearQuestionnaire(ClearQuestionnaireReq req)
        {
            var donor = Authorize(req).Donor;
            AnswersOf(donor, OpenOne(donor, req.QuestionnaireId).Id).Values.Clear();
            return new ClearQuestionnaireRes { Questionnaires = OpenQuestionnaires(donor) };
        }

        public DismissQuestionnaireRes DismissQuestionnaire(DismissQuestionnaireReq req)
        {
            var donor = Authorize(req).Donor;
            AnswersOf(donor, OpenOne(donor, req.QuestionnaireId).Id).Dismissed = true;
            return new DismissQuestionnaireRes { Questionnaires = OpenQuestionnaires(donor) };
        }

        /// <summary>
        /// Replaces the donor's saved values of an open questionnaire with the sent ones.
        /// </summary>
        private Answers Keep(SeedDonor donor, long questionnaireId, ICollection<QuestionnairePartData> data)
        {
            var q = OpenOne(donor, questionnaireId);
            if (data != null && data.Any(v => !q.Parts.Any(p => p.PartId == v.PartId)))
            {
                throw new Refusal(400, "QUESTIONNAIRE_PART_NOT_FOUND", "The answers do not match the questionnaire.");
            }

            var answers = AnswersOf(donor, q.Id);
            answers.Values.Clear();
            foreach (var v in data ?? new List<QuestionnairePartData>())
            {
                answers.Values[v.PartId] = v.Value;
            }
            return answers;
        }

        private SeedQuestionnaire OpenOne(SeedDonor donor, long questionnaireId)
        {
            var q = _seed.Questionnaires.FirstOrDefault(q => q.Id == questionnaireId)
                ?? throw new Refusal(400, "QUESTIONNAIRE_NOT_FOUND", "The questionnaire was not found.");
            if (!IsOpen(donor, q))
            {
                throw new Refusal(400, "QUESTIONNAIRE_NOT_OPEN", "The questionnaire is no longer open.");
            }
            return q;
        }

        private bool IsOpen(SeedDonor donor, SeedQuestionnaire q)
        {
            var answers = AnswersOf(donor, q.Id);
            DateTime now = DateTime.UtcNow;
            return !answers.Submitted && !answers.Dismissed && q.DateFrom <= now && now <= q.DateTo;
        }

        private List<Questionnaire> OpenQuestionnaires(SeedDonor donor)
        {
            return _seed.Questionnaires.Where(q => IsOpen(donor, q))
                .Select(q => new Questionnaire { Id = q.Id, Title = q.Title, Description = q.Description, DateFrom = q.DateFrom, DateTo = q.DateTo }).ToList();
        }

        private Answers AnswersOf(SeedDonor donor, long questionnaireId)
        {
            if (!_answers.TryGetValue((donor.Data.Id, questionnaireId), out var answers))
            {
                _answers[(donor.Data.Id, questionnaireId)] = answers = new Answers();
            }
            return answers;
        }

        #endregion

        #region Looks for tests

        public string LastCode(string donorNumber)
        {
            return _lastCodes.GetValueOrDefault(Digits(donorNumber));
        }

        public void ExpireLoginCodes(string donorNumber)
        {
            foreach (var login in _logins.Values.Where(l => l.Donor.DonorNumber == Digits(donorNumber)))
            {
                login.ValidTo = DateTime.UtcNow;
            }
        }

        public void RemoveDevices(string donorNumber)
        {
            _devices.RemoveAll(d => d.Donor.DonorNumber == Digits(donorNumber));
        }

        public IEnumerable<Device> DevicesOf(string donorNumber)
        {
            return _devices.Where(d => d.Donor.DonorNumber == Digits(donorNumber));
        }

        public string SavedValue(string donorNumber, long questionnaireId, long partId)
        {
            var donor = _seed.Donors.FirstOrDefault(d => d.DonorNumber == Digits(donorNumber));
            return donor == null ? null : AnswersOf(donor, questionnaireId).Values.GetValueOrDefault(partId);
        }

        #endregion

        private static string Digits(string s)
        {
            return new string((s ?? string.Empty).Where(char.IsDigit).ToArray());
        }
    }
}
