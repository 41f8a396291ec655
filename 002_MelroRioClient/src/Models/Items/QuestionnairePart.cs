/*
 * Client-side questionnaire element that wraps a server part, keeps its answer as a string in the
 * base Value and exposes a typed ValueObject for binding. Views write ValueObject, whose setter
 * normalizes input per part type and either stores it or reassigns the old value so the editor
 * reverts. The getter parses the string back and drops any text it cannot round-trip. The
 * ValueUpdated command trims the answer and raises PartValueChanged, while ClearValidation and
 * AddValidationError maintain a message list behind IsValueValid and InvalidValueMessage.
 */
using Microsoft.Maui.Controls;
using MelroRio.Server;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace MelroRio.Client.Models.Items
{
    public class QuestionnairePart : Server.QuestionnairePart, INotifyPropertyChanged
    {
        /// <summary>
        /// Storage format for Date answers, written with the invariant culture so the getter can
        /// parse it back whatever the device language.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// Backslashes escape the colons so they are literal; hh is the hours component, 0 to 23,
        /// so the days of a TimeSpan are not written.
        /// </summary>
        private const string TIMESPAN_FORMAT = @"hh\:mm\:ss";

        /// <summary>
        /// Title and Placeholder are kept in these fields, separate from the base class members of
        /// the same name that they hide.
        /// </summary>
        private string _title = string.Empty;
        private string _placeholder = string.Empty;
        /// <summary>
        /// Parts start enabled and visible until a caller changes these flags.
        /// </summary>
        private bool _isEnabled = true;
        private bool _isVisible = true;
        public ICommand _valueUpdated;
        private QuestionnaireDictionary _dictionary;

        /// <summary>
        /// Validation messages for the current answer; an empty list means the value is valid.
        /// </summary>
        private List<string> _invalidValueMessages = new List<string>();

        /// <summary>
        /// Raised only by the ValueUpdated command, after its trim; assigning Value or ValueObject
        /// does not raise it.
        /// </summary>
        public event EventHandler<EventArgs> PartValueChanged;

        /// <summary>
        /// Created with the part and never replaced, since the setter is private and unused here.
        /// </summary>
        public ObservableCollection<QuestionnairePart> Children { get; private set; } = new ObservableCollection<QuestionnairePart>();

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigned in the constructor to a command that normalizes the answer and announces the
        /// change.
        /// </summary>
        public ICommand ValueUpdated
        {
            get { return _valueUpdated; }
            set
            {
                _valueUpdated = value;
                OnPropertyChanged(nameof(ValueUpdated));
            }
        }

        /// <summary>
        /// Lists the types that take user input; every type not listed, such as the titles,
        /// paragraphs and containers, is reported as not editable.
        /// </summary>
        public new bool IsEditable
        {
            get
            {
                switch (this.Type)
                {
                    case QuestionnairePartType.Integer:
                    case QuestionnairePartType.Decimal:
                    case QuestionnairePartType.Switch:
                    case QuestionnairePartType.DropDown:
                    case QuestionnairePartType.Date:
                    case QuestionnairePartType.Time:
                    case QuestionnairePartType.Text:
                    case QuestionnairePartType.MultilineText:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Category and Group are the only types treated as containers of other parts.
        /// </summary>
        public bool IsContainer
        {
            get
            {
                switch (this.Type)
                {
                    case QuestionnairePartType.Category:
                    case QuestionnairePartType.Group:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public new string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public new string Placeholder
        {
            get { return _placeholder; }
            set
            {
                _placeholder = value;
                OnPropertyChanged(nameof(Placeholder));
            }
        }

        /// <summary>
        /// Returns a default instead of a blank stored answer for three types: Switch gives
        /// "False", Date gives today as yyyy-MM-dd and Time gives "00:00:00". The default is only
        /// returned and is never written back.
        /// </summary>
        new public string Value
        {
            get 
            {
                if (String.IsNullOrWhiteSpace(this.ValueNoNotification))
                {
                    switch (this.Type)
                    {
                        case QuestionnairePartType.Switch:
                            return false.ToString();
                        case QuestionnairePartType.Date:
                            return DateTime.Today.ToString(DATETIME_FORMAT);
                        case QuestionnairePartType.Time:
                            return TimeSpan.Zero.ToString(TIMESPAN_FORMAT);
                    }
                }
                return this.ValueNoNotification;
            }
            set
            {
                this.ValueNoNotification = value;
                // Raises the notification for ValueObject, not for Value, so listeners re-read the
                // typed form after the string is stored.
                OnPropertyChanged(nameof(ValueObject));
            }
        }

        // Same as `Value` but raises no `PropertyChanged` event.
        public string ValueNoNotification
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
            }
        }

        public object ValueObject
        {
            get
            {
                // Parses the stored string into the type that the part's editor uses. For most
                // types, a string that fails to parse or does not round-trip exactly is erased
                // from storage without any notification.
                switch (this.Type)
                {
                    case QuestionnairePartType.Title1:
                    case QuestionnairePartType.Title2:
                    case QuestionnairePartType.Title3:
                    case QuestionnairePartType.Annotation:
                    case QuestionnairePartType.Paragraph:
                    case QuestionnairePartType.Text:
                    case QuestionnairePartType.MultilineText:
                        {
                            return this.Value;
                        }
                    case QuestionnairePartType.Integer:
                        {
                            long l;
                            // Round-trip check: "007" parses to 7 but 7 prints as "7", so the
                            // stored text is cleared and null is returned; the same happens to
                            // "+5".
                            if (Int64.TryParse(this.Value, out l) && l.ToString().Equals(this.ValueNoNotification))
                            {
                                return l;
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return null;
                            }
                        }
                    case QuestionnairePartType.Decimal:
                        {
                            Decimal d;
                            // Parsed with the invariant culture and compared with its invariant
                            // rendering: "2.50" survives because decimal keeps its scale, while
                            // "+3" becomes "3" and is cleared.
                            if (Decimal.TryParse(this.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) && d.ToString(CultureInfo.InvariantCulture).Equals(this.ValueNoNotification))
                            {
                                return d;
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return null;
                            }
                        }
                    case QuestionnairePartType.Switch:
                        {
                            bool b;
                            // A blank answer reads as "False" through Value, so it yields false
                            // without clearing; other unparseable text is cleared and also yields
                            // false rather than null.
                            if (Boolean.TryParse(this.Value, out b))
                            {
                                return b;
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return false;
                            }
                        }
                    case QuestionnairePartType.DropDown:
                        {
                            long l;
                            if (Int64.TryParse(this.Value, out l))
                            {
                                // Returns the matching pair from the dictionary, boxed; a numeric
                                // key with no dictionary or no matching entry yields null but
                                // stays stored.
                                if (this.Dictionary != null && this.Dictionary.Exists(i => i.Key == l))
                                {
                                    return this.Dictionary.Find(i => i.Key == l);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return null;
                            }
                        }
                    case QuestionnairePartType.Date:
                        {
                            DateTime d;
                            // A blank answer reads as today's date through Value, so an unset date
                            // returns today without storing it.
                            if (DateTime.TryParse(this.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                            {
                                return d;
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return null;
                            }
                        }
                    case QuestionnairePartType.Time:
                        {
                            TimeSpan t;
                            // A blank answer reads as zero through Value and so returns
                            // TimeSpan.Zero.
                            if (TimeSpan.TryParse(this.Value, CultureInfo.InvariantCulture, out t))
                            {
                                return t;
                            }
                            else
                            {
                                this.ValueNoNotification = null;
                                return null;
                            }
                        }
                    // Category, Group and any other unlisted type carry no value.
                    default:
                        return null;
                }
            }
            set
            {
                // Integer and Decimal input is typed in the device culture, so its separator and
                // negative sign are read from the current culture, not the invariant one.
                var decsep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var negsign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;

                switch (this.Type)
                {
                    case QuestionnairePartType.Title1:
                    case QuestionnairePartType.Title2:
                    case QuestionnairePartType.Title3:
                    case QuestionnairePartType.Annotation:
                    case QuestionnairePartType.Paragraph:
                    case QuestionnairePartType.Text:
                    case QuestionnairePartType.MultilineText:
                        {
                            // A non-string value becomes null through the as cast.
                            this.Value = value as string;
                            break;
                        }
                    case QuestionnairePartType.Integer:
                        {
                            long l;
                            if (value is long)
                            {
                                l = (long)value;
                                // A long passed in from code is stored in its canonical form
                                // without further checks.
                                this.Value = l.ToString();
                                break;
                            }
                            
                            var s = value as string;
                            if (string.IsNullOrWhiteSpace(s))
                            {
                                // Blank input clears the answer and notifies.
                                this.Value = null;
                            }
                            else
                            {
                                // A lone negative sign is an unfinished entry, so storage is
                                // cleared without a notification and the editor's text is left
                                // untouched while the user types on.
                                if (s.StartsWith(negsign) && s.Length == 1)
                                {
                                    this.ValueNoNotification = null;
                                }
                                else
                                {
                                    if (s.StartsWith("0"))
                                    {
                                        // Remove leading zeroes.
                                        s = s.TrimStart('0');
                                        // If the string is entirely made of `0`, only one of them should stay.
                                        s = string.IsNullOrWhiteSpace(s) ? "0" : s;
                                    }
                                    // Example: "-007" loses the sign and zeros to become "7", then
                                    // gets the sign back as "-7"; "-000" collapses to "0".
                                    if (s.StartsWith(negsign + "0"))
                                    {
                                        // Remove leading zeroes.
                                        s = s.Substring(negsign.Length).TrimStart('0');
                                        // If the string is entirely made of `0`, only one of them should stay. And negation flag too.
                                        s = string.IsNullOrWhiteSpace(s) ? "0" : negsign + s;
                                    }
                                    // The round trip rejects anything Int64 would reformat, such
                                    // as "+5", and values outside the long range fail to parse.
                                    if (Int64.TryParse(s, out l) && l.ToString().Equals(s))
                                    {
                                        this.Value = l.ToString();
                                    }
                                    else
                                    {
                                        // Reassigning the current value fires the ValueObject
                                        // notification, so the bound editor reverts to the last
                                        // accepted answer; "12a" is handled this way.
                                        this.Value = this.Value;
                                    }
                                }
                            }
                            break;
                        }
                    case QuestionnairePartType.Decimal:
                        {
                            decimal d;
                            if (value is decimal)
                            {
                                d = (decimal)value;
                                this.Value = d.ToString(CultureInfo.InvariantCulture);
                                break;
                            }
                                
                            var s = value as string;
                            if (string.IsNullOrWhiteSpace(s))
                            {
                                this.Value = null;
                            }
                            else
                            {
                                // Convert similar-looking characters to normal.
                                s = s.Replace("—", negsign);
                                // Fail for any non-numeric characters except valid sings.
                                if (s.Replace(negsign, string.Empty).Replace(decsep, string.Empty).ToCharArray().Any(ch => !char.IsDigit(ch)))
                                {
                                    // Any character other than digits, the culture's negative sign
                                    // and its decimal separator causes a revert, so "1e5" keeps
                                    // the old answer.
                                    this.Value = this.Value;
                                }
                                // Assign and save `-0`.
                                else if (s.Equals(negsign + "0"))
                                {
                                    // Stored as "0" without notifying, so the editor can keep
                                    // showing "-0" while a fraction is typed after it.
                                    this.ValueNoNotification = "0";
                                }
                                else
                                {
                                    // Find last negation sign.
                                    int negPos = s.LastIndexOf(negsign);
                                    // If last negation sign isn‘t at front, fail.
                                    if (negPos >= 0)
                                    {
                                        // If sole negation sign, assign nothing.
                                        if (negPos == 0 && s.Length == 1)
                                        {
                                            // A lone sign clears storage silently, as it does for
                                            // Integer.
                                            this.ValueNoNotification = null;
                                            break;
                                        }
                                        // If negative sign is NOT in front of the string, keep the previous value.
                                        else if (negPos > 0)
                                        {
                                            // A sign anywhere but at the front, as in "1-2" or
                                            // "--5", keeps the old answer.
                                            this.Value = this.Value;
                                            break;
                                        }
                                    }
                                    
                                    // With a leading sign, "-007.5" becomes "-7.5" and "-.5"
                                    // becomes "-0.5".
                                    if (negPos == 0)
                                    {
                                        // Remove the negation sign from the string.
                                        s = s.Replace(negsign, string.Empty);
                                        // Remove leading zeroes we might have after negation sign.
                                        s = s.TrimStart('0');
                                        // If string starts with decimal separator again… Yes, such things are, in pathological cases, possible.
                                        if (s.StartsWith(decsep))
                                        {
                                            // Insert zero.
                                            s = "0" + s;
                                        }
                                        // Attach negation sign intercepted before.
                                        s = negsign + s;
                                    }
                                    else
                                    {
                                        // Remove leading zeroes.
                                        s = s.TrimStart('0');
                                        // If the string is entirely made of `0`, or it si a valid decimal, only one `0` should stay.
                                        if (s.Length == 0 || s.StartsWith(decsep))
                                        {
                                            // Example: "000" becomes "0" and ".5" becomes "0.5".
                                            s = "0" + s;
                                        }
                                        // No sign remains on this path, so negPos is -1 again for
                                        // the separator check below.
                                        negPos = s.LastIndexOf(negsign);
                                    }

                                    // Check whether there are at least one digit after a separator.
                                    int decsepPos = s.LastIndexOf(decsep);
                                    // Rejects a separator that comes first or straight after the
                                    // sign.
                                    if (decsepPos >= 0 && decsepPos - negPos <= 1)
                                    {
                                        this.Value = this.Value;
                                    }
                                    // Check whatever does building a decimal even make sense in case there is nothing after a the decimal separator.
                                    else if (s.Length == decsepPos + 1)
                                    {
                                        // Append “1” and pares the number. Unless that fegment, everything else is valid and checked so far.
                                        if (decimal.TryParse(s + "1", NumberStyles.Any, CultureInfo.CurrentCulture, out d) && d.ToString().Equals(s + "1"))
                                        {
                                            // Cut trailing decimal separator.
                                            this.ValueNoNotification = s.TrimEnd(decsep.ToCharArray());
                                        }
                                        else
                                        {
                                            // A trailing separator is accepted only if adding one
                                            // digit makes a valid number. "12." is stored silently
                                            // as "12" while the editor still shows "12.", but
                                            // "1.2." tries "1.2.1", fails and reverts.
                                            this.Value = this.Value;
                                        }
                                    }
                                    // The number is otherwise anough valid.
                                    else if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d) && d.ToString().Equals(s))
                                    {
                                        // Not as useful as in integer that removes leading zeroes, but does allow as well “1.0” and “1,” as input.
                                        this.Value = d.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        // Otherwise the text must parse in the current culture and
                                        // print back identically. Under a comma culture, "1,5"
                                        // passes and is stored as the invariant "1.5", which the
                                        // getter parses back; text such as "1.2.3" lands here and
                                        // reverts.
                                        this.Value = this.Value;
                                    }
                                }
                            }
                            break;
                        }
                    case QuestionnairePartType.Switch:
                        {
                            var b = value as bool?;
                            // Any non-bool input, including null, stores "False".
                            this.Value = b.HasValue ? b.Value.ToString() : false.ToString();
                            break;
                        }
                    case QuestionnairePartType.DropDown:
                        {
                            var kvp = value as KeyValuePair<long, string>?;
                            // Only the key is stored; the getter looks the pair up again in
                            // Dictionary.
                            this.Value = kvp.HasValue ? kvp.Value.Key.ToString() : null;
                            break;
                        }
                    case QuestionnairePartType.Date:
                        {
                            var d = value as DateTime?;
                            // A null or non-DateTime value clears the answer, which then reads
                            // back as today through Value.
                            this.Value = d.HasValue ? d.Value.ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture) : null;
                            break;
                        }
                    case QuestionnairePartType.Time:
                        {
                            var t = value as TimeSpan?;
                            // The format drops days: 1 day 2 hours is stored as "02:00:00".
                            this.Value = t.HasValue ? t.Value.ToString(TIMESPAN_FORMAT, CultureInfo.InvariantCulture) : null;
                            break;
                        }
                    default:
                        // Types with no value always store null.
                        this.Value = null;
                        break;
                }
            }
        }

        public QuestionnaireDictionary Dictionary
        {
            get { return _dictionary; }
            set
            {
                _dictionary = value;
                OnPropertyChanged(nameof(Dictionary));
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsValueValid
        {
            // A null list counts as valid.
            get { return _invalidValueMessages == null || _invalidValueMessages.Count == 0; }
        }

        public string InvalidValueMessage
        {
            get 
            {
                if (IsValueValid) return null;
                var stringBuilder = new StringBuilder();
                foreach (string message in _invalidValueMessages)
                {
                    // Each message becomes a bullet and a non-breaking space on its own line. A
                    // blank message is replaced by the localized unavailable-data text, and the
                    // final Trim drops the last line break.
                    stringBuilder.AppendLine(String.Format("•\u00A0{0}", string.IsNullOrWhiteSpace(message) ? Resources.Localization.Strings.DataUnavailable : message));
                }
                return stringBuilder.ToString().Trim();
            }
        }

        public QuestionnairePart(Server.QuestionnairePart p)
        {
            // Normalizes the answer on demand: " abc " is stored as "abc", while an all-whitespace
            // text answer keeps only its first character instead of becoming empty. Writes go
            // through ValueNoNotification, so listeners get one ValueObject notification at the
            // end, followed by PartValueChanged.
            ValueUpdated = new Command(() =>
            {
                if (this.Value != null && this.Value.Length > 0)
                {
                    char first = this.Value.First();
                    char last = this.Value.Last();
                    if (char.IsWhiteSpace(first) || char.IsWhiteSpace(last))
                    {
                        this.ValueNoNotification = this.Value.Trim();
                        if (this.ValueNoNotification == string.Empty)
                        {
                            this.ValueNoNotification = first.ToString();
                        }
                    }
                }
                OnPropertyChanged(nameof(ValueObject));
                PartValueChanged?.Invoke(this, new EventArgs());
            });

            // Copies each public property value of p onto the property with the same name found on
            // this instance's type; names with no match there are skipped.
            foreach (PropertyInfo info in p.GetType().GetProperties())
            {
                this.GetType().GetProperty(info.Name)?.SetValue(this, info.GetValue(p));
            }
        }

        public void RefreshValue()
        {
            // Lets callers make views re-read the typed value; the getter may also clear a stored
            // string it cannot round-trip.
            OnPropertyChanged(nameof(ValueObject));
        }

        private void RefreshValidation()
        {
            // IsValueValid and InvalidValueMessage are computed from the message list, so both are
            // notified after each change to it.
            OnPropertyChanged(nameof(IsValueValid));
            OnPropertyChanged(nameof(InvalidValueMessage));
        }

        public void ClearValidation()
        {
            _invalidValueMessages.Clear();
            RefreshValidation();
        }

        public void AddValidationError(string message)
        {
            // Messages accumulate, duplicates are kept, and only ClearValidation empties the list.
            _invalidValueMessages.Add(message);
            RefreshValidation();
        }
    }
}
