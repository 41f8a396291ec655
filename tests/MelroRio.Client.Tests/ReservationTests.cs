/*
 * Drives the app through booking and rescheduling a donation slot and checks what the screens
 * show. NextMonth, Book and TapShown make the calendar waits and taps. TakeSlot acts for a second
 * donor straight through the API, so a slot is already taken by the time the phone tries to book
 * it. The time-zone test changes the process zone through TZ and puts it back in a finally block,
 * so later tests run in the usual zone.
 */
extern alias backend;
using System.Globalization;
using backend::MelroRio.Backend;
using MelroRio.Client.Helpers;
using MelroRio.Server;

namespace MelroRio.Client.Tests;

/// <summary>Booking and rescheduling a donation slot: centre, calendar month, day, time, confirmation.</summary>
public class ReservationTests : AppTest
{
    /// <summary>
    /// A second donor's login. Tests use it to log in on the phone and, in the theory, as the donor
    /// who takes a slot through the API.
    /// </summary>
    const string Pedro = "987654321", PedroPassword = "pedro1234";

    static string MonthName(DateTime month)
    {
        // GetMonthName can return a lowercase name in some cultures. Upper-casing the first
        // character gives the form used in the calendar header, so "março" becomes "Março".
        string name = $"{DateTimeFormatInfo.CurrentInfo.GetMonthName(month.Month)} {month.Year}";
        return name[..1].ToUpper() + name[1..];
    }

    /// <summary>Goes to the first later month that wanted accepts, waiting for its slots.</summary>
    DateTime NextMonth(Func<DateTime, bool> wanted = null)
    {
        // Waiting on the current month's header first makes sure the calendar is on screen before
        // the first arrow tap.
        DateTime month = new(DateTime.Now.Year, DateTime.Now.Month, 1);
        Phone.WaitFor(MonthName(month));
        // The do loop always advances at least once, so the result is never the current month.
        // With no filter it returns the next month.
        do
        {
            month = month.AddMonths(1);
            Phone.Tap("arrow_right_light.png");
            // Each tap waits for the new header before the next tap or the caller's taps, so they
            // never act on a month that is still loading.
            Phone.WaitFor(MonthName(month));
        }
        while (wanted != null && !wanted(month));
        return month;
    }

    /// <summary>Taps text once the screen shows it (the overview shows its buttons once loaded).</summary>
    void TapShown(string text)
    {
        Phone.WaitFor(text);
        Phone.Tap(text);
    }

    /// <summary>
    /// This expects the first day of a month and scans its first seven days. For a month starting
    /// on a Thursday, a Monday gives the 5th.
    /// </summary>
    static DateTime First(DateTime month, DayOfWeek day) => Enumerable.Range(0, 7).Select(i => month.AddDays(i)).First(d => d.DayOfWeek == day);

    static bool Weekday(DateTime day) => day.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday);

    /// <summary>Chooses the day and the slot starting at time on step 2 and confirms.</summary>
    void Book(DateTime day, string time)
    {
        Phone.Tap(day.Day.ToString());
        // Slot labels read "start - end". Appending " - " matches the slot that starts at time, so
        // "08h30m - " never hits "08h00m - 08h30m".
        TapShown(time + " - ");
        Phone.Tap("Confirm reservation");
    }

    /// <summary>Another donor, on another phone, books the slot starting at start (the centre's time).</summary>
    void TakeSlot(string donor, string password, long centre, string timeZone, DateTime start)
    {
        var api = Utils.GetApiClient();
        // Before a device exists, requests are filled with Guid.Empty and -1. The verification
        // code comes from the test server.
        var login = api.LoginAsync(new LoginReq { DonorCode = donor, Password = password }.FillGenericRequestFields(Guid.Empty, -1)).Result;
        var device = api.VerifyLoginAsync(new VerifyLoginReq { LoginId = login.LoginId, VerificationCode = Server.LastCode(donor) }.FillGenericRequestFields(Guid.Empty, -1)).Result;
        // Every later request is signed with the device created by the verification.
        T Signed<T>(T req) where T : class => req.FillGenericRequestFields(device.DeviceId.Value, device.DeviceLookupId.Value);

        var data = api.BaseDataAsync(Signed(new BaseDataReq())).Result;
        // The donor's upcoming reservation, if any, is cancelled before the new slot is booked.
        if (data.NextReservation != null)
        {
            api.CancelReservationAsync(Signed(new CancelReservationReq { DonorId = data.DonorData.Id, MobileUserId = data.DonorData.MobileUserId, ReservationId = data.NextReservation.Id })).Wait();
        }
        // start is in the centre's zone. Slots are queried by UTC date and matched by UTC start.
        // In winter, 08:00 in Prague is 07:00 UTC. Single throws unless exactly one free slot
        // starts then.
        DateTime utc = TimeZoneInfo.ConvertTimeToUtc(start, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
        var slots = api.ReservationSlotsAsync(Signed(new ReservationSlotsReq { DonorCenterId = centre, DateFrom = utc.Date, DateTo = utc.Date })).Result;
        api.CreateReservationAsync(Signed(new CreateReservationReq { DonorId = data.DonorData.Id, SlotId = slots.AvailableSlots.Single(s => s.TimeFrom == utc).Id })).Wait();
    }

    [Fact]
    public void Book_a_slot_at_the_default_centre()
    {
        LogIn(Pedro, PedroPassword);
        TapShown("Make your donation reservation now!");
        // Pedro's default centre is preselected: confirming needs no choice.
        Phone.Tap("Confirm donation center");
        Phone.WaitFor("Lisboa – Saldanha");
        // The first Monday of next month, in its 08h30m slot.
        DateTime day = First(NextMonth(), DayOfWeek.Monday);
        Book(day, "08h30m");

        string home = Phone.WaitFor("Reservation made");
        Assert.Contains("Lisboa – Saldanha", home);
        Assert.Contains($"{day:dddd dd/MM/yyyy}", home);
        Assert.Contains("08h30m", home);
    }

    [Fact]
    public void Month_navigation_loads_each_months_slots_but_not_past_months()
    {
        LogIn(Pedro, PedroPassword);
        TapShown("Make your donation reservation now!");
        Phone.Tap("Lisboa – Saldanha");
        Phone.Tap("Confirm donation center");
        DateTime now = new(DateTime.Now.Year, DateTime.Now.Month, 1);
        // In the current month the back arrow is disabled, so past months can't be reached.
        Assert.Contains($"[arrow_left_light.png] (disabled)  {MonthName(now)}", Phone.WaitFor(MonthName(now)));

        DateTime month = NextMonth();
        string screen = Phone.Screen;
        Assert.Contains($"[arrow_left_light.png]  {MonthName(month)}", screen);
        // Lisbon opens Monday to Saturday.
        Assert.Matches($@"\[{First(month, DayOfWeek.Monday).Day}\](?! \(disabled\))", screen);
        Assert.Contains($"[{First(month, DayOfWeek.Sunday).Day}] (disabled)", screen);

        // Going back from the next month lands on the current month with the arrow disabled again.
        Phone.Tap("arrow_left_light.png");
        Assert.Contains($"[arrow_left_light.png] (disabled)  {MonthName(now)}", Phone.WaitFor(MonthName(now)));
    }

    [Fact]
    public void Reschedule_cancels_the_old_reservation_and_books_the_new_one()
    {
        LogIn();
        TapShown("Reschedule");
        Phone.Tap("Confirm donation center");
        Phone.WaitFor("Praha – Vinohrady");
        DateTime day = First(NextMonth(), DayOfWeek.Tuesday);
        Book(day, "10h20m");

        // The old reservation was earlier: the next one shown is the new one only if the old is gone.
        string home = Phone.WaitFor($"{day:dddd dd/MM/yyyy}");
        Assert.Contains("10h20m", home);
    }

    [Theory]
    [InlineData(Pedro, PedroPassword, "Make your donation reservation now!", Donor, Password, 2, "Europe/Lisbon", "08h00m", "08h30m")]
    [InlineData(Donor, Password, "Reschedule", Pedro, PedroPassword, 1, "Europe/Prague", "08h00m", "08h20m")]
    public void A_slot_taken_meanwhile_is_refused_and_another_can_be_chosen(string donor, string password, string start, string other, string otherPassword,
        long centre, string timeZone, string taken, string chosen)
    {
        LogIn(donor, password);
        TapShown(start);
        Phone.Tap("Confirm donation center");
        DateTime day = First(NextMonth(), DayOfWeek.Wednesday);
        // AddHours(8) gives 08:00 centre time on that Wednesday, the start of the taken slot in
        // both rows. In each row the other donor takes the slot at the centre given by its number
        // and zone.
        TakeSlot(other, otherPassword, centre, timeZone, day.AddHours(8));
        Book(day, taken);

        // The phone still lists the slot, so the server's refusal shows up as this alert.
        Assert.Contains("+-- alert: Sorry, an error occurred\n| The chosen time is no longer available. Try again\n+-- [Yes] [No]", Phone.WaitFor("alert"));
        Phone.Answer("No");
        // Answering No keeps the app on step 2 with the same day chosen, so the next slot can be
        // tapped directly.
        Phone.WaitFor("Confirm reservation");

        Phone.Tap(chosen + " - ");
        Phone.Tap("Confirm reservation");
        string home = Phone.WaitFor("Reservation made");
        Assert.Contains($"{day:dddd dd/MM/yyyy}", home);
        Assert.Contains(chosen, home);
    }

    /// <summary>The calendar's days are the centre's days, wherever the phone is; a slot shows its start and end.</summary>
    [Theory]
    [InlineData("America/Los_Angeles", "Praha – Vinohrady", true, "07h00m - 07h20m")]
    [InlineData("Asia/Tokyo", "New York – Midtown", false, "15h45m - 16h00m")]
    public void A_months_slots_are_those_of_the_centres_month(string phoneTimeZone, string centre, bool firstDay, string slot)
    {
        try
        {
            // On Unix, .NET reads the local zone from TZ. ClearCachedData makes TimeZoneInfo.Local
            // read it again.
            Environment.SetEnvironmentVariable("TZ", phoneTimeZone);
            TimeZoneInfo.ClearCachedData();
            LogIn(Pedro, PedroPassword);
            TapShown("Make your donation reservation now!");
            Phone.Tap(centre);
            Phone.Tap("Confirm donation center");
            // m.AddMonths(1).AddDays(-1) is m's last day. The loop stops at a month whose first or
            // last day is a weekday.
            DateTime month = NextMonth(m => Weekday(firstDay ? m : m.AddMonths(1).AddDays(-1)));
            // In winter, Prague's 07h00m on day 1 is 22:00 of the previous day in Los Angeles. New
            // York's 15h45m on the last day is 05:45 of the next day in Tokyo. So the slot shows
            // on the centre's day only if days follow the centre.
            Phone.Tap((firstDay ? 1 : DateTime.DaysInMonth(month.Year, month.Month)).ToString());
            Assert.Contains($"[{slot}]", Phone.WaitFor("Show only one day"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
