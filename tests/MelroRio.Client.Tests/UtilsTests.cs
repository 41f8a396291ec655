/*
 * Unit tests for Utils.GetErrorSeverity and Utils.GetErrorMessage. They feed them ApiExceptions
 * with status 400 and chosen bodies, plus a plain Exception.
 */
using MelroRio.Client.Helpers;
using MelroRio.Server;

namespace MelroRio.Client.Tests;

/// <summary>How the app reads a refusal from the server: the message shown and whether it must log off.</summary>
public class UtilsTests
{
    /// <summary>
    /// The only thing that varies is the body, so each case depends on its JSON alone.
    /// </summary>
    static ApiException Refusal(string body) => new("refused", 400, body, null);

    [Theory]
    [InlineData("{\"type\":\"EX_MANAGED\",\"title\":\"Slot taken.\",\"detail\":\"DB_CHECK_DEVICE_REGISTRATION_INVALID_SECRET\"}", Utils.ExceptionSeverity.LogOffNeeded)]
    [InlineData("{\"type\":\"EX_MANAGED\",\"title\":\"Slot taken.\",\"detail\":\"RESERVATION_SLOT_NOT_AVAILABLE\"}", Utils.ExceptionSeverity.Normal)]
    [InlineData("{\"type\":\"EX_UNMANAGED\",\"title\":\"Boom\",\"detail\":\"DB_CHECK_DEVICE_REGISTRATION_INVALID_SECRET\"}", Utils.ExceptionSeverity.Normal)]
    [InlineData("<html>not json</html>", Utils.ExceptionSeverity.Normal)]
    public void Severity_asks_for_log_off_only_for_a_managed_registration_refusal(string body, Utils.ExceptionSeverity expected)
    {
        // Log-off is asked for only when an EX_MANAGED body's detail is the registration code. The
        // same detail under EX_UNMANAGED, or a body that isn't JSON, stays Normal.
        Assert.Equal(expected, Utils.GetErrorSeverity(Refusal(body)));
        Assert.Equal(Utils.ExceptionSeverity.Normal, Utils.GetErrorSeverity(new Exception("offline")));
    }

    [Fact]
    public void Message_shows_the_title_of_a_managed_refusal_and_the_generic_text_otherwise()
    {
        // For a managed refusal, the title stands alone with the suffix, and the generic text is
        // dropped.
        Assert.Equal("Slot taken. Try again",
            Utils.GetErrorMessage("Unable.", Refusal("{\"type\":\"EX_MANAGED\",\"title\":\"Slot taken.\"}"), "Try again"));
        // For an unmanaged refusal, the generic text comes first, then "---", then the title.
        Assert.Equal("Unable.\n---\nBoom",
            Utils.GetErrorMessage("Unable.", Refusal("{\"type\":\"EX_UNMANAGED\",\"title\":\"Boom\"}")));
        // For a non-API exception, the suffix joins the generic text and the exception's message
        // follows the separator.
        Assert.Equal("Unable. Try again\n---\noffline",
            Utils.GetErrorMessage("Unable.", new Exception("offline"), "Try again"));
    }
}
