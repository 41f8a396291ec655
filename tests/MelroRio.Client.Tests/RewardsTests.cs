/*
 * UI tests for the Rewards tab and the referrals page. They check the rendered text and the
 * progress bar, plus links opened and text shared through the phone. Calls counts the successful
 * calls to an operation in the log. Tests use it to show that a tab switch doesn't reload data
 * while a refresh does.
 */
using System.Text.RegularExpressions;
using MelroRio.Client.Pages.Main;
using MelroRio.Client.Views;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Tests;

/// <summary>The Rewards tab (points, progress, history, available rewards) and the referrals page.</summary>
public class RewardsTests : AppTest
{
    [Fact]
    public void Rewards_tab_loads_the_history_once_and_shows_points_progress_and_rows()
    {
        LogIn();
        Phone.WaitFor("Learn more!");
        Phone.Tab("Rewards");
        string screen = Phone.WaitFor("Cinema ticket");
        // 70 points in the draw and 20 loyalty points.
        Assert.Contains("70  Points in the draw\nLoyalty Program points 20", screen);
        Assert.Contains($"{new DateTime(2025, 10, 20):d}  -60\nReward\nCinema ticket", screen);
        Assert.Contains($"{new DateTime(2025, 8, 2):d}  +30\nReferral\nA friend you invited donated", screen);
        // Progress is points over 90, so 70/90 ≈ 0.778, checked to 3 decimal places. The visual
        // tree is read through Phone.Run.
        Assert.Equal(70d / 90, Phone.Run(() => Application.Current.Windows[0].GetVisualTreeDescendants().OfType<RewardsTabPage>().Single()
            .GetVisualTreeDescendants().OfType<CustomProgressBar>().Single().Progress), 3);
        Assert.Equal(1, Calls("MarketingPointTransactions"));

        Phone.Refresh();
        // A pull-to-refresh reloads, raising the count to 2. Leaving the tab and coming back
        // doesn't reload.
        Phone.WaitFor(_ => Calls("MarketingPointTransactions") == 2);
        Phone.Tab("Home");
        Phone.Tab("Rewards");
        Assert.Equal(2, Calls("MarketingPointTransactions"));
    }

    [Fact]
    public void A_failed_load_shows_its_error_and_the_empty_history()
    {
        LogIn();
        Phone.WaitFor("Learn more!");
        // With the network off the load fails, and after the alert is dismissed the history is
        // empty.
        Phone.Network(false);
        Phone.Tab("Rewards");
        Phone.WaitFor("Unable to load loyalty program data\n| ---\n| No internet connectivity could be detected");
        Phone.Answer("Ok");
        Assert.Contains("Point transactions\nNo transactions found", Phone.Screen);
    }

    [Fact]
    public void The_rewards_card_opens_the_rewards_link_only_while_the_cache_has_it()
    {
        LogIn();
        Phone.WaitFor("Learn more!");
        Phone.Tab("Rewards");
        Phone.WaitFor("Cinema ticket");
        Phone.Tap("Every single Euro counts!");
        Assert.Equal(["opened: https://drabevo.example/rewards"], Phone.Opened);

        // Without the cached link, tapping the card after the reload opens nothing, so Opened
        // keeps its one entry.
        Phone.Run(() => AppController.AppCache.Links.Clear());
        Phone.Refresh();
        // Waits until the refresh has finished as well as called, so the tap hits the settled
        // screen.
        Phone.WaitFor(_ => Calls("MarketingPointTransactions") == 2 && !Phone.Screen.Contains("(refreshing)"));
        Phone.Tap("Every single Euro counts!");
        Assert.Single(Phone.Opened);
    }

    [Fact]
    public void Referrals_page_lists_the_referrals_shares_the_invitation_and_reloads()
    {
        LogIn();
        Phone.WaitFor("Learn more!");
        Phone.Tap("Learn more!");
        string screen = Phone.WaitFor("Tomáš Dvořák");
        Assert.Contains("Share Life", screen);
        Assert.Contains("Tomáš Dvořák  Donations 2\nInvitation link\nEva Malá  Donations 0\nOther", screen);
        Assert.Equal(1, Calls("Referrals"));

        Phone.Tap("Send to friend or family");
        Assert.Equal(["shared: Invite a friend | Come and give blood with me | Jana invites you to become a blood donor. Register here: | https://drabevo.example/invite?from=123456789"], Phone.Shared);
        Phone.Refresh();
        Phone.WaitFor(_ => Calls("Referrals") == 2);
    }

    [Fact]
    public void Referrals_page_without_referrals_says_so()
    {
        LogIn("987654321", "pedro1234");
        Phone.WaitFor("Learn more!");
        Phone.Tap("Learn more!");
        // The empty-list text shows twice, and it must show after exactly one Referrals call.
        Phone.WaitFor(s => Regex.Matches(s, "Friends or family awaiting donation").Count == 2 && Calls("Referrals") == 1);
    }

    /// <summary>
    /// Multiline anchors count only log lines that begin with the operation's name and ": 200".
    /// </summary>
    int Calls(string operation) => Regex.Matches(Log.ToString(), $"^{operation}: 200", RegexOptions.Multiline).Count;
}
