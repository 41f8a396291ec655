/*
 * Checks questionnaires twice over: QuestionnaireTests works through the phone, typing, picking
 * and tapping Save, Clear and Submit, then reads values back from the server by donor,
 * questionnaire and part id. QuestionnaireRuleTests skips the UI and the network: it builds
 * OpenQuestionnaireRes answers by hand, fills a QuestionnairePageModel through its private
 * FillModel, and asserts on the parts. Rule expressions are written in a short text form that
 * Expression turns into expression objects by reflection, and Edit mimics an input finishing its
 * edit. Fill is shared, so a UI test can also render a page from hand-made data.
 */
extern alias backend;
using System.Reflection;
using backend::MelroRio.Backend;
using MelroRio.Client.Models;
using MelroRio.Client.Pages.Questionnaires;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;
using ClientPart = MelroRio.Client.Models.Items.QuestionnairePart;

namespace MelroRio.Client.Tests;

/// <summary>
/// Filling, saving, clearing and submitting the seeded questionnaires (1: health, with rules of every action type;
/// 2: a rating from 1 to 5) on the phone.
/// </summary>
public class QuestionnaireTests : AppTest
{
    /// <summary>
    /// The rating's label, and the message its validation rule shows for a value out of range.
    /// </summary>
    const string Rating = "Your rating from 1 to 5", RatingInvalid = "Please give a rating from 1 to 5.";

    /// <summary>
    /// Logs in, opens a questionnaire from the overview and waits for its first text, so the page
    /// has loaded.
    /// </summary>
    void Open(string title, string firstText)
    {
        LogIn();
        Phone.WaitFor(title);
        Phone.Tap(title);
        Phone.WaitFor(firstText);
    }

    /// <summary>
    /// Polls a server-side condition with the phone's wait, so saves sent in the background have
    /// time to land.
    /// </summary>
    void WaitForServer(Func<bool> condition) => Phone.WaitFor(_ => condition(), what: "the server");

    [Fact]
    public void Open_shows_the_part_tree_through_the_templates()
    {
        Open("Health questionnaire", "Before your donation");

        string screen = Phone.Screen;
        // Every template kind renders: entries with their placeholders, the computed field
        // disabled, date, time defaulting to midnight, switch off, and the static texts.
        foreach (string shown in new[] { "== < Questionnaire ==", "toolbar: [Save] [Clear] [Submit]", "Please answer the questions below.",
            "Fields marked with * are required.", "About you", "entry (kg): ", "Please enter your body weight.", "entry (e.g. 1.75): ",
            "entry (Computed from weight and height):  (disabled)", "date: ", "time: 00:00", "switch: off", "Results", "entry (name@example.com): " })
        {
            Assert.Contains(shown, screen);
        }
        // The medication group starts hidden, as its switch is off.
        Assert.DoesNotContain("About the medication", screen);
    }

    [Fact]
    public void Open_shows_unknown_parts_and_an_empty_questionnaire()
    {
        StartPhone().WaitFor("Log In");
        // The page is built and filled on the UI thread without loading from the server; the
        // result joins the text of every label in its content.
        string Shown(OpenQuestionnaireRes res) => Phone.Run(() =>
        {
            var page = new QuestionnairePage(1);
            QuestionnaireRuleTests.Fill((QuestionnairePageModel)page.BindingContext, res);
            return string.Join("|", page.MainContent.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text));
        });

        // A Category part renders the unknown-part text.
        Assert.Contains(Strings.QuestionnairePage_Questionnaire_UnknownPartText, Shown(new() { QuestionnaireParts = [new() { PartId = 1, Type = QuestionnairePartType.Category }] }));
        // An answer without parts renders exactly one label, the empty text.
        Assert.Equal(Strings.QuestionnairePage_Questionnaire_EmptyText, Shown(new()));
    }

    [Fact]
    public void Edits_rerun_the_rules_show_hide_compute_and_validate()
    {
        Open("Health questionnaire", "Before your donation");

        Phone.Type("Body weight (kg) *", "45");
        // Done ends the edit and runs the rules that read the weight.
        Phone.Done("Body weight (kg) *");
        Phone.WaitFor("Donors must weigh at least 50 kg.");
        Phone.Type("Body weight (kg) *", "70");
        Phone.Done("Body weight (kg) *");
        Phone.Type("Height (m)", "1.75");
        Phone.Done("Height (m)");
        // The computed value matches 70 / (1.75 × 1.75) = 22.857142857, and the weight message is
        // gone.
        string screen = Phone.WaitFor("entry (Computed from weight and height): 22.857142857");
        Assert.DoesNotContain("Donors must weigh", screen);

        Phone.Pick("Have you taken any medication in the last 7 days?", "on");
        screen = Phone.WaitFor("About the medication");
        Assert.Contains("Please name the medication.", screen);
        // With the switch on, the medication group and its name message appear; the
        // reason-description message waits for a reason.
        Assert.DoesNotContain("Please describe the reason", screen);
        Phone.Pick("Reason", "Other");
        Phone.Type("Name of the medication *", "Ibuprofen");
        Phone.Done("Name of the medication *");
        // Picking Other and naming the medication swaps the two messages.
        screen = Phone.WaitFor("Please describe the reason");
        Assert.DoesNotContain("Please name the medication.", screen);

        Phone.Pick("Have you taken any medication in the last 7 days?", "off");
        Phone.WaitFor(s => !s.Contains("About the medication"));
    }

    [Fact]
    public void Save_sends_the_values_as_they_are_and_reopening_shows_them()
    {
        Open("Health questionnaire", "Before your donation");
        Phone.Type("Body weight (kg) *", "45");
        Phone.Pick("Date of your last donation", "2026-10-01");
        Phone.Pick("Time of your last meal", "07:30");
        Phone.Pick("Have you taken any medication in the last 7 days?", "on");
        Phone.Type("Name of the medication *", "Ibuprofen");
        Phone.Pick("Reason", "Pain");

        Phone.Tap("Save");
        // Values typed without Done are still sent, as strings: the date as yyyy-MM-dd, the time
        // with seconds, the switch as True and the reason as its item id 2.
        WaitForServer(() => Server.SavedValue(Donor, 1, 6) == "45");
        Assert.Equal(("2026-10-01", "07:30:00", "True", "Ibuprofen", "2"), (Server.SavedValue(Donor, 1, 9), Server.SavedValue(Donor, 1, 10),
            Server.SavedValue(Donor, 1, 13), Server.SavedValue(Donor, 1, 16), Server.SavedValue(Donor, 1, 17)));
        // The weight of 45 is saved even though it is invalid, and the page then shows its
        // message.
        Assert.Contains("Donors must weigh at least 50 kg.", Phone.WaitFor("[Save] [Clear] [Submit]"));

        Phone.Back();
        Phone.Tap("Health questionnaire");
        // Reopening from the overview loads the saved values into the inputs.
        string screen = Phone.WaitFor("entry (kg): 45");
        foreach (string shown in new[] { "date: 2026-10-01", "time: 07:30", "switch: on", "entry (e.g. ibuprofen): Ibuprofen", "picker (Choose a reason): Pain" })
        {
            Assert.Contains(shown, screen);
        }
    }

    [Fact]
    public void Clear_asks_deletes_the_values_on_the_server_and_closes_the_page()
    {
        Open("How was your visit?", Rating);
        Phone.Type(Rating, "4");
        Phone.Tap("Save");
        WaitForServer(() => Server.SavedValue(Donor, 2, 202) == "4");
        Phone.WaitFor("[Save] [Clear] [Submit]");

        // Clear asks first, then removes the saved rating on the server and returns to the
        // overview.
        Phone.Tap("Clear");
        Phone.WaitFor(Strings.QuestionnairePage_ClearQuestionnaireQuestion);
        Phone.Answer("Yes");
        Phone.WaitFor("Home");
        Assert.Null(Server.SavedValue(Donor, 2, 202));

        Phone.Tap("How was your visit?");
        // Reopened, the rating is empty.
        Assert.DoesNotContain("entry (): 4", Phone.WaitFor(Rating));
    }

    [Fact]
    public void Submit_warns_about_invalid_values_and_sends_valid_ones_after_confirmation()
    {
        Open("How was your visit?", Rating);
        Phone.Type(Rating, "9");
        Phone.Done(Rating);
        Phone.Tap("Submit");
        // Submit with an invalid value is refused with a count of invalid fields and sends
        // nothing.
        Assert.Contains("Please correct the invalid fields (1)", Phone.WaitFor("alert: Take note"));
        Phone.Answer("OK");
        Assert.Null(Server.SavedValue(Donor, 2, 202));

        Phone.Type(Rating, "4");
        Phone.Done(Rating);
        Phone.Tap("Submit");
        Phone.WaitFor(Strings.QuestionnairePage_SubmitQuestionnaireQuestion);
        Phone.Answer("Yes");
        // After confirmation the page closes and the submitted questionnaire drops from the
        // overview list.
        Phone.WaitFor(s => s.Contains("Home") && s.Contains("Health questionnaire") && !s.Contains("How was your visit?"));
        Assert.Equal("4", Server.SavedValue(Donor, 2, 202));
    }

    /// <summary>
    /// The rating is typed while its entry has the focus, so its value is finished (ValueUpdated) only when the
    /// entry loses the focus: the test plays the platform, which takes the focus away when asked to.
    /// </summary>
    [Theory]
    [InlineData("Save", RatingInvalid)]
    [InlineData("Clear", RatingInvalid)]
    [InlineData("Submit", "Please correct the invalid fields")]
    public void Save_clear_and_submit_first_take_the_focus_off_the_edited_entry(string command, string shown)
    {
        Open("How was your visit?", Rating);
        Phone.Run(() =>
        {
            // On the UI thread the only entry on the page is found; its focus requests are
            // answered by setting IsFocused, as a platform would, and it starts focused.
            var page = ((NavigationPage)Application.Current.Windows[0].Page).CurrentPage;
            var entry = page.GetVisualTreeDescendants().OfType<Entry>().Single();
            entry.FocusChangeRequested += (_, e) => ((IView)entry).IsFocused = e.Focus;
            ((IView)entry).IsFocused = true;
        });
        Phone.Type(Rating, "9");
        // While focused, the typed 9 is not yet finished, so no message shows.
        Assert.DoesNotContain(RatingInvalid, Phone.Screen);

        Phone.Tap(command);
        // Each command first asks the entry to lose focus, which finishes the value and runs
        // validation before the command's own step.
        Phone.WaitFor(shown);
    }
}

/// <summary>
/// The rule evaluation of QuestionnairePageModel, fed hand-made server data as LoadData feeds it the server's
/// answer, and edited as the page's inputs edit a part (ValueObject, then ValueUpdated).
/// </summary>
public class QuestionnaireRuleTests
{
    // Read by the expressions: 1 Switch on, 2 DropDown item 2, 3 Integer 7, 4 Decimal 2.5, 5 Text, 6 Date, 7 Time,
    // 8 Integer empty, 9 Switch empty, 21 Integer 4 inside group 20. Targets: 30 Switch, 31 Integer, 32 Decimal, 33 Text.
    static List<QuestionnairePart> Parts() =>
    [
        Part(1, QuestionnairePartType.Switch, "True"), Part(2, QuestionnairePartType.DropDown, "2"),
        Part(3, QuestionnairePartType.Integer, "7"), Part(4, QuestionnairePartType.Decimal, "2.5"),
        Part(5, QuestionnairePartType.Text, "Hello"), Part(6, QuestionnairePartType.Date, "2020-01-31"),
        Part(7, QuestionnairePartType.Time, "07:30:00"), Part(8, QuestionnairePartType.Integer),
        Part(9, QuestionnairePartType.Switch), Part(20, QuestionnairePartType.Group),
        Part(21, QuestionnairePartType.Integer, "4", parent: 20), Part(30, QuestionnairePartType.Switch),
        Part(31, QuestionnairePartType.Integer), Part(32, QuestionnairePartType.Decimal), Part(33, QuestionnairePartType.Text),
    ];

    [Theory]
    // Unary scope.
    [InlineData("Not p9", null, true)]
    [InlineData("IsNullOrEmpty p8", null, true)]
    [InlineData("IsNullOrWhitespace String:_", null, true)]
    // Binary scope: every operand type, from parts and literals, Integer and Decimal mixed.
    [InlineData("And p1 Boolean:True", null, true)]
    [InlineData("Or p9 Boolean:False", null, false)]
    [InlineData("Equals p2 Integer:2", null, true)]
    [InlineData("GreaterThan p4 Integer:2", null, true)]
    [InlineData("LessThan p4 p3", null, true)]
    [InlineData("GreaterThanOrEquals p3 Decimal:7.0", null, true)]
    [InlineData("LessThanOrEquals p3 Integer:6", null, false)]
    [InlineData("LessThan p6 DateTime:2020-02-01", null, true)]
    [InlineData("GreaterThan p7 TimeSpan:07:00:00", null, true)]
    [InlineData("LongerThan p5 Integer:4", null, true)]
    [InlineData("ShorterThanOrEquals p5 Integer:4", null, false)]
    [InlineData("LengthEquals p5 Integer:5", null, true)]
    [InlineData("StartsWith p5 String:he", null, true)]
    [InlineData("EndsWith p5 String:LO", null, true)]
    [InlineData("Contains p5 String:ell", null, true)]
    [InlineData("MatchesRegularExpression p5 String:^H.*o$", null, true)]
    [InlineData("GreaterThan p21 Integer:3", null, true)]
    // A sub-expression as first, second or third operand; the ternary scope.
    [InlineData("And e2 Boolean:True", "Equals p3 Integer:7", true)]
    [InlineData("Or Boolean:False e2", "Equals p3 Integer:7", true)]
    [InlineData("IIf p9 Boolean:False e2", "Equals p3 Integer:7", true)]
    [InlineData("IIf p1 e2 Boolean:True", "Equals p3 Integer:8", false)]
    // A sub-expression whose result is not of its declared type fails the expression.
    [InlineData("Equals e2 Decimal:9.5", "Plus:Integer p3 p4", false)]
    public void Validate_flags_the_part_when_its_trigger_is_true(string trigger, string subTrigger, bool invalid)
    {
        // One Validate rule on part 30 fires on trigger expression 1, which reads the seeded parts
        // and literals.
        var model = Fill(new QuestionnairePageModel(1), new OpenQuestionnaireRes
        {
            QuestionnaireParts = Parts(),
            QuestionnaireRules = [new QuestionnaireRule { PartId = 30, ActionType = RuleActionType.Validate, TriggerExpressionId = 1, InvalidValueMessage = "Wrong" }],
            QuestionnaireRuleTriggerExpressions = Expressions<QuestionnaireRuleTriggerExpression>(trigger, subTrigger),
        });

        // An invalid part's message gets a bullet and a non-breaking space in front; a valid part
        // has none. For example, GreaterThan p4 Integer:2 compares 2.5 with 2 and flags the part,
        // while LessThanOrEquals p3 Integer:6 compares 7 with 6 and does not.
        Assert.Equal(invalid ? "•\u00A0Wrong" : null, Find(model, 30).InvalidValueMessage);
    }

    [Theory]
    [InlineData("Plus:Integer p3 p21", null, 31, "11")]
    [InlineData("Plus:Decimal p3 p4", null, 32, "9.5")]
    [InlineData("Minus:Integer p3 Integer:9", null, 31, "-2")]
    [InlineData("Multiply:Decimal p4 Integer:2", null, 32, "5.0")]
    [InlineData("Divide:Integer p3 Integer:2", null, 31, "3")]
    [InlineData("Divide:Integer p3 Integer:0", null, 31, null)]
    [InlineData("Modulo:Integer p3 Integer:4", null, 31, "3")]
    [InlineData("Concatenate:String p5 String:!", null, 33, "Hello!")]
    [InlineData("Replace:String p5 String:L String:1", null, 33, "He11o")]
    [InlineData("IIf:Integer p9 Integer:1 e2", "Multiply:Integer p3 p3", 31, "49")]
    [InlineData("Minus:Integer Integer:100 e2", "Multiply:Integer p3 Integer:2", 31, "86")]
    // A Decimal result does not fit an Integer part, which is cleared.
    [InlineData("Plus:Integer e2 Integer:1", "Plus:Integer p3 p4", 31, null)]
    public void Set_stores_the_calculated_value(string calculation, string subCalculation, long target, string value)
    {
        // The Default rule puts 5 in the target first, so a failing calculation is seen to clear
        // the part rather than leave 5 in it.
        var model = Fill(new QuestionnairePageModel(1), new OpenQuestionnaireRes
        {
            QuestionnaireParts = Parts(),
            QuestionnaireRules =
            [
                new QuestionnaireRule { PartId = target, ActionType = RuleActionType.Default, Value = "5" },
                new QuestionnaireRule { PartId = target, ActionType = RuleActionType.Set, CalculationExpressionId = 1 },
            ],
            QuestionnaireRuleCalculationExpressions = Expressions<QuestionnaireRuleCalculationExpression>(calculation, subCalculation),
        });

        // Worked rows: Divide:Integer of 7 by 2 gives 3; Minus:Integer of 100 and e2 (7 × 2 = 14)
        // gives 86; IIf reads the empty switch 9 as false and takes e2, 7 × 7 = 49; dividing by 0
        // gives null.
        Assert.Equal(value, Find(model, target).ValueNoNotification);
    }

    [Fact]
    public void Default_sets_title_placeholder_state_dictionary_and_fills_only_unanswered_parts()
    {
        // Part 4 already has an answer, 9, so its default 1 is skipped while its visibility and
        // placeholder still apply.
        var model = Fill(new QuestionnairePageModel(1), new OpenQuestionnaireRes
        {
            QuestionnaireParts = [Part(1, QuestionnairePartType.Switch), Part(2, QuestionnairePartType.Date), Part(3, QuestionnairePartType.Time),
                Part(4, QuestionnairePartType.Integer, "9"), Part(5, QuestionnairePartType.DropDown)],
            QuestionnaireRules =
            [
                new QuestionnaireRule { PartId = 1, ActionType = RuleActionType.Default, Value = "True", Title = "Smoker", IsEnabled = false },
                new QuestionnaireRule { PartId = 2, ActionType = RuleActionType.Default, Value = "2001-02-03" },
                new QuestionnaireRule { PartId = 3, ActionType = RuleActionType.Default, Value = "08:15:00" },
                new QuestionnaireRule { PartId = 4, ActionType = RuleActionType.Default, Value = "1", IsVisible = false, ValuePlaceholder = "Count" },
                new QuestionnaireRule { PartId = 5, ActionType = RuleActionType.Default, Value = "2", DictionaryId = 7 },
            ],
            QuestionnaireDictionaries = [new() { DictionaryId = 7, DictionaryItemId = 1, Value = "A" }, new() { DictionaryId = 7, DictionaryItemId = 2, Value = "B" }],
        });

        // The switch's default string True becomes a bool, and the rule's title and enabled state
        // replace the part's.
        Assert.Equal((true, "Smoker", false), ((bool)Find(model, 1).ValueObject, Find(model, 1).Title, Find(model, 1).IsEnabled));
        Assert.Equal(new DateTime(2001, 2, 3), Find(model, 2).ValueObject);
        Assert.Equal(new TimeSpan(8, 15, 0), Find(model, 3).ValueObject);
        Assert.Equal(("9", false, "Count"), (Find(model, 4).Value, Find(model, 4).IsVisible, Find(model, 4).Placeholder));
        // A drop-down value is the pair of item id and text from the rule's dictionary: item 2 of
        // dictionary 7 is B.
        Assert.Equal(new KeyValuePair<long, string>(2, "B"), Find(model, 5).ValueObject);
    }

    /// <summary>
    /// Switch 1 shows Integer 21 inside group 20 and swaps the drop-down's dictionary; Set keeps 22 = 21 * 2;
    /// Validate flags 21 above 10. Each edit re-runs the rules that read the edited part; a rule for a missing part is skipped.
    /// </summary>
    [Fact]
    public void Edits_rerun_style_set_and_validate_over_parts_inside_a_group()
    {
        var model = Fill(new QuestionnairePageModel(1), new OpenQuestionnaireRes
        {
            QuestionnaireParts = [Part(1, QuestionnairePartType.Switch), Part(20, QuestionnairePartType.Group),
                Part(21, QuestionnairePartType.Integer, parent: 20), Part(22, QuestionnairePartType.Integer, parent: 20), Part(23, QuestionnairePartType.DropDown, "2")],
            QuestionnaireRules =
            [
                new QuestionnaireRule { PartId = 21, ActionType = RuleActionType.Default, IsVisible = false },
                new QuestionnaireRule { PartId = 21, ActionType = RuleActionType.Style, TriggerExpressionId = 1, IsVisible = true, Title = "How many?" },
                new QuestionnaireRule { PartId = 21, ActionType = RuleActionType.Style, TriggerExpressionId = 2, IsVisible = false },
                new QuestionnaireRule { PartId = 22, ActionType = RuleActionType.Set, CalculationExpressionId = 1 },
                new QuestionnaireRule { PartId = 21, ActionType = RuleActionType.Validate, TriggerExpressionId = 3, InvalidValueMessage = "Too many" },
                new QuestionnaireRule { PartId = 23, ActionType = RuleActionType.Default, DictionaryId = 7 },
                new QuestionnaireRule { PartId = 23, ActionType = RuleActionType.Style, TriggerExpressionId = 1, DictionaryId = 8 },
                // A rule for a part that is not in the tree, read by the same trigger.
                new QuestionnaireRule { PartId = 99, ActionType = RuleActionType.Style, TriggerExpressionId = 1, IsVisible = true },
            ],
            QuestionnaireDictionaries = [new() { DictionaryId = 7, DictionaryItemId = 2, Value = "B" }, new() { DictionaryId = 8, DictionaryItemId = 3, Value = "C" }],
            QuestionnaireRuleTriggerExpressions = [.. Expressions<QuestionnaireRuleTriggerExpression>("Equals p1 Boolean:True", "Not p1"),
                Expression<QuestionnaireRuleTriggerExpression>(3, "GreaterThan p21 Integer:10")],
            QuestionnaireRuleCalculationExpressions = Expressions<QuestionnaireRuleCalculationExpression>("Multiply:Integer p21 Integer:2", null),
        });
        ClientPart count = Find(model, 21);
        // The Default rule hides the count until the switch is on.
        Assert.False(count.IsVisible);

        // Switch on: trigger 1 shows and retitles the count, while trigger 2 (Not p1) stays false.
        Edit(Find(model, 1), true);
        Assert.Equal((true, "How many?"), (count.IsVisible, count.Title));
        // The drop-down now uses dictionary 8, which has no item 2, so its value becomes null.
        Assert.Null(Find(model, 23).ValueObject);

        // 12 gives 12 × 2 = 24 and fails the above-10 check.
        Edit(count, "12");
        Assert.Equal((24L, "•\u00A0Too many"), (Find(model, 22).ValueObject, count.InvalidValueMessage));

        Edit(count, "3");
        // 3 gives 6 and clears the message.
        Assert.Equal((6L, true), (Find(model, 22).ValueObject, count.IsValueValid));

        Edit(Find(model, 1), false);
        // Switch off: Not p1 is true, so trigger 2 hides the count again.
        Assert.False(count.IsVisible);
    }

    static QuestionnairePart Part(long id, QuestionnairePartType type, string value = null, long? parent = null) =>
        new() { PartId = id, Type = type, Value = value, ParentPartId = parent };

    /// <summary>
    /// Ids are 1 and 2, so e2 in the first expression points at the second; a null second text
    /// gives just one expression.
    /// </summary>
    static List<T> Expressions<T>(string first, string second) where T : new() =>
        second == null ? [Expression<T>(1, first)] : [Expression<T>(1, first), Expression<T>(2, second)];

    /// <summary>
    /// "Operator[:ResultType] operand..." where an operand is pN (part N), eN (expression N) or Type:value (a literal,
    /// "_" for a blank). The result type is Boolean unless given.
    /// </summary>
    static T Expression<T>(long id, string text) where T : new()
    {
        var e = new T();
        // The expression id property and an eN operand are named after the kind, e.g.
        // TriggerExpressionId or CalculationExpressionId.
        string kind = typeof(T) == typeof(QuestionnaireRuleTriggerExpression) ? "Trigger" : "Calculation";
        // Words split on single spaces, so a literal cannot hold a space; operands fill First,
        // Second and Third in order, and a fourth would run past nth.
        string[] words = text.Split(' '), op = words[0].Split(':'), nth = ["First", "Second", "Third"];
        Set(e, kind + "ExpressionId", id);
        Set(e, "OperatorType", Enum.Parse<RuleOperatorType>(op[0]));
        // Plus:Integer gives operator Plus with result Integer; Equals alone gives a Boolean
        // result.
        Set(e, "ResultOperandType", op.Length > 1 ? Enum.Parse<RuleOperandType>(op[1]) : RuleOperandType.Boolean);
        for (int i = 1; i < words.Length; i++)
        {
            // Splitting at the first colon only keeps colons in values: TimeSpan:07:00:00 gives
            // type TimeSpan and value 07:00:00, and String:^H.*o$ keeps its pattern whole.
            string[] literal = words[i].Split(':', 2);
            if (literal.Length == 2)
            {
                Set(e, nth[i - 1] + "OperandType", (RuleOperandType?)Enum.Parse<RuleOperandType>(literal[0]));
                // An underscore literal is stored as one space, which IsNullOrWhitespace then
                // finds blank.
                Set(e, nth[i - 1] + "Value", literal[1] == "_" ? " " : literal[1]);
            }
            else
            {
                // A word without a colon is a reference: p3 sets FirstPartId to 3, and e2 sets
                // that operand's expression id to 2.
                Set(e, nth[i - 1] + (words[i][0] == 'p' ? "PartId" : kind + "ExpressionId"), (long?)long.Parse(words[i][1..]));
            }
        }
        return e;
    }

    /// <summary>
    /// Properties are found by name at run time; a misspelt name finds none, and the call on null
    /// throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

    /// <summary>Fills the model as LoadData does with the server's answer.</summary>
    internal static QuestionnairePageModel Fill(QuestionnairePageModel model, OpenQuestionnaireRes res)
    {
        // FillModel is private, so it is called through reflection with the response as its only
        // argument.
        typeof(QuestionnairePageModel).GetMethod("FillModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, [res]);
        return model;
    }

    static ClientPart Find(QuestionnairePageModel model, long id)
    {
        // Walks the part tree depth first from the top-level parts through each part's Children,
        // and returns null when no part has the id.
        var parts = new Stack<ClientPart>(model.QuestionnaireParts);
        while (parts.TryPop(out var p))
        {
            if (p.PartId == id) { return p; }
            foreach (var c in p.Children) { parts.Push(c); }
        }
        return null;
    }

    /// <summary>What an input does: writes ValueObject, then runs ValueUpdated when the edit is done.</summary>
    static void Edit(ClientPart part, object value)
    {
        // The value goes in first and ValueUpdated runs after it, so the rules see the new value.
        part.ValueObject = value;
        part.ValueUpdated.Execute(null);
    }
}
