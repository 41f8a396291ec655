/*
 * Drives a page that opens one questionnaire by id, shows its tree of parts, runs server-supplied
 * rules over those parts, and clears, saves or submits the answers through the API. LoadData
 * fetches the questionnaire, and FillModel builds the part tree from the flat server list, links
 * each rule to its part, dictionary and expression trees, then runs the Default, Style, Set and
 * Validate passes in that order. When a part's value changes, Style, Set and Validate run again,
 * but only for parts whose rule expressions refer to the changed part. Expressions are evaluated
 * recursively into long, decimal, string, bool, DateTime or TimeSpan values, and null stands for
 * any failure or mismatch. Setting BusyForegroundText or IsBusyBackground updates IsInteractive,
 * which is every command's can-execute check, so bound commands are disabled while a request or
 * load is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelroRio.Client.Helpers;
using MelroRio.Client.Models.Items;
using Microsoft.Maui.Controls;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;
using QuestionnaireDictionary = MelroRio.Client.Models.Items.QuestionnaireDictionary;
using QuestionnairePart = MelroRio.Client.Models.Items.QuestionnairePart;
using QuestionnaireRule = MelroRio.Client.Models.Items.QuestionnaireRule;
using QuestionnaireRuleCalculationExpression = MelroRio.Client.Models.Items.QuestionnaireRuleCalculationExpression;
using QuestionnaireRuleTriggerExpression = MelroRio.Client.Models.Items.QuestionnaireRuleTriggerExpression;

namespace MelroRio.Client.Models
{
    /// <summary>
    /// Bindable state for one questionnaire page: the root parts, the flat rule list, the busy
    /// flags and the three commands. It raises PropertyChanged for every property setter so the
    /// page's bindings follow changes.
    /// </summary>
    public class QuestionnairePageModel : INotifyPropertyChanged
    {
        #region Internal types

        /// <summary>
        /// How many operands an operator takes. The evaluators read operands in order and return as
        /// soon as they have as many as this scope needs.
        /// </summary>
        private enum RuleOperatorScope
        {
            Unary = 0,
            Binary = 1,
            Ternary = 2
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Stays at DateTime.MinValue until a clear, save or submit succeeds and the cache write
        /// returns a time.
        /// </summary>
        private DateTime _lastUpdate = DateTime.MinValue;
        private bool _isBusyBackground = false;
        /// <summary>
        /// A non-blank text shows the foreground busy overlay and makes IsInteractive false. Null
        /// or whitespace means not busy.
        /// </summary>
        private string _busyForegroundText = null;
        private Command _clearCommand = null;
        private Command _saveCommand = null;
        private Command _submitCommand = null;
        /// <summary>
        /// Holds only the root parts, those with no parent id. Nested parts hang from each part's
        /// Children, so every lookup here has to recurse.
        /// </summary>
        private readonly ObservableCollection<QuestionnairePart> _questionnaireParts = new ObservableCollection<QuestionnairePart>();
        /// <summary>
        /// Flat list of every rule, each already linked to its part and expressions. The apply
        /// passes filter it by action type and part id every time they run.
        /// </summary>
        private readonly ObservableCollection<QuestionnaireRule> _questionnaireRules = new ObservableCollection<QuestionnaireRule>();

        #endregion

        #region Public event handlers

        /// <summary>
        /// Raised first in each command, before any dialog or request, so the page can take focus
        /// away from the input being edited.
        /// </summary>
        public event EventHandler<EventArgs> UnfocusRequested;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected methods

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Time returned by the app cache after the last successful server write. The setter is
        /// private because only the commands update it.
        /// </summary>
        public DateTime LastUpdate
        {
            get => _lastUpdate;
            private set
            {
                _lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

        #region ◘ Properties related to the busy state display of the content page

        /// <summary>
        /// Besides its own notification, the setter notifies IsInteractive and asks each command to
        /// re-query CanExecute, because every command's can-execute check reads IsInteractive.
        /// </summary>
        public bool IsBusyBackground
        {
            get => _isBusyBackground;
            set
            {
                _isBusyBackground = value;
                OnPropertyChanged(nameof(IsBusyBackground));
                OnPropertyChanged(nameof(IsInteractive));
                ClearCommand?.ChangeCanExecute();
                SaveCommand?.ChangeCanExecute();
                SubmitCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Works like IsBusyBackground. Each command sets this to the default busy text when it
        /// starts and back to null when it ends, which disables all three commands in the meantime.
        /// </summary>
        public string BusyForegroundText
        {
            get => _busyForegroundText;
            set
            {
                _busyForegroundText = value;
                OnPropertyChanged(nameof(BusyForegroundText));
                OnPropertyChanged(nameof(IsInteractive));
                ClearCommand?.ChangeCanExecute();
                SaveCommand?.ChangeCanExecute();
                SubmitCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// True only when there is no background work and no foreground busy text. All three
        /// commands use it as their CanExecute predicate.
        /// </summary>
        public bool IsInteractive => !IsBusyBackground && string.IsNullOrWhiteSpace(BusyForegroundText);

        #endregion

        #region ◘ Command-related properties

        /// <summary>
        /// Unlike Save and Submit, the setter here is public, so a caller can replace the clear
        /// command. The setter notifies and re-queries CanExecute on the new instance.
        /// </summary>
        public Command ClearCommand
        {
            get => _clearCommand;
            set
            {
                _clearCommand = value;
                OnPropertyChanged(nameof(ClearCommand));
                ClearCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Set once in the constructor. ChangeCanExecute makes the bound control read IsInteractive
        /// straight away.
        /// </summary>
        public Command SaveCommand
        {
            get => _saveCommand;
            private set
            {
                _saveCommand = value;
                OnPropertyChanged(nameof(SaveCommand));
                SaveCommand?.ChangeCanExecute();
            }
        }

        public Command SubmitCommand
        {
            get => _submitCommand;
            private set
            {
                _submitCommand = value;
                OnPropertyChanged(nameof(SubmitCommand));
                SubmitCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region ◘ Questionnaire properties

        /// <summary>
        /// Exposed as the same instance for the object's whole life. FillModel empties and refills
        /// it in place, so bindings made earlier keep working.
        /// </summary>
        public ObservableCollection<QuestionnairePart> QuestionnaireParts => _questionnaireParts;
        public ObservableCollection<QuestionnaireRule> QuestionnaireRules => _questionnaireRules;
        /// <summary>
        /// Identifies the questionnaire in every request (open, clear, save, submit). It is fixed
        /// at construction.
        /// </summary>
        public long QuestionnaireId { get; private set; }

        #endregion

        #endregion

        #region Constructors, Destructors

        /// <summary>
        /// Only stores the id and builds the commands. No data is loaded until LoadData is called.
        /// </summary>
        public QuestionnairePageModel(long id)
        {
            QuestionnaireId = id;

            // Asks for confirmation, then sends a clear request. It retries while the user accepts
            // retry, and leaves the page on success.
            ClearCommand = new Command(async () =>
            {
                UnfocusRequested?.Invoke(this, new EventArgs());

                // DisplayAlert with two buttons returns true for the accept choice. Declining
                // skips the request, and BusyForegroundText is still reset at the end.
                if (await AppController.DisplayAlert(
                    Strings.Prompt_GerericTitle,
                    Strings.QuestionnairePage_ClearQuestionnaireQuestion,
                    Strings.Prompt_Yes,
                    Strings.Prompt_No))
                {
                    // Set only after the user confirms, so the confirmation dialog itself is shown
                    // while the page is still interactive.
                    BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;

                    // Each pass resets retry to false, so the loop repeats only when the error
                    // dialog explicitly sets it.
                    bool retry = false;
                    do
                    {
                        retry = false;

                        try
                        {
                            ClearQuestionnaireReq req = new ClearQuestionnaireReq() { QuestionnaireId = QuestionnaireId };
                            // The generic request fields are filled on each attempt, and each
                            // attempt creates a new API client with a 30 timeout.
                            ClearQuestionnaireRes res = await Utils.GetApiClient(timeout: 30).ClearQuestionnaireAsync(Utils.FillGenericRequestFields(req));

                            // The response is written to the app cache, and the time the cache
                            // returns becomes LastUpdate.
                            LastUpdate = AppController.AppCache.WriteCache(res);

                            // Runs only when the request succeeds. A failure goes to the catch
                            // block, so the page stays open.
                            await AppController.PopToRootAsync();
                        }
                        catch (Exception ex)
                        {
                            // A cancellation, such as a client timeout, is wrapped in a
                            // TimeoutException with a localized message so the user sees a timeout
                            // error. Other exceptions are shown as they are.
                            Exception displayEx = ex is OperationCanceledException ? new TimeoutException(Strings.Error_TimeoutOccurred, ex) : ex;

                            // Severity above Normal is treated as not recoverable. The user gets
                            // only OK and is logged off, with no retry offered.
                            if (Utils.GetErrorSeverity(displayEx) > Utils.ExceptionSeverity.Normal)
                            {
                                await AppController.DisplayAlert(
                                    Strings.Error_GenericTitle,
                                    Utils.GetErrorMessage(Strings.Error_Questionnaire_Clear_Failed, displayEx, Strings.LogOffNeeded),
                                    Strings.Error_OkButtonTitle);

                                await AppController.LogOff();
                            }
                            else if (await AppController.DisplayAlert(
                                Strings.Error_GenericTitle,
                                Utils.GetErrorMessage(Strings.Error_Questionnaire_Clear_Failed, displayEx, Strings.TryAgain),
                                Strings.Prompt_Yes,
                                Strings.Prompt_No))
                            {
                                // Offered only for Normal or lower severity. Answering No ends the
                                // loop with the page still open.
                                retry = true;
                            }
                        }
                    } while (retry);
                }

                // Reached on every path, including declined confirmation, success, give-up and
                // after log-off, so the busy overlay never stays up.
                BusyForegroundText = null;
            }, () => IsInteractive);

            // Saves the current answers without leaving the page. It runs without confirmation and
            // has the same retry and log-off handling as clear.
            SaveCommand = new Command(async () =>
            {
                UnfocusRequested?.Invoke(this, new EventArgs());
                // Set before the request is built, so the commands are already disabled while
                // ExtractQuestionnairePartsData walks the part tree.
                BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;

                bool retry = false;
                do
                {
                    retry = false;

                    try
                    {
                        // The payload holds only editable, visible parts, from the whole tree.
                        // Hidden and read-only values are never sent.
                        SaveQuestionnaireReq req = new SaveQuestionnaireReq() { QuestionnaireId = QuestionnaireId, QuestionnaireData = ExtractQuestionnairePartsData(QuestionnaireParts) };
                        SaveQuestionnaireRes res = await Utils.GetApiClient(timeout: 30).SaveQuestionnaireAsync(Utils.FillGenericRequestFields(req));

                        // The page stays open after a save. Only LastUpdate changes.
                        LastUpdate = AppController.AppCache.WriteCache(res);
                    }
                    catch (Exception ex)
                    {
                        // Same timeout mapping as in the clear command.
                        Exception displayEx = ex is OperationCanceledException ? new TimeoutException(Strings.Error_TimeoutOccurred, ex) : ex;

                        // Severity above Normal leads to an OK-only message and log-off, and no
                        // retry.
                        if (Utils.GetErrorSeverity(displayEx) > Utils.ExceptionSeverity.Normal)
                        {
                            await AppController.DisplayAlert(
                                Strings.Error_GenericTitle,
                                Utils.GetErrorMessage(Strings.Error_Questionnaire_Save_Failed, displayEx, Strings.LogOffNeeded),
                                Strings.Error_OkButtonTitle);

                            await AppController.LogOff();
                        }
                        else if (await AppController.DisplayAlert(
                            Strings.Error_GenericTitle,
                            Utils.GetErrorMessage(Strings.Error_Questionnaire_Save_Failed, displayEx, Strings.TryAgain),
                            Strings.Prompt_Yes,
                            Strings.Prompt_No))
                        {
                            retry = true;
                        }
                    }
                } while (retry);

                // Reset after success, give-up or log-off alike.
                BusyForegroundText = null;
            }, () => IsInteractive);

            // Validates first, then asks for confirmation, then submits with retry handling, and
            // leaves the page on success.
            SubmitCommand = new Command(async () =>
            {
                UnfocusRequested?.Invoke(this, new EventArgs());
                BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;

                // Counts the editable, visible parts that report an invalid value, anywhere in the
                // tree. Hidden or read-only invalid parts do not block submission.
                int invalidCount = ExtractInvalidQuestionnaireParts(QuestionnaireParts).Count;
                if (invalidCount > 0)
                {
                    await AppController.DisplayAlert(
                        Strings.Warning_GenericTitle,
                        string.Format(Strings.Error_Questionnaire_InvalidFields, invalidCount, Utils.GetErrorsSuffix(invalidCount)),
                        Strings.Error_OkButtonTitle);
                }

                // Short-circuit evaluation: when invalidCount is above zero, the confirmation
                // dialog is never shown and nothing is sent, so the user only sees the warning.
                if (invalidCount == 0 && await AppController.DisplayAlert(
                    Strings.Prompt_GerericTitle,
                    Strings.QuestionnairePage_SubmitQuestionnaireQuestion,
                    Strings.Prompt_Yes,
                    Strings.Prompt_No))
                {
                    bool retry = false;
                    do
                    {
                        retry = false;

                        try
                        {
                            SubmitQuestionnaireReq req = new SubmitQuestionnaireReq()
                            {
                                QuestionnaireId = QuestionnaireId,
                                QuestionnaireData = ExtractQuestionnairePartsData(QuestionnaireParts)
                            };

                            // Sends the same payload shape as save, built again from the current
                            // values on every retry.
                            SubmitQuestionnaireRes res = await Utils.GetApiClient(timeout: 30).SubmitQuestionnaireAsync(Utils.FillGenericRequestFields(req));

                            LastUpdate = AppController.AppCache.WriteCache(res);

                            // After a successful submit the page is left, just as after a clear.
                            await AppController.PopToRootAsync();
                        }
                        catch (Exception ex)
                        {
                            Exception displayEx = ex is OperationCanceledException ? new TimeoutException(Strings.Error_TimeoutOccurred, ex) : ex;

                            if (Utils.GetErrorSeverity(displayEx) > Utils.ExceptionSeverity.Normal)
                            {
                                await AppController.DisplayAlert(
                                    Strings.Error_GenericTitle,
                                    Utils.GetErrorMessage(Strings.Error_Questionnaire_Submit_Failed, displayEx, Strings.LogOffNeeded),
                                    Strings.Error_OkButtonTitle);

                                await AppController.LogOff();
                            }
                            else if (await AppController.DisplayAlert(
                                Strings.Error_GenericTitle,
                                Utils.GetErrorMessage(Strings.Error_Questionnaire_Submit_Failed, displayEx, Strings.TryAgain),
                                Strings.Prompt_Yes,
                                Strings.Prompt_No))
                            {
                                retry = true;
                            }
                        }
                    } while (retry);
                }

                // Reached after the warning, a declined confirmation, success or failure, so the
                // overlay is always removed.
                BusyForegroundText = null;
            }, () => IsInteractive);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Fetches the questionnaire and fills the model, retrying while the user asks to.
        /// Declining the retry leaves the page, because there is nothing to show.
        /// </summary>
        public async Task LoadData()
        {
            // Setting this disables the commands while loading, which keeps them from running
            // against a half-built model.
            BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;

            bool retry = false;
            do
            {
                retry = false;

                try
                {
                    OpenQuestionnaireReq req = new OpenQuestionnaireReq() { QuestionnaireId = QuestionnaireId };
                    // A new client with a 30 timeout is created on each attempt.
                    OpenQuestionnaireRes res = await Utils.GetApiClient(timeout: 30).OpenQuestionnaireAsync(Utils.FillGenericRequestFields(req));

                    // Rebuilds all parts and rules from the response. An exception thrown inside
                    // FillModel is handled by the same error dialogs as a network error.
                    FillModel(res);
                }
                catch (Exception ex)
                {
                    Exception displayEx = ex is OperationCanceledException ? new TimeoutException(Strings.Error_TimeoutOccurred, ex) : ex;

                    // Severity above Normal means an OK-only message and then log-off, with no
                    // retry and no page pop.
                    if (Utils.GetErrorSeverity(displayEx) > Utils.ExceptionSeverity.Normal)
                    {
                        await AppController.DisplayAlert(
                            Strings.Error_GenericTitle,
                            Utils.GetErrorMessage(Strings.Error_Questionnaire_Open_Failed, displayEx, Strings.LogOffNeeded),
                            Strings.Error_OkButtonTitle);

                        await AppController.LogOff();
                    }
                    else if (await AppController.DisplayAlert(
                        Strings.Error_GenericTitle,
                        Utils.GetErrorMessage(Strings.Error_Questionnaire_Open_Failed, displayEx, Strings.TryAgain),
                        Strings.Prompt_Yes,
                        Strings.Prompt_No))
                    {
                        retry = true;
                    }
                    else
                    {
                        // The load path differs from the commands here: a declined retry leaves
                        // the page instead of staying on an empty form.
                        await AppController.PopToRootAsync();
                    }
                }
            } while (retry);

            // Cleared on every exit path of the retry loop.
            BusyForegroundText = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Replaces the model with the server data. Parts must be built before rules, because rules
        /// and their expressions find their parts by searching the finished QuestionnaireParts
        /// tree.
        /// </summary>
        private void FillModel(OpenQuestionnaireRes data)
        {
            // Both collections are cleared before rebuilding, so calling this again does not leave
            // items from an earlier load.
            QuestionnaireRules.Clear();
            QuestionnaireParts.Clear();

            // A response with no parts leaves the tree empty. Rules can still load, but their part
            // references then stay null.
            if (data.QuestionnaireParts != null)
            {
                // Only root parts (no parent id) are added at the top. ExtractQuestionnaireParts
                // attaches their descendants recursively from the same flat list.
                foreach (MelroRio.Server.QuestionnairePart p in data.QuestionnaireParts.Where(p => !p.ParentPartId.HasValue))
                {
                    QuestionnaireParts.Add(ExtractQuestionnaireParts(p, data.QuestionnaireParts));
                }
            }

            if (data.QuestionnaireRules != null)
            {
                foreach (MelroRio.Server.QuestionnaireRule rule in data.QuestionnaireRules)
                {
                    QuestionnaireRule ruleItem = new QuestionnaireRule(rule);
                    // Depth-first search of the tree. A rule whose part id matches no part gets a
                    // null Part.
                    ruleItem.Part = GetQuestionnairePart(ruleItem.PartId, QuestionnaireParts);

                    if (rule.DictionaryId.HasValue)
                    {
                        // A rule with a dictionary id always gets a dictionary object, even when
                        // no entries match, so a missing dictionary list gives an empty dictionary
                        // instead of null.
                        ruleItem.Dictionary = new QuestionnaireDictionary();
                        if (data.QuestionnaireDictionaries != null)
                        {
                            // Every entry that shares the rule's dictionary id is added in server
                            // order. DictionaryId is assigned each time, always with the same
                            // value.
                            foreach (MelroRio.Server.QuestionnaireDictionary d in data.QuestionnaireDictionaries.Where(d => d.DictionaryId == rule.DictionaryId))
                            {
                                ruleItem.Dictionary.DictionaryId = d.DictionaryId;
                                ruleItem.Dictionary.Add(new KeyValuePair<long, string>(d.DictionaryItemId, d.Value));
                            }
                        }
                    }

                    if (rule.TriggerExpressionId.HasValue)
                    {
                        // The rule names only the root of its trigger tree. It is found in the
                        // flat list, and the whole tree is then built from it.
                        MelroRio.Server.QuestionnaireRuleTriggerExpression triggerExpression = data.QuestionnaireRuleTriggerExpressions?.FirstOrDefault(t => t.TriggerExpressionId == rule.TriggerExpressionId.Value);
                        if (triggerExpression != null)
                        {
                            // Builds the nested expression objects and links each part operand to
                            // the matching part in the tree.
                            ruleItem.TriggerExpression = ExtractQuestionnaireRuleTrigger(triggerExpression, data.QuestionnaireRuleTriggerExpressions);
                        }
                    }

                    if (rule.CalculationExpressionId.HasValue)
                    {
                        MelroRio.Server.QuestionnaireRuleCalculationExpression calculationExpression = data.QuestionnaireRuleCalculationExpressions?.FirstOrDefault(c => c.CalculationExpressionId == rule.CalculationExpressionId.Value);
                        if (calculationExpression != null)
                        {
                            ruleItem.CalculationExpression = ExtractQuestionnaireRuleCalculation(calculationExpression, data.QuestionnaireRuleCalculationExpressions);
                        }
                    }

                    QuestionnaireRules.Add(ruleItem);
                }
            }

            // Order matters: defaults set the base state, Style may change visibility or
            // dictionaries from triggers that read those values, Set computes values, and Validate
            // runs last so it checks the computed values.
            ApplyQuestionnaireRules(RuleActionType.Default, QuestionnaireParts);
            ApplyQuestionnaireRules(RuleActionType.Style, QuestionnaireParts);
            ApplyQuestionnaireRules(RuleActionType.Set, QuestionnaireParts);
            ApplyQuestionnaireRules(RuleActionType.Validate, QuestionnaireParts);
        }

        #region ◘ Methods related to applying the rules

        /// <summary>
        /// Runs every rule of one action type for each part in the collection. By default it
        /// handles children before the part's own rules, so parent rules see values already set by
        /// child rules.
        /// </summary>
        private void ApplyQuestionnaireRules(RuleActionType actionType, ICollection<QuestionnairePart> parts, bool includeChildren = true)
        {
            foreach (QuestionnairePart p in parts)
            {
                // Errors are cleared before the child pass, so every validation run rebuilds a
                // part's errors instead of adding to old ones.
                if (actionType == RuleActionType.Validate)
                {
                    p.ClearValidation();
                }

                // The value-change handler passes false, because its list already names exactly
                // the parts to re-run and their children are not affected.
                if (includeChildren)
                {
                    ApplyQuestionnaireRules(actionType, p.Children);
                }

                // Rules run in the order they sit in the flat list. When several match, a later
                // rule overrides an earlier one for the same attribute.
                foreach (QuestionnaireRule r in QuestionnaireRules.Where(r => r.ActionType == actionType && r.PartId == p.PartId))
                {
                    if (r.ActionType == RuleActionType.Default)
                    {
                        // Blank strings and null flags or dictionaries in a rule mean "keep what
                        // the part has", so a rule changes only the attributes it sets.
                        p.Title = !string.IsNullOrWhiteSpace(r.Title) ? r.Title : p.Title;
                        p.Placeholder = !string.IsNullOrWhiteSpace(r.ValuePlaceholder) ? r.ValuePlaceholder : p.Placeholder;
                        p.IsVisible = r.IsVisible ?? p.IsVisible;
                        p.IsEnabled = r.IsEnabled ?? p.IsEnabled;
                        p.Dictionary = r.Dictionary != null ? r.Dictionary : p.Dictionary;

                        // The default value goes in only when the part holds no value yet.
                        // ValueNoNotification is used for the check, so a value the part already
                        // has is kept.
                        p.Value = string.IsNullOrWhiteSpace(p.ValueNoNotification) ? r.Value : p.Value;
                    }
                    else if (r.ActionType == RuleActionType.Style)
                    {
                        // A style rule with no trigger always applies. With a trigger, it applies
                        // only when the trigger evaluates to true; null or any non-bool result
                        // counts as not applying.
                        bool apply = true;
                        if (r.TriggerExpression != null)
                        {
                            object o = EvaluateTriggerExpression(r.TriggerExpression);
                            if (o == null)
                            {
                                apply = false;
                            }
                            else if (o is bool)
                            {
                                apply = (bool)o;
                            }
                            else
                            {
                                apply = false; // Error...
                            }
                        }

                        if (apply)
                        {
                            p.Title = !string.IsNullOrWhiteSpace(r.Title) ? r.Title : p.Title;
                            p.Placeholder = !string.IsNullOrWhiteSpace(r.ValuePlaceholder) ? r.ValuePlaceholder : p.Placeholder;
                            p.IsVisible = r.IsVisible ?? p.IsVisible;
                            p.IsEnabled = r.IsEnabled ?? p.IsEnabled;
                            p.Dictionary = r.Dictionary != null ? r.Dictionary : p.Dictionary;

                            // A style change may have swapped the dictionary. When this rule
                            // brings a dictionary and the rule's part has no ValueObject, that
                            // part's value is set to null; otherwise the part is asked to refresh
                            // its value.
                            if (r.Dictionary != null && r.Part.ValueObject == null)
                            {
                                r.Part.Value = null;
                            }
                            else
                            {
                                r.Part.RefreshValue();
                            }
                        }
                    }
                    else if (r.ActionType == RuleActionType.Set)
                    {
                        // Same trigger rule as for Style: no trigger means apply, and a null or
                        // non-bool result means skip.
                        bool apply = true;
                        if (r.TriggerExpression != null)
                        {
                            object o = EvaluateTriggerExpression(r.TriggerExpression);
                            if (o == null)
                            {
                                apply = false;
                            }
                            else if (o is bool)
                            {
                                apply = (bool)o;
                            }
                            else
                            {
                                apply = false; // Error...
                            }
                        }

                        if (apply)
                        {
                            if (r.CalculationExpression != null)
                            {
                                // The calculation result goes into ValueObject as its typed value.
                                // A failed calculation gives null, which becomes the part's value.
                                p.ValueObject = EvaluateCalculationExpression(r.CalculationExpression);
                            }
                            else
                            {
                                // Without a calculation the rule's literal value is copied as it
                                // is.
                                p.Value = r.Value;
                            }
                        }
                    }
                    else if (r.ActionType == RuleActionType.Validate)
                    {
                        // Unlike Style and Set, a validation rule without a trigger never fires,
                        // because trigger starts false. Only a true result adds an error.
                        bool trigger = false;
                        if (r.TriggerExpression != null)
                        {
                            object o = EvaluateTriggerExpression(r.TriggerExpression);
                            if (o == null)
                            {
                                trigger = false;
                            }
                            else if (o is bool)
                            {
                                trigger = (bool)o;
                            }
                            else
                            {
                                trigger = false; // Error...
                            }
                        }

                        if (trigger)
                        {
                            // A missing message falls back to the generic invalid-value text, so
                            // an error is always recorded with some text.
                            p.AddValidationError(r.InvalidValueMessage ?? Strings.Error_InvalidValueUnspecified);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates one node of a trigger tree. Each operand is taken from a nested expression, or
        /// failing that from a part's current value, or failing that from the node's literal value
        /// and declared type. Any type mismatch or missing operand returns null.
        /// </summary>
        private object EvaluateTriggerExpression(QuestionnaireRuleTriggerExpression e)
        {
            if (e == null) return null;
                
            // Decides how many operands are read before the operator runs. An operator with no
            // known scope still resolves all three operands and then returns null at the end.
            RuleOperatorScope? scope = GetRuleOperatorScope(e.OperatorType);
            object first = null;
            bool first_done = false;

            // A nested result must have the type its own node declares. A null result is allowed
            // through, so null propagates to the operator, which decides how to treat it.
            if (e.FirstTriggerExpression != null)
            {
                first = EvaluateTriggerExpression(e.FirstTriggerExpression);
                if (first != null && e.FirstTriggerExpression.ResultOperandType != GetOperandType(first))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                first_done = true;
            }

            // The part's string value is converted with the operand type given by its part type.
            // For example, an Integer part holding "42" gives 42L, while "4.2" gives null and
            // passes on as null.
            if (!first_done && e.FirstPart != null)
            {
                first = ConvertValueByOperandType(GetOperandType(e.FirstPart.Type).Value, e.FirstPart.Value);
                if (first != null && GetOperandType(e.FirstPart.Type) != GetOperandType(first))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                first_done = true;
            }

            // The literal slot is used only when neither a sub-expression nor a part filled the
            // operand. The literal then needs a declared type, or the whole node is null.
            if (!first_done)
            {
                if (!e.FirstOperandType.HasValue)
                {
                    return null; // Inconsistent expression (first operand nor known)
                }
                first = ConvertValueByOperandType(e.FirstOperandType.Value, e.FirstValue);
            }

            // Unary operators stop here, so a missing second operand does not make a unary node
            // fail.
            if (scope == RuleOperatorScope.Unary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first);
            }

            // The second and third operands are resolved the same way as the first, each with its
            // own sub-expression, part and literal slots.
            object second = null;
            bool second_done = false;

            if (e.SecondTriggerExpression != null)
            {
                second = EvaluateTriggerExpression(e.SecondTriggerExpression);
                if (second != null && e.SecondTriggerExpression.ResultOperandType != GetOperandType(second))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                second_done = true;
            }

            if (!second_done && e.SecondPart != null)
            {
                second = ConvertValueByOperandType(GetOperandType(e.SecondPart.Type).Value, e.SecondPart.Value);
                if (second != null && GetOperandType(e.SecondPart.Type) != GetOperandType(second))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                second_done = true;
            }

            if (!second_done)
            {
                if (!e.SecondOperandType.HasValue)
                {
                    return null; // Inconsistent expression (second operand nor known)
                }
                second = ConvertValueByOperandType(e.SecondOperandType.Value, e.SecondValue);
            }

            // Example: GreaterThan with the first operand from an Integer part holding "5" and a
            // literal Integer "3" gives first = 5L and second = 3L, and the result is true.
            if (scope == RuleOperatorScope.Binary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first, second);
            }

            object third = null;
            bool third_done = false;

            if (e.ThirdTriggerExpression != null)
            {
                third = EvaluateTriggerExpression(e.ThirdTriggerExpression);
                if (third != null && e.ThirdTriggerExpression.ResultOperandType != GetOperandType(third))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                third_done = true;
            }

            if (!third_done && e.ThirdPart != null)
            {
                third = ConvertValueByOperandType(GetOperandType(e.ThirdPart.Type).Value, e.ThirdPart.Value);
                if (third != null && GetOperandType(e.ThirdPart.Type) != GetOperandType(third))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                third_done = true;
            }

            if (!third_done)
            {
                if (!e.ThirdOperandType.HasValue)
                {
                    return null; // Inconsistent expression (third operand nor known)
                }
                third = ConvertValueByOperandType(e.ThirdOperandType.Value, e.ThirdValue);
            }

            // Only IIf and Replace reach this point.
            if (scope == RuleOperatorScope.Ternary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first, second, third);
            }

            // Reached only when the operator has no known scope.
            return null;
        }

        /// <summary>
        /// Calculation counterpart of EvaluateTriggerExpression, with the same operand order, type
        /// checks and null results. It follows calculation sub-expressions and its result is
        /// written to a part's ValueObject by Set rules.
        /// </summary>
        private object EvaluateCalculationExpression(QuestionnaireRuleCalculationExpression e)
        {
            if (e == null) return null;

            // Scope is looked up from the same operator table as for triggers, so any operator,
            // comparisons included, can be used in a calculation.
            RuleOperatorScope? scope = GetRuleOperatorScope(e.OperatorType);
            object first = null;
            bool first_done = false;

            if (e.FirstCalculationExpression != null)
            {
                first = EvaluateCalculationExpression(e.FirstCalculationExpression);
                if (first != null && e.FirstCalculationExpression.ResultOperandType != GetOperandType(first))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                first_done = true;
            }

            if (!first_done && e.FirstPart != null)
            {
                first = ConvertValueByOperandType(GetOperandType(e.FirstPart.Type).Value, e.FirstPart.Value);
                if (first != null && GetOperandType(e.FirstPart.Type) != GetOperandType(first))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                first_done = true;
            }

            if (!first_done)
            {
                if (!e.FirstOperandType.HasValue)
                {
                    return null; // Inconsistent expression (first operand nor known)
                }
                first = ConvertValueByOperandType(e.FirstOperandType.Value, e.FirstValue);
            }

            if (scope == RuleOperatorScope.Unary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first);
            }

            object second = null;
            bool second_done = false;

            if (e.SecondCalculationExpression != null)
            {
                second = EvaluateCalculationExpression(e.SecondCalculationExpression);
                if (second != null && e.SecondCalculationExpression.ResultOperandType != GetOperandType(second))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                second_done = true;
            }

            if (!second_done && e.SecondPart != null)
            {
                second = ConvertValueByOperandType(GetOperandType(e.SecondPart.Type).Value, e.SecondPart.Value);
                if (second != null && GetOperandType(e.SecondPart.Type) != GetOperandType(second))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                second_done = true;
            }

            if (!second_done)
            {
                if (!e.SecondOperandType.HasValue)
                {
                    return null; // Inconsistent expression (second operand nor known)
                }
                second = ConvertValueByOperandType(e.SecondOperandType.Value, e.SecondValue);
            }

            if (scope == RuleOperatorScope.Binary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first, second);
            }

            object third = null;
            bool third_done = false;

            if (e.ThirdCalculationExpression != null)
            {
                third = EvaluateCalculationExpression(e.ThirdCalculationExpression);
                if (third != null && e.ThirdCalculationExpression.ResultOperandType != GetOperandType(third))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                third_done = true;
            }

            if (!third_done && e.ThirdPart != null)
            {
                third = ConvertValueByOperandType(GetOperandType(e.ThirdPart.Type).Value, e.ThirdPart.Value);
                if (third != null && GetOperandType(e.ThirdPart.Type) != GetOperandType(third))
                {
                    return null; // Actual operand type does not match declared operand type
                }
                third_done = true;
            }

            if (!third_done)
            {
                if (!e.ThirdOperandType.HasValue)
                {
                    return null; // Inconsistent expression (third operand nor known)
                }
                third = ConvertValueByOperandType(e.ThirdOperandType.Value, e.ThirdValue);
            }

            if (scope == RuleOperatorScope.Ternary)
            {
                return GetOperationResult(e.OperatorType, e.ResultOperandType, first, second, third);
            }

            return null;
        }

        /// <summary>
        /// Applies one operator to already converted operands. It returns a boxed long, decimal,
        /// bool, string or operand, or null when the declared result type does not suit the
        /// operator, the operand types do not fit, or the operation throws.
        /// </summary>
        private object GetOperationResult(RuleOperatorType operatorType, RuleOperandType resultType, params object[] values)
        {
            RuleOperatorScope? scope = GetRuleOperatorScope(operatorType);

            // A too-short array gives null here before any index is read. Ternary operators are
            // not length-checked at this point.
            if (scope == RuleOperatorScope.Unary && (values != null && values.Length < 1)) return null;
            if (scope == RuleOperatorScope.Binary && (values != null && values.Length < 2)) return null;

            switch (operatorType)
            {
                case RuleOperatorType.Not:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null) return null;
                    if (values[0] is bool) return !(bool)values[0];
                    return null;
                case RuleOperatorType.IsNullOrEmpty:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    // A string operand is tested with string.IsNullOrEmpty. Any other operand
                    // counts as empty only when it is null, so 0L or false is not empty.
                    return values != null && values[0] is string ? string.IsNullOrEmpty((string)values[0]) : values == null || values[0] == null;
                case RuleOperatorType.IsNullOrWhitespace:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    return values != null && values[0] is string ? string.IsNullOrWhiteSpace((string)values[0]) : values == null || values[0] == null;

                case RuleOperatorType.And:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    // And and Or need two non-null bools. A null on either side gives null, not
                    // false, which callers treat as not triggered.
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is bool && values[1] is bool) return (bool)values[0] && (bool)values[1];
                    return null;
                case RuleOperatorType.Or:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is bool && values[1] is bool) return (bool)values[0] || (bool)values[1];
                    return null;
                case RuleOperatorType.Equals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    // Two nulls are equal (true). Exactly one null gives false, not null, so a
                    // comparison with a blank part is an ordinary false.
                    if (values == null || values[0] == null)
                    {
                        if (values == null || values[1] == null) return true;
                    }
                    if (values == null || values[0] == null || values == null || values[1] == null) return false;
                    // Strings are compared ordinally and ignoring case, so "abc" equals "ABC".
                    if (values[0] is string && values[1] is string) return ((string)values[0]).Equals((string)values[1], StringComparison.OrdinalIgnoreCase);
                    if (values[0] is bool && values[1] is bool) return (bool)values[0] == (bool)values[1];
                    // A long and a decimal are compared as decimal, so 2L equals 2.0m. Pairs of
                    // different kinds, such as string and long, give null.
                    if (values[0] is long && values[1] is long) return (long)values[0] == (long)values[1];
                    if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] == (decimal)values[1];
                    if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] == (decimal)values[1];
                    if (values[0] is decimal && values[1] is long) return (decimal)values[0] == (decimal)(long)values[1];
                    if (values[0] is DateTime && values[1] is DateTime) return DateTime.Compare((DateTime)values[0], (DateTime)values[1]) == 0;
                    if (values[0] is TimeSpan && values[1] is TimeSpan) return TimeSpan.Compare((TimeSpan)values[0], (TimeSpan)values[1]) == 0;
                    return null;

                // The declared result type only has to be Integer or Decimal. Two longs give a
                // long and any mix with a decimal gives a decimal; the evaluators check the actual
                // result against the declared type.
                case RuleOperatorType.Plus:
                    if (resultType != RuleOperandType.Integer && resultType != RuleOperandType.Decimal) return null; // Not compatible
                    try
                    {
                        if (values == null || values[0] == null || values == null || values[1] == null) return null;
                        // Example: 7L + 3L boxes 10L, while 7L + 0.5m goes through decimal and
                        // boxes 7.5m.
                        if (values[0] is long && values[1] is long) return (long)values[0] + (long)values[1];
                        // The long operand is widened to decimal, which holds every long value
                        // exactly.
                        if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] + (decimal)values[1];
                        if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] + (decimal)values[1];
                        if (values[0] is decimal && values[1] is long) return (decimal)values[0] + (decimal)(long)values[1];
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                case RuleOperatorType.Minus:
                    if (resultType != RuleOperandType.Integer && resultType != RuleOperandType.Decimal) return null; // Not compatible
                    try
                    {
                        if (values == null || values[0] == null || values == null || values[1] == null) return null;
                        if (values[0] is long && values[1] is long) return (long)values[0] - (long)values[1];
                        if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] - (decimal)values[1];
                        if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] - (decimal)values[1];
                        if (values[0] is decimal && values[1] is long) return (decimal)values[0] - (decimal)(long)values[1];
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                case RuleOperatorType.Multiply:
                    if (resultType != RuleOperandType.Integer && resultType != RuleOperandType.Decimal) return null; // Not compatible
                    try
                    {
                        if (values == null || values[0] == null || values == null || values[1] == null) return null;
                        if (values[0] is long && values[1] is long) return (long)values[0] * (long)values[1];
                        if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] * (decimal)values[1];
                        if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] * (decimal)values[1];
                        if (values[0] is decimal && values[1] is long) return (decimal)values[0] * (decimal)(long)values[1];
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                case RuleOperatorType.Divide:
                    if (resultType != RuleOperandType.Integer && resultType != RuleOperandType.Decimal) return null; // Not compatible
                    try
                    {
                        if (values == null || values[0] == null || values == null || values[1] == null) return null;
                        // Long division truncates, so 7L / 2L gives 3L. Dividing by zero throws,
                        // and the catch returns null.
                        if (values[0] is long && values[1] is long) return (long)values[0] / (long)values[1];
                        if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] / (decimal)values[1];
                        if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] / (decimal)values[1];
                        if (values[0] is decimal && values[1] is long) return (decimal)values[0] / (decimal)(long)values[1];
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                // 7L % 3L gives 1L. A zero divisor throws and gives null through the catch.
                case RuleOperatorType.Modulo:
                    if (resultType != RuleOperandType.Integer && resultType != RuleOperandType.Decimal) return null; // Not compatible
                    try
                    {
                        if (values == null || values[0] == null || values == null || values[1] == null) return null;
                        if (values[0] is long && values[1] is long) return (long)values[0] % (long)values[1];
                        if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] % (decimal)values[1];
                        if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] % (decimal)values[1];
                        if (values[0] is decimal && values[1] is long) return (decimal)values[0] % (decimal)(long)values[1];
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }

                // Ordering works for numbers (with long and decimal mixed as decimal), DateTime
                // and TimeSpan. Strings and bools cannot be ordered and give null.
                case RuleOperatorType.GreaterThan:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is long && values[1] is long) return (long)values[0] > (long)values[1];
                    if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] > (decimal)values[1];
                    if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] > (decimal)values[1];
                    if (values[0] is decimal && values[1] is long) return (decimal)values[0] > (decimal)(long)values[1];
                    if (values[0] is DateTime && values[1] is DateTime) return DateTime.Compare((DateTime)values[0], (DateTime)values[1]) > 0;
                    if (values[0] is TimeSpan && values[1] is TimeSpan) return TimeSpan.Compare((TimeSpan)values[0], (TimeSpan)values[1]) > 0;
                    return null;
                case RuleOperatorType.GreaterThanOrEquals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is long && values[1] is long) return (long)values[0] >= (long)values[1];
                    if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] >= (decimal)values[1];
                    if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] >= (decimal)values[1];
                    if (values[0] is decimal && values[1] is long) return (decimal)values[0] >= (decimal)(long)values[1];
                    if (values[0] is DateTime && values[1] is DateTime) return DateTime.Compare((DateTime)values[0], (DateTime)values[1]) >= 0;
                    if (values[0] is TimeSpan && values[1] is TimeSpan) return TimeSpan.Compare((TimeSpan)values[0], (TimeSpan)values[1]) >= 0;
                    return null;
                case RuleOperatorType.LessThan:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is long && values[1] is long) return (long)values[0] < (long)values[1];
                    if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] < (decimal)values[1];
                    if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] < (decimal)values[1];
                    if (values[0] is decimal && values[1] is long) return (decimal)values[0] < (decimal)(long)values[1];
                    if (values[0] is DateTime && values[1] is DateTime) return DateTime.Compare((DateTime)values[0], (DateTime)values[1]) < 0;
                    if (values[0] is TimeSpan && values[1] is TimeSpan) return TimeSpan.Compare((TimeSpan)values[0], (TimeSpan)values[1]) < 0;
                    return null;
                case RuleOperatorType.LessThanOrEquals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[0] == null || values == null || values[1] == null) return null;
                    if (values[0] is long && values[1] is long) return (long)values[0] <= (long)values[1];
                    if (values[0] is long && values[1] is decimal) return (decimal)(long)values[0] <= (decimal)values[1];
                    if (values[0] is decimal && values[1] is decimal) return (decimal)values[0] <= (decimal)values[1];
                    if (values[0] is decimal && values[1] is long) return (decimal)values[0] <= (decimal)(long)values[1];
                    if (values[0] is DateTime && values[1] is DateTime) return DateTime.Compare((DateTime)values[0], (DateTime)values[1]) <= 0;
                    if (values[0] is TimeSpan && values[1] is TimeSpan) return TimeSpan.Compare((TimeSpan)values[0], (TimeSpan)values[1]) <= 0;
                    return null;

                // The first operand must be a string and the second a long count. Length is
                // counted in UTF-16 chars with LongCount, so "abcd" LongerThan 3L is true.
                case RuleOperatorType.LongerThan:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[1] == null) return null; // Error
                    // Because "is string" is false for null, a null first operand gives null here.
                    if (values[0] is string && values[1] is long) return ((string)values[0] == null ? 0 : ((string)values[0]).LongCount()) > (long)values[1];
                    return null;
                case RuleOperatorType.LongerThanOrEquals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[1] == null) return null; // Error
                    if (values[0] is string && values[1] is long) return ((string)values[0] == null ? 0 : ((string)values[0]).LongCount()) >= (long)values[1];
                    return null;
                case RuleOperatorType.ShorterThan:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[1] == null) return null; // Error
                    if (values[0] is string && values[1] is long) return ((string)values[0] == null ? 0 : ((string)values[0]).LongCount()) < (long)values[1];
                    return null;
                case RuleOperatorType.ShorterThanOrEquals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[1] == null) return null; // Error
                    if (values[0] is string && values[1] is long) return ((string)values[0] == null ? 0 : ((string)values[0]).LongCount()) <= (long)values[1];
                    return null;
                case RuleOperatorType.LengthEquals:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values == null || values[1] == null) return null; // Error
                    if (values[0] is string && values[1] is long) return ((string)values[0] == null ? 0 : ((string)values[0]).LongCount()) == (long)values[1];
                    return null;

                // Both operands must be strings. An empty pattern gives null, not true.
                case RuleOperatorType.StartsWith:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values?[0] is string && values[1] is string)
                    {
                        if (string.IsNullOrEmpty((string)values[1])) return null; // Error
                        // Compares the first operand's prefix, cut to the pattern's length, with
                        // the pattern ignoring case. "Hello" with "he" compares "He" and is true;
                        // "He" with "Hello" compares "He" with "Hello" and is false.
                        return values[0] == null ? false : string.Equals(((string)values[0]).Substring(0, Math.Min(((string)values[0]).Length, ((string)values[1]).Length)), (string)values[1], StringComparison.OrdinalIgnoreCase);
                    }
                    return null;
                case RuleOperatorType.EndsWith:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    if (values?[0] is string && values[1] is string)
                    {
                        if (string.IsNullOrEmpty((string)values[1])) return null; // Error
                        // Takes the tail of the first operand with the pattern's length. For
                        // "Hello" and "LO" the start is 5 - 2 = 3 and the length is 2, giving
                        // "lo", which matches ignoring case.
                        return values[0] == null ? false : string.Equals(((string)values[0]).Substring(Math.Max(0, ((string)values[0]).Length - ((string)values[1]).Length), Math.Min(((string)values[0]).Length, ((string)values[1]).Length)), (string)values[1], StringComparison.OrdinalIgnoreCase);
                    }
                    return null;
                case RuleOperatorType.Contains:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    try
                    {
                        if (values?[0] is string && values[1] is string)
                        {
                            if (string.IsNullOrEmpty((string)values[1])) return null; // Error
                            // The substring search ignores case, so "Hello" contains "ELL".
                            return values[0] == null ? false : ((string)values[0]).Contains((string)values[1], StringComparison.OrdinalIgnoreCase);
                        }
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                case RuleOperatorType.MatchesRegularExpression:
                    if (resultType != RuleOperandType.Boolean) return null; // Not compatible
                    try
                    {
                        if (values?[0] is string && values[1] is string)
                        {
                            if (string.IsNullOrWhiteSpace((string)values[1])) return null; // Error
                            // The pattern is the second operand, used with default Regex options,
                            // so matching is case-sensitive. An invalid pattern throws, and the
                            // catch returns null.
                            return values[0] == null ? false : Regex.IsMatch((string)values[0], (string)values[1]);
                        }
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }

                // Both operands must be strings, and the declared result must be String. "ab" and
                // "cd" give "abcd".
                case RuleOperatorType.Concatenate:
                    if (resultType != RuleOperandType.String) return null; // Not compatible
                    if (values?[0] is string && values[1] is string)
                    {
                        if (values[1] == null) return (string)values[0];
                        if (values[0] == null) return (string)values[1];
                        return (string)values[0] + (string)values[1];
                    }
                    return null; // Error
                // The result type is not checked here. A true condition returns the second operand
                // and a false one returns the third, as they are, so it may be any operand type.
                case RuleOperatorType.IIf:
                    if (values == null || values[0] == null) return null;
                    if (values[0] is bool) return (bool)values[0] ? values[1] : values[2];
                    return null;
                // The operands are source, old text and new text, and old text is matched ignoring
                // case. For example "a-b" with "-" and "+" gives "a+b".
                case RuleOperatorType.Replace:
                    if (resultType != RuleOperandType.String) return null; // Not compatible
                    try
                    {
                        // With no source and no old text but a replacement present, the
                        // replacement itself is returned.
                        if ((values == null || values[0] == null) && (values == null || values[1] == null) && values != null && values[2] != null) return values[2];
                        // A missing source or old text returns the source unchanged, which may be
                        // null.
                        if (values == null || values[0] == null || values[1] == null) return values != null ? values[0] : null;
                        // The new text must also be a string. An empty old text throws inside
                        // Replace, and the catch returns null.
                        if (values[0] is string && values[1] is string && values[2] is string) return ((string)values[0]).Replace((string)values[1], (string)values[2], StringComparison.OrdinalIgnoreCase);
                        return null; // Error
                    }
                    catch (Exception)
                    {
                        return null; // Error
                    }
                default:
                    return null; // Error
            }
        }

        /// <summary>
        /// Maps a runtime value to its operand type by exact type match, so an int or double gives
        /// null. Every caller checks for null first, because GetType is called on the value.
        /// </summary>
        private RuleOperandType? GetOperandType(object value)
        {
            Type itemType = value.GetType();

            if (itemType == typeof(string)) return RuleOperandType.String;
            if (itemType == typeof(long)) return RuleOperandType.Integer;
            if (itemType == typeof(decimal)) return RuleOperandType.Decimal;
            if (itemType == typeof(bool)) return RuleOperandType.Boolean;
            if (itemType == typeof(DateTime)) return RuleOperandType.DateTime;
            if (itemType == typeof(TimeSpan)) return RuleOperandType.TimeSpan;

            return null;
        }

        /// <summary>
        /// Gives the operand type used to convert a part's string value. Part types not listed give
        /// null.
        /// </summary>
        private RuleOperandType? GetOperandType(QuestionnairePartType t)
        {
            switch (t)
            {
                case QuestionnairePartType.Switch:
                    return RuleOperandType.Boolean;
                // A drop-down is read as an integer, which fits dictionaries whose entries are
                // keyed by long ids.
                case QuestionnairePartType.DropDown:
                case QuestionnairePartType.Integer:
                    return RuleOperandType.Integer;
                case QuestionnairePartType.Decimal:
                    return RuleOperandType.Decimal;
                case QuestionnairePartType.Text:
                case QuestionnairePartType.MultilineText:
                    return RuleOperandType.String;
                case QuestionnairePartType.Date:
                    return RuleOperandType.DateTime;
                case QuestionnairePartType.Time:
                    return RuleOperandType.TimeSpan;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Parses a string into the CLR type for an operand type. Parse failures give null, except
        /// for Boolean, which falls back to false.
        /// </summary>
        private object ConvertValueByOperandType(RuleOperandType t, string value)
        {
            switch (t)
            {
                case RuleOperandType.String:
                    return value;
                case RuleOperandType.Integer:
                    // The parsed number must print back to exactly the input, so "007" or "+5"
                    // give null even though they parse. Both the parse and the printing use the
                    // current culture.
                    if (long.TryParse(value, out long l) && l.ToString().Equals(value)) return l;
                    break;
                case RuleOperandType.Decimal:
                    // Parsed and printed with the invariant culture and checked by round-trip.
                    // "1.50" keeps its scale and passes, while "1,000" parses to 1000 but prints
                    // as "1000" and gives null.
                    if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal d) && d.ToString(CultureInfo.InvariantCulture).Equals(value)) return d;
                    break;
                case RuleOperandType.Boolean:
                    // bool.TryParse accepts "true" or "false" in any case. Anything else, null
                    // included, gives false, so a blank switch reads as off, not unknown.
                    if (bool.TryParse(value, out bool b)) return b;
                    return false;
                case RuleOperandType.DateTime:
                    // Parsed with the invariant culture and no style flags. Values that do not
                    // parse give null.
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt)) return dt;
                    break;
                case RuleOperandType.TimeSpan:
                    if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out TimeSpan ts)) return ts;
                    break;
            }

            return null;
        }

        /// <summary>
        /// Fixes the operand count for every operator the evaluator supports. Adding an operator
        /// means listing it here and in GetOperationResult.
        /// </summary>
        private RuleOperatorScope? GetRuleOperatorScope(RuleOperatorType t)
        {
            switch (t)
            {
                case RuleOperatorType.Not:
                case RuleOperatorType.IsNullOrEmpty:
                case RuleOperatorType.IsNullOrWhitespace:
                    return RuleOperatorScope.Unary;
                case RuleOperatorType.And:
                case RuleOperatorType.Or:
                case RuleOperatorType.Plus:
                case RuleOperatorType.Minus:
                case RuleOperatorType.Multiply:
                case RuleOperatorType.Divide:
                case RuleOperatorType.Modulo:
                case RuleOperatorType.Equals:
                case RuleOperatorType.GreaterThan:
                case RuleOperatorType.GreaterThanOrEquals:
                case RuleOperatorType.LessThan:
                case RuleOperatorType.LessThanOrEquals:
                case RuleOperatorType.LongerThan:
                case RuleOperatorType.LongerThanOrEquals:
                case RuleOperatorType.ShorterThan:
                case RuleOperatorType.ShorterThanOrEquals:
                case RuleOperatorType.LengthEquals:
                case RuleOperatorType.StartsWith:
                case RuleOperatorType.EndsWith:
                case RuleOperatorType.Contains:
                case RuleOperatorType.MatchesRegularExpression:
                case RuleOperatorType.Concatenate:
                    return RuleOperatorScope.Binary;
                case RuleOperatorType.IIf:
                case RuleOperatorType.Replace:
                    return RuleOperatorScope.Ternary;
            }

            // An unlisted operator has no scope. The evaluators then return null and
            // GetOperationResult skips its length checks.
            return null;
        }

        #endregion

        #region ◘ Methods related to extracting questionnaire data

        /// <summary>
        /// Flattens the tree into the list of answers to send, parent before its children.
        /// </summary>
        private List<QuestionnairePartData> ExtractQuestionnairePartsData(ICollection<QuestionnairePart> parts)
        {
            List<QuestionnairePartData> questionnaireData = new List<QuestionnairePartData>();

            foreach (QuestionnairePart p in parts)
            {
                // Children are visited below even when their parent is hidden or read-only, so
                // each part's own flags decide whether it is included.
                if (p.IsEditable && p.IsVisible) // Readonly and hidden values are not returned
                {
                    questionnaireData.Add(new QuestionnairePartData() { PartId = p.PartId, Value = p.Value });
                }

                // Null Children is allowed and treated as a leaf.
                if (p.Children != null)
                {
                    questionnaireData.AddRange(ExtractQuestionnairePartsData(p.Children));
                }
            }

            return questionnaireData;
        }

        /// <summary>
        /// Collects parts whose current value is invalid, walking the whole tree in the same order
        /// as ExtractQuestionnairePartsData.
        /// </summary>
        private List<QuestionnairePart> ExtractInvalidQuestionnaireParts(ICollection<QuestionnairePart> parts)
        {
            List<QuestionnairePart> invalidParts = new List<QuestionnairePart>();

            foreach (QuestionnairePart p in parts)
            {
                if (!p.IsValueValid && p.IsEditable && p.IsVisible) // Readonly and hidden values are not returned
                {
                    invalidParts.Add(p);
                }

                if (p.Children != null)
                {
                    invalidParts.AddRange(ExtractInvalidQuestionnaireParts(p.Children));
                }
            }

            return invalidParts;
        }

        #endregion

        #region ◘ Methods related to extracting questionnaire parts

        /// <summary>
        /// Builds the client part for one server part and, recursively, for all its descendants,
        /// using ParentPartId links in the flat server list. Each child search scans the whole
        /// list.
        /// </summary>
        private QuestionnairePart ExtractQuestionnaireParts(MelroRio.Server.QuestionnairePart part, ICollection<MelroRio.Server.QuestionnairePart> parts)
        {
            QuestionnairePart p = new QuestionnairePart(part);
            // Every part in the tree gets this handler, which is how a value change reaches the
            // rule engine.
            p.PartValueChanged += new EventHandler<EventArgs>(QuestionnairePartValueChanged);

            // Children are added in the order they appear in the server list.
            foreach (MelroRio.Server.QuestionnairePart child in parts.Where(p => p.ParentPartId == part.PartId))
            {
                p.Children.Add(ExtractQuestionnaireParts(child, parts));
            }

            return p;
        }

        /// <summary>
        /// Re-runs dependent rules after a part's value changes. The sender must be a part;
        /// anything else is ignored.
        /// </summary>
        private void QuestionnairePartValueChanged(object sender, EventArgs e)
        {
            if (sender == null || !(sender is QuestionnairePart)) return;

            List<QuestionnairePart> affectedParts = new List<QuestionnairePart>();
            foreach (var r in QuestionnaireRules)
            {
                // Each target part is collected once, so a part is re-run once however many of its
                // rules reference the sender. A rule whose part is not in the tree has no part to re-run.
                if (r.Part != null && !affectedParts.Contains(r.Part))
                {
                    // A rule depends on the sender when the sender appears as a part operand
                    // anywhere in its trigger tree or its calculation tree.
                    if (ContainsQuestionnairePart((QuestionnairePart)sender, r.TriggerExpression) || ContainsQuestionnairePart((QuestionnairePart)sender, r.CalculationExpression))
                    {
                        affectedParts.Add(r.Part);
                    }
                }
            }

            // Default rules are not re-run, so initial values and base attributes are set only
            // once by FillModel. All Style, Set and Validate rules of each affected part run, not
            // only the rule that referred to the sender.
            ApplyQuestionnaireRules(RuleActionType.Style, affectedParts, includeChildren: false);
            ApplyQuestionnaireRules(RuleActionType.Set, affectedParts, includeChildren: false);
            ApplyQuestionnaireRules(RuleActionType.Validate, affectedParts, includeChildren: false);
        }

        /// <summary>
        /// Checks the node's three part operands first, then searches each sub-expression
        /// depth-first, and stops at the first match.
        /// </summary>
        private bool ContainsQuestionnairePart(QuestionnairePart p, QuestionnaireRuleTriggerExpression e)
        {
            if (p == null || e == null) return false;

            if (e.FirstPart == p) return true;
            if (e.SecondPart == p) return true;
            if (e.ThirdPart == p) return true;

            if (ContainsQuestionnairePart(p, e.FirstTriggerExpression)) return true;
            if (ContainsQuestionnairePart(p, e.SecondTriggerExpression)) return true;
            if (ContainsQuestionnairePart(p, e.ThirdTriggerExpression)) return true;

            return false;
        }

        /// <summary>
        /// Same search as the trigger overload, over calculation sub-expressions.
        /// </summary>
        private bool ContainsQuestionnairePart(QuestionnairePart p, QuestionnaireRuleCalculationExpression e)
        {
            if (p == null || e == null) return false;

            if (e.FirstPart == p) return true;
            if (e.SecondPart == p) return true;
            if (e.ThirdPart == p) return true;

            if (ContainsQuestionnairePart(p, e.FirstCalculationExpression)) return true;
            if (ContainsQuestionnairePart(p, e.SecondCalculationExpression)) return true;
            if (ContainsQuestionnairePart(p, e.ThirdCalculationExpression)) return true;

            return false;
        }

        /// <summary>
        /// Rebuilds a trigger tree from the flat server list by following the first, second and
        /// third child ids. A child id that matches no entry leaves that slot empty, and the
        /// evaluator then falls back to the part or the literal value.
        /// </summary>
        private QuestionnaireRuleTriggerExpression ExtractQuestionnaireRuleTrigger(MelroRio.Server.QuestionnaireRuleTriggerExpression trg, ICollection<MelroRio.Server.QuestionnaireRuleTriggerExpression> trgs)
        {
            QuestionnaireRuleTriggerExpression e = new QuestionnaireRuleTriggerExpression(trg);

            // Each lookup scans the whole list. When several entries share an id, the first one
            // wins.
            var first = trgs.FirstOrDefault(t => t.TriggerExpressionId == trg.FirstTriggerExpressionId);
            if (first != null)
            {
                e.FirstTriggerExpression = ExtractQuestionnaireRuleTrigger(first, trgs);
            }
                
            var second = trgs.FirstOrDefault(t => t.TriggerExpressionId == trg.SecondTriggerExpressionId);
            if (second != null)
            {
                e.SecondTriggerExpression = ExtractQuestionnaireRuleTrigger(second, trgs);
            }

            var third = trgs.FirstOrDefault(t => t.TriggerExpressionId == trg.ThirdTriggerExpressionId);
            if (third != null)
            {
                e.ThirdTriggerExpression = ExtractQuestionnaireRuleTrigger(third, trgs);
            }

            // Part operands are resolved against the finished tree. An unknown or missing id gives
            // null, and the evaluator then uses the literal value instead.
            e.FirstPart = GetQuestionnairePart(e.FirstPartId, QuestionnaireParts);
            e.SecondPart = GetQuestionnairePart(e.SecondPartId, QuestionnaireParts);
            e.ThirdPart = GetQuestionnairePart(e.ThirdPartId, QuestionnaireParts);

            return e;
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first part with the id. A null id gives
        /// null without searching.
        /// </summary>
        private QuestionnairePart GetQuestionnairePart(long? id, IEnumerable<QuestionnairePart> parts)
        {
            if (!id.HasValue) return null;

            foreach (var p in parts)
            {
                if (p.PartId == id.Value) return p;

                var c = GetQuestionnairePart(id, p.Children);
                if (c != null) return c;
            }

            return null;
        }

        /// <summary>
        /// Calculation counterpart of ExtractQuestionnaireRuleTrigger, with the same id-based
        /// linking and first-match lookups.
        /// </summary>
        private QuestionnaireRuleCalculationExpression ExtractQuestionnaireRuleCalculation(MelroRio.Server.QuestionnaireRuleCalculationExpression calc, ICollection<MelroRio.Server.QuestionnaireRuleCalculationExpression> calcs)
        {
            QuestionnaireRuleCalculationExpression e = new QuestionnaireRuleCalculationExpression(calc);

            var first = calcs.FirstOrDefault(t => t.CalculationExpressionId == calc.FirstCalculationExpressionId);
            if (first != null)
            {
                e.FirstCalculationExpression = ExtractQuestionnaireRuleCalculation(first, calcs);
            }

            var second = calcs.FirstOrDefault(t => t.CalculationExpressionId == calc.SecondCalculationExpressionId);
            if (second != null)
            {
                e.SecondCalculationExpression = ExtractQuestionnaireRuleCalculation(second, calcs);
            }

            var third = calcs.FirstOrDefault(t => t.CalculationExpressionId == calc.ThirdCalculationExpressionId);
            if (third != null)
            {
                e.ThirdCalculationExpression = ExtractQuestionnaireRuleCalculation(third, calcs);
            }

            // As with triggers, this needs QuestionnaireParts already built, which FillModel
            // ensures by building parts before rules.
            e.FirstPart = GetQuestionnairePart(e.FirstPartId, QuestionnaireParts);
            e.SecondPart = GetQuestionnairePart(e.SecondPartId, QuestionnaireParts);
            e.ThirdPart = GetQuestionnairePart(e.ThirdPartId, QuestionnaireParts);

            return e;
        }

        #endregion

        #endregion
    }
}
