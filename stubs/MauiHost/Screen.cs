// Stand-in for the phone's screen and touch: what the top page shows, as text, and the things on it
// a finger reaches (touches go through the same calls the Android handlers make).
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace MauiHost;

public sealed partial class Phone
{
    /// <summary>Something on the screen: a thing to tap (Touch) or a field to fill (Field), with the
    /// texts that name it.</summary>
    sealed record Spot(string[] Names, Element Element, Action Touch = null, View Field = null);

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);
    readonly Dictionary<ItemsView, Dictionary<object, View>> _itemViews = [];

    /// <summary>Taps the button, tappable text, toolbar item, list item or swipe action showing text.</summary>
    public void Tap(string text) => Run(() => Find(text, s => s.Touch != null).Touch());

    /// <summary>Types value into the entry or editor named by its placeholder or the label before it.</summary>
    public void Type(string field, string value) => Run(() =>
    {
        var input = Find(field, s => s.Field is InputView).Field as InputView;
        // A read-only field throws here, where on the device it would just take no keystrokes and
        // report nothing. Text longer than MaxLength is cut to that length, as the platform's
        // input filter does.
        if (input.IsReadOnly) { throw new InvalidOperationException($"'{field}' is read-only."); }
        ((ITextInput)input).Text = input.MaxLength >= 0 && value.Length > input.MaxLength ? value[..input.MaxLength] : value;
    });

    /// <summary>Presses the keyboard's Done/return key on the entry named field.</summary>
    public void Done(string field) => Run(() => ((IEntry)Find(field, s => s.Field is Entry).Field).Completed());

    /// <summary>Picks value in a picker (item), date picker (date), time picker (time), switch or check box (on/off).</summary>
    public void Pick(string field, string value) => Run(() =>
    {
        View view = Find(field, s => s.Field is Picker or DatePicker or TimePicker or Switch or CheckBox).Field;
        bool on = value.Trim().ToLowerInvariant() is "on" or "true" or "yes" or "1";
        switch (view)
        {
            case Picker picker:
                int index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => Same(i, value)));
                ((IPicker)picker).SelectedIndex = index >= 0 ? index : throw new InvalidOperationException($"'{field}' has no item '{value}'.");
                break;
            case DatePicker date: ((IDatePicker)date).Date = DateTime.Parse(value, CultureInfo.InvariantCulture); break;
            case TimePicker time: ((ITimePicker)time).Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture); break;
            case Switch toggle: ((ISwitch)toggle).IsOn = on; break;
            case CheckBox check: ((ICheckBox)check).IsChecked = on; break;
        }
    });

    /// <summary>Selects the tab titled title.</summary>
    public void Tab(string title) => Run(() =>
    {
        NoAlert();
        TabbedPage tabs = Shown(Top()).OfType<TabbedPage>().FirstOrDefault() ?? throw new InvalidOperationException("No tabs are shown.");
        tabs.CurrentPage = tabs.Children.FirstOrDefault(p => Same(p.Title, title)) ?? throw new InvalidOperationException($"No tab '{title}'.");
    });

    /// <summary>Pulls the shown page down to refresh it.</summary>
    public void Refresh() => Run(() =>
    {
        NoAlert();
        RefreshView view = Scan().Spots.Select(s => s.Element).OfType<RefreshView>().FirstOrDefault(v => Enabled(v))
            ?? throw new InvalidOperationException("Nothing here can be pulled to refresh.");
        ((IRefreshView)view).IsRefreshing = true;
    });

    Spot Find(string text, Func<Spot, bool> kind)
    {
        NoAlert();
        var spots = Scan().Spots.Where(kind).ToList();
        Spot spot = spots.FirstOrDefault(s => s.Names.Any(n => n == text.Trim()))
            ?? spots.FirstOrDefault(s => s.Names.Any(n => Same(n, text)))
            ?? spots.SingleOrDefault(s => s.Names.Any(n => n?.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) == true))
            ?? throw new InvalidOperationException($"Nothing on the screen matches '{text}'.");
        // A disabled target throws here, where a real screen would ignore the touch without any
        // sign.
        if (!Enabled(spot.Element)) { throw new InvalidOperationException($"'{text}' is disabled."); }
        return spot;
    }

    Page Top() => _window.Navigation.ModalStack.LastOrDefault() ?? _window.Page;

    /// <summary>The page and the pages it shows (navigation's current page, the selected tab).</summary>
    static IEnumerable<Page> Shown(Page page)
    {
        for (; page != null; page = page is NavigationPage nav ? nav.CurrentPage : page is TabbedPage tabs ? tabs.CurrentPage : null)
        {
            yield return page;
        }
    }

    static bool Enabled(Element element)
    {
        for (; element != null && element is not Page; element = element.Parent)
        {
            if (element is VisualElement { IsEnabled: false } || element is MenuItem { IsEnabled: false }) { return false; }
        }
        return true;
    }

    (string Text, List<Spot> Spots) Scan()
    {
        var lines = new List<string>();
        var spots = new List<Spot>();
        string label = null;

        foreach (Page page in Shown(Top()))
        {
            if (page is NavigationPage nav && nav.CurrentPage is Page current && NavigationPage.GetHasNavigationBar(current))
            {
                bool back = nav.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(current);
                string title = Shown(current).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
                lines.Add($"== {(back ? "< " : "")}{title} ==");
            }
            if (page is TabbedPage tabs)
            {
                lines.Add("tabs: " + string.Join(" ", tabs.Children.Select(p => p == tabs.CurrentPage ? $"*{p.Title}*" : p.Title)));
            }
            if (page.ToolbarItems.Count > 0)
            {
                lines.Add("toolbar: " + string.Join(" ", page.ToolbarItems.Select(i => Enabled(i) ? $"[{i.Text}]" : $"[{i.Text}] (disabled)")));
                spots.AddRange(page.ToolbarItems.Select(i => new Spot([i.Text], i, ((IMenuItemController)i).Activate)));
            }
            if (page is ContentPage content && content.Content != null) { Walk(content.Content); }
        }
        if (_alerts.Count > 0)
        {
            var args = _alerts[^1].Args;
            lines.Add($"+-- alert: {args.Title}");
            lines.Add($"| {args.Message?.Replace("\n", "\n| ")}");
            lines.Add($"+-- {(args.Accept != null ? $"[{args.Accept}] " : "")}[{args.Cancel}]");
        }
        return (string.Join("\n", lines), spots);

        void Add(string line, Element element)
        {
            bool enabled = Enabled(element);
            lines.Add(enabled ? line : $"{line} (disabled)");
        }

        void Walk(Element element)
        {
            // Only IsVisible hides an element here. Size, zero opacity, clipping and scroll
            // position are not taken into account, so a view a real screen would not show still
            // appears in the text and can be tapped.
            if (element is VisualElement { IsVisible: false }) { return; }
            switch (element)
            {
                case Label l:
                    string text = Text(l);
                    if (string.IsNullOrWhiteSpace(text)) { return; }
                    Action touch = Touch(l);
                    var spans = l.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList() ?? [];
                    foreach (Span span in spans)
                    {
                        text = text.Replace(span.Text, $"[{span.Text}]");
                        spots.Add(new Spot([span.Text], l, () => Tapped(span.GestureRecognizers, l)));
                    }
                    if (touch != null) { spots.Add(new Spot([text, l.Text], l, touch)); }
                    Add(touch != null && spans.Count == 0 ? $"[{text}]" : text, l);
                    label = text;
                    return;
                case Button b:
                    spots.Add(new Spot([b.Text], b, () => Press(b)));
                    Add($"[{b.Text}]", b);
                    return;
                case ImageButton ib:
                    string file = (ib.Source as FileImageSource)?.File ?? "image";
                    spots.Add(new Spot([file], ib, () => Press(ib)));
                    Add($"[{file}]", ib);
                    return;
                case InputView input:
                    string value = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('*', input.Text.Length) : input.Text;
                    spots.Add(new Spot([input.Placeholder, label], input, Field: input));
                    Add($"{(input is Editor ? "editor" : "entry")} ({input.Placeholder}): {value}", input);
                    return;
                case Picker p:
                    spots.Add(new Spot([p.Title, label], p, Field: p));
                    Add($"picker ({p.Title}): {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "")}", p);
                    return;
                case DatePicker d:
                    spots.Add(new Spot([label, "date"], d, Field: d));
                    Add($"date: {d.Date:yyyy-MM-dd}", d);
                    return;
                case TimePicker t:
                    spots.Add(new Spot([label, "time"], t, Field: t));
                    Add($"time: {t.Time:hh\\:mm}", t);
                    return;
                case Switch s:
                    spots.Add(new Spot([label, "switch"], s, Field: s));
                    Add($"switch: {(s.IsToggled ? "on" : "off")}", s);
                    return;
                case CheckBox c:
                    spots.Add(new Spot([label, "checkbox"], c, Field: c));
                    Add($"checkbox: {(c.IsChecked ? "on" : "off")}", c);
                    return;
                case RefreshView r:
                    spots.Add(new Spot([], r));
                    if (r.IsRefreshing) { lines.Add("(refreshing)"); }
                    break;
                case ItemsView items:
                    foreach (View item in ItemViews(items))
                    {
                        int first = lines.Count;
                        Walk(item);
                        for (int i = first; i < lines.Count; i++) { lines[i] = (i == first ? "- " : "  ") + lines[i]; }
                    }
                    return;
                case SwipeView swipe:
                    Walk(swipe.Content);
                    var actions = new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }
                        .Where(i => i != null).SelectMany(i => i).OfType<Element>().ToList();
                    foreach (Element action in actions)
                    {
                        string name = action is SwipeItem si ? si.Text : string.Join(" ", ((SwipeItemView)action).GetVisualTreeDescendants().OfType<Label>().Select(Text));
                        spots.Add(new Spot([name], action, action is SwipeItem item ? ((Microsoft.Maui.ISwipeItem)item).OnInvoked : ((SwipeItemView)action).OnInvoked));
                    }
                    if (actions.Count > 0) { lines.Add("  swipe: " + string.Join(" ", actions.Select(a => $"[{spots.Last(s => s.Element == a).Names[0]}]"))); }
                    return;
            }
            var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList();
            if (element is AbsoluteLayout)
            {
                // A later child laid over the whole layout hides (and takes the touches of) those before it.
                int cover = children.FindLastIndex(c => c is VisualElement { IsVisible: true, InputTransparent: false } v
                    && AbsoluteLayout.GetLayoutBounds(v) == new Rect(0, 0, 1, 1) && AbsoluteLayout.GetLayoutFlags(v) == AbsoluteLayoutFlags.All);
                children = children.Skip(Math.Max(cover, 0)).ToList();
            }
            // Side-by-side children (a row of a grid, a horizontal stack) share a line when each shows one.
            bool sideBySide = element is HorizontalStackLayout || element is Grid && children.OfType<BindableObject>().Select(Grid.GetColumn).Distinct().Count() > 1;
            foreach (var row in children.GroupBy(c => sideBySide && element is Grid ? Grid.GetRow(c) : 0).OrderBy(r => r.Key))
            {
                int first = lines.Count;
                bool flat = sideBySide;
                foreach (Element child in row.OrderBy(c => element is Grid ? Grid.GetColumn(c) : 0))
                {
                    int before = lines.Count;
                    Walk(child);
                    flat &= lines.Count - before <= 1;
                }
                if (flat && lines.Count - first > 1)
                {
                    string joined = string.Join("  ", lines.Skip(first));
                    lines.RemoveRange(first, lines.Count - first);
                    lines.Add(joined);
                }
            }
        }
    }

    static string Text(Label label)
    {
        string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
        if (label.TextType == TextType.Html && text != null)
        {
            text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, @"<br\s*/?>|</p>", "\n"), "<[^>]+>", ""));
        }
        return text?.Trim();
    }

    /// <summary>What a touch on element does: the nearest tap gesture or list item around it.</summary>
    Action Touch(Element element)
    {
        for (Element e = element; e != null && e is not Page; e = e.Parent)
        {
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.NumberOfTapsRequired == 1))
            {
                return () => Tapped(view.GestureRecognizers, element as View);
            }
            if (e.Parent is SelectableItemsView list && list.SelectionMode != SelectionMode.None && e != list.EmptyView)
            {
                object item = e.BindingContext;
                return () =>
                {
                    if (list.SelectionMode == SelectionMode.Single) { list.SelectedItem = item; }
                    else if (!list.SelectedItems.Remove(item)) { list.SelectedItems.Add(item); }
                };
            }
        }
        return null;
    }

    static void Tapped(IEnumerable<IGestureRecognizer> recognizers, View sender)
    {
        foreach (var tap in recognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList())
        {
            SendTapped.Invoke(tap, [sender, null]);
        }
    }

    static void Press(IButton button)
    {
        button.Pressed();
        button.Released();
        button.Clicked();
    }

    /// <summary>The views a list shows for its items, made from its template once an item, as the platform's list does.</summary>
    IEnumerable<View> ItemViews(ItemsView list)
    {
        // Every item in ItemsSource gets a view, built once and kept by reference until the item
        // leaves the source. On Android a CollectionView builds views only for the items in sight
        // and rebinds them to other items as the list scrolls. Here, items that would be scrolled
        // out of view are still in the screen text and can be tapped.
        var items = list.ItemsSource?.Cast<object>().ToList() ?? [];
        if (items.Count == 0)
        {
            return list.EmptyView switch
            {
                View view => [view],
                string text => [new Label { Text = text }],
                _ => [],
            };
        }
        if (!_itemViews.TryGetValue(list, out var views)) { _itemViews[list] = views = new(ReferenceEqualityComparer.Instance); }
        foreach (object gone in views.Keys.Except(items).ToList())
        {
            list.RemoveLogicalChild(views[gone]);
            views.Remove(gone);
        }
        return items.Select(item =>
        {
            if (!views.TryGetValue(item, out View view))
            {
                DataTemplate template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                list.AddLogicalChild(view);
                views[item] = view;
            }
            return view;
        }).ToList();
    }
}
