// Stand-in for the backend's database: the shape of seed.json and the records kept in memory.
using MelroRio.Server;

namespace MelroRio.Backend
{
    internal class Seed
    {
        public List<SeedDonor> Donors { get; set; }
        public List<SeedCenter> Centers { get; set; }
        public List<SeedQuestionnaire> Questionnaires { get; set; }
        public List<Link> Links { get; set; }
        public List<NewsBanner> NewsBanners { get; set; }
        /// <summary>
        /// "{firstName}" and "{donorId}" in its texts are filled per donor.
        /// </summary>
        public ReferralInvitation Invitation { get; set; }
    }

    internal class SeedDonor
    {
        public string DonorNumber { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// MarketingPoints is the sum of the transactions.
        /// </summary>
        public Donor Data { get; set; }
        public List<MarketingPointTransaction> Transactions { get; set; } = new List<MarketingPointTransaction>();
        public List<Referral> Referrals { get; set; } = new List<Referral>();
        /// <summary>
        /// A future reservation: the first free slot of the centre from InDays days after the start.
        /// </summary>
        public SeedReservation Reservation { get; set; }
    }

    internal class SeedReservation
    {
        public long CenterId { get; set; }
        public int InDays { get; set; }
    }

    internal class SeedCenter
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string TimeZoneId { get; set; }
        public int SlotMinutes { get; set; }
        /// <summary>
        /// Opening hours in the centre's time zone, e.g. "07:00-11:00, 13:00-15:00"; a missing day is closed.
        /// </summary>
        public Dictionary<DayOfWeek, string> Hours { get; set; }
    }

    internal class SeedQuestionnaire
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Open from DateFromDays to DateToDays days after today (UTC) at the start.
        /// </summary>
        public int DateFromDays { get; set; }
        public int DateToDays { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public List<QuestionnairePart> Parts { get; set; } = new List<QuestionnairePart>();
        public List<QuestionnaireRule> Rules { get; set; } = new List<QuestionnaireRule>();
        public List<QuestionnaireRuleTriggerExpression> TriggerExpressions { get; set; } = new List<QuestionnaireRuleTriggerExpression>();
        public List<QuestionnaireRuleCalculationExpression> CalculationExpressions { get; set; } = new List<QuestionnaireRuleCalculationExpression>();
        /// <summary>
        /// Dictionary id to its item values; the item ids are 1, 2, 3... in this order.
        /// </summary>
        public Dictionary<long, List<string>> Dictionaries { get; set; } = new Dictionary<long, List<string>>();
    }

    internal class PendingLogin
    {
        public Guid Id { get; set; }
        public SeedDonor Donor { get; set; }
        public string Code { get; set; }
        public DateTime ValidTo { get; set; }
        public int RemainingTries { get; set; }
    }

    internal class Device
    {
        public long LookupId { get; set; }
        public Guid Id { get; set; }
        public SeedDonor Donor { get; set; }
        public string VendorId { get; set; }
        public string NotificationToken { get; set; }
        public List<(string MessageId, string EventType)> Reports { get; } = new List<(string MessageId, string EventType)>();
    }

    internal class Booking
    {
        public long Id { get; set; }
        public long DonorId { get; set; }
        public long CenterId { get; set; }
        public DateTime Start { get; set; }
    }

    internal class Answers
    {
        public Dictionary<long, string> Values { get; } = new Dictionary<long, string>();
        public bool Submitted { get; set; }
        public bool Dismissed { get; set; }
    }

    /// <summary>
    /// A refused request: answered with a problem-details body whose title the app shows.
    /// </summary>
    internal class Refusal : Exception
    {
        public int Status { get; }
        public string Detail { get; }
        public string Type { get; }

        public Refusal(int status, string detail, string title, string type = "EX_MANAGED") : base(title)
        {
            Status = status;
            Detail = detail;
            Type = type;
        }
    }
}
