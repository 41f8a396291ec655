// Stand-in for the phone's screen and fingers on this machine: prints the screen whenever it changes
// and reads touches as text commands from stdin.
using System.Text.RegularExpressions;
using MauiHost;

var phone = Phone.Start(log: Console.Out);
string shown = null;
var watch = new Thread(() =>
{
    string last = null;
    while (true)
    {
        string screen;
        try { screen = phone.Screen; }
        catch (InvalidOperationException) { return; }
        // A screen that stayed the same for one look is printed, so passing states of one step are not.
        if (screen == last && screen != shown) { Print(screen); }
        last = screen;
        Thread.Sleep(150);
    }
}) { IsBackground = true };
watch.Start();

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = Regex.Matches(line, "(?:\"[^\"]*\"|\\S)+").Select(m => m.Value.Replace("\"", "")).ToList();
    if (words.Count == 0) { continue; }
    string rest = string.Join(" ", words.Skip(1));
    try
    {
        switch (words[0])
        {
            case "tap": phone.Tap(rest); break;
            case "type": Field(phone.Type); break;
            case "pick": Field(phone.Pick); break;
            case "done": phone.Done(rest); break;
            case "answer": phone.Answer(rest); break;
            case "back": phone.Back(); break;
            case "tab": phone.Tab(rest); break;
            case "refresh": phone.Refresh(); break;
            case "network": phone.Network(rest == "on"); break;
            case "permission" when words.Count == 3 && words[1] == "push": phone.PushPermission(words[2] == "granted"); break;
            case "notify":
                bool opened = words.Count > 1 && words[1] == "opened";
                phone.Notify(opened, words.Skip(opened ? 2 : 1).Select(w => w.Split('=', 2)).ToDictionary(kv => kv[0], kv => (object)(kv.Length > 1 ? kv[1] : "")));
                break;
            case "show": Print(phone.Screen, true); break;
            case "quit": phone.Stop(); return;
            default: Console.WriteLine("?? commands: tap TEXT | type FIELD VALUE | done FIELD | pick FIELD VALUE | answer BUTTON | back | tab TITLE | refresh | notify [opened] key=value... | network on|off | permission push granted|denied | show | quit"); break;
        }
    }
    catch (Exception ex) when (ex is InvalidOperationException or FormatException)
    {
        Console.WriteLine($"?? {ex.Message}");
    }

    // FIELD may be several words: the longest leading words that name a field take the rest as value.
    void Field(Action<string, string> act)
    {
        for (int n = words.Count - 2; n >= 1; n--)
        {
            try { act(string.Join(" ", words.Skip(1).Take(n)), string.Join(" ", words.Skip(1 + n))); return; }
            catch (InvalidOperationException) when (n > 1) { }
        }
        throw new InvalidOperationException("Say: FIELD VALUE");
    }
}
phone.Stop();

void Print(string screen, bool again = false)
{
    lock (phone)
    {
        if (screen == shown && !again) { return; }
        shown = screen;
        Console.WriteLine($"\n{screen}\n");
    }
}
