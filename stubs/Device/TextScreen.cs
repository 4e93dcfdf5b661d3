// Stands in for the phone's screen and touch: prints the current page as numbered text and takes taps, typing and the back button from a text input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.DeviceStandIn
{
    /// <summary>
    /// Prints the app's visible page, its open dialog or its top popup as indented text, numbering
    /// each thing a command can act on, and turns commands read from the input into taps, typing,
    /// toggles, picks, swipes, drags and long presses on those numbered items. Render rebuilds the
    /// numbered list on the UI thread each time it runs, on every print and on every retry, so a
    /// number refers only to the screen last rendered. Execute runs on the UI thread through
    /// UiThread.Invoke. Print waits for the app to settle before rendering, and a command naming an
    /// item not yet shown is retried for up to five seconds.
    /// </summary>
    public sealed class TextScreen
    {
        public const string Help = "commands: look | tap N|text | type N text | toggle N | pick N option | swipe N left|right | hold N | drag N by | answer button | network on|off | " +
                                   "back | menu | refresh | sleep | resume | link [ID] URL | watch add TEXT|stats | wait S | quit";

        /// <summary>One numbered thing on the screen and what the commands do to it.</summary>
        sealed class Item
        {
            public string Text;
            public Action Tap, Toggle;
            public Action<string> Type, Pick, Swipe, Drag;
            public Action<bool> Touch;
        }

        readonly Application app;
        readonly TextReader input;
        readonly TextWriter output;
        readonly bool echo;
        readonly List<Item> items = new List<Item>();
        readonly List<string> lines = new List<string>();
        Action refresh;
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> Realised = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        public TextScreen(Application app, TextReader input, TextWriter output)
        {
            this.app = app;
            this.input = input;
            this.output = output;
            echo = !ReferenceEquals(input, Console.In) || Console.IsInputRedirected;
        }

        /// <summary>Prints the screen, then reads commands until `quit` or the end of input.</summary>
        public void Run()
        {
            Print();
            while (!DevicePlatform.QuitRequested)
            {
                if (!echo) { output.Write("> "); output.Flush(); }
                var line = input.ReadLine();
                if (line == null) break;
                line = line.Trim();
                if (line.Length == 0) continue;
                if (echo) output.WriteLine("> " + line);
                var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                var cmd = parts[0].ToLowerInvariant();
                var rest = parts.Length > 1 ? parts[1].Trim() : "";
                if (cmd == "quit" || cmd == "exit") break;
                if (cmd == "hold" && Find(rest, out var held) && held.Touch != null)
                {
                    // A long press: pressed, held past the long-press time, released.
                    DevicePlatform.Ui.Invoke(() => held.Touch(true));
                    Thread.Sleep(800);
                    DevicePlatform.Ui.Invoke(() => held.Touch(false));
                    Print();
                    continue;
                }
                if (cmd == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
                    Print();
                    continue;
                }
                string error = null;
                if (cmd == "link" && DevicePlatform.OpenLink != null)
                {
                    try { DevicePlatform.OpenLink(rest); Print(); } catch (Exception e) { output.WriteLine("? " + e.Message); }
                    continue;
                }
                if (cmd == "watch" && DevicePlatform.Watch != null)
                {
                    try { output.WriteLine("watch: " + DevicePlatform.Watch(rest)); } catch (Exception e) { output.WriteLine("? " + e.Message); }
                    continue;
                }
                void Do() { try { error = Execute(cmd, rest); } catch (Exception e) { error = e.GetType().Name + ": " + e.Message; } }
                DevicePlatform.Ui.Invoke(Do);
                // An item the app has not shown yet: the screen waits for it (at most 5 s), as a person would.
                for (var waited = 0; error != null && error.StartsWith("no such item") && waited < 5000; waited += 250)
                {
                    Thread.Sleep(250);
                    DevicePlatform.WaitSettled();
                    DevicePlatform.Ui.Invoke(() => { Render(); Do(); });
                }
                if (error != null) output.WriteLine("? " + error);
                else Print(cmd == "look");
                output.Flush();
            }
            output.Flush();
        }

        static readonly System.Text.RegularExpressions.Regex Digits = new System.Text.RegularExpressions.Regex("[0-9]+");

        /// <summary>Waits for the app to settle and prints what the screen shows; steady (`look`) also waits for the
        /// screen to stay the same but for its numbers over a settle time (at most ten times), so work that ends late still shows.</summary>
        public void Print(bool steady = false)
        {
            DevicePlatform.WaitSettled();
            // Pages the app changed off the UI thread are sent Appearing after the next piece of work there: run one and let it settle.
            for (var i = 0; i < 10 && DevicePlatform.Ui.Invoke(DevicePlatform.PagesChanged); i++)
                DevicePlatform.WaitSettled();
            var screen = DevicePlatform.Ui.Invoke(Render);
            for (var i = 0; steady && i < 10; i++)
            {
                Thread.Sleep(DevicePlatform.Settle);
                DevicePlatform.WaitSettled();
                var again = DevicePlatform.Ui.Invoke(Render);
                var same = Digits.Replace(again, "0") == Digits.Replace(screen, "0"); // a running clock alone is steady
                screen = again;
                if (same) break;
            }
            output.Write(DevicePlatform.Ui.Invoke(() =>
            {
                var notices = string.Concat(DevicePlatform.Notices.Select(n => "! " + n + Environment.NewLine));
                DevicePlatform.Notices.Clear();
                return notices + screen;
            }));
            output.Flush();
        }

        string Execute(string cmd, string rest)
        {
            var arg = rest.Split(' ', 2);
            string Second() => arg.Length > 1 ? arg[1] : "";
            switch (cmd)
            {
                case "look": return null;
                case "help": return Help;
                case "back": Back(); return null;
                case "sleep": app.SendSleep(); return null;
                case "resume": app.SendResume(); return null;
                case "refresh": return Act(refresh, "refresh anything here");
                case "menu":
                    var flyout = DevicePlatform.VisiblePages(app).OfType<FlyoutPage>().LastOrDefault();
                    return Act(flyout == null ? null : () => flyout.IsPresented = !flyout.IsPresented, "open a menu here");
                case "answer":
                    if (DevicePlatform.Dialogs.Count == 0) return "no dialog is open";
                    return Find(rest, out var b) ? Act(b.Tap, "answer") : "no such button: " + rest;
                case "tap": return Find(rest, out var t) ? Act(t.Tap, "tap") : "no such item: " + rest;
                case "toggle": return Find(arg[0], out var g) ? Act(g.Toggle, "toggle") : "no such item: " + arg[0];
                case "type": return Find(arg[0], out var e) ? Act(e.Type == null ? null : () => e.Type(Second()), "type into") : "no such item: " + arg[0];
                case "pick": return Find(arg[0], out var p) ? Act(p.Pick == null ? null : () => p.Pick(Second()), "pick from") : "no such item: " + arg[0];
                case "network": Xamarin.Essentials.Connectivity.NetworkAccess = rest == "off" ? Xamarin.Essentials.NetworkAccess.None : Xamarin.Essentials.NetworkAccess.Internet; return null;
                case "drag": return Find(arg[0], out var d) ? Act(d.Drag == null ? null : () => d.Drag(Second()), "drag") : "no such item: " + arg[0];
                case "hold": return Find(rest, out _) ? "cannot hold that" : "no such item: " + rest;
                case "swipe": return Find(arg[0], out var w) ? Act(w.Swipe == null ? null : () => w.Swipe(Second()), "swipe") : "no such item: " + arg[0];
                default: return "unknown command. " + Help;
            }
        }

        static string Act(Action a, string verb)
        {
            if (a == null) return "cannot " + verb + " that";
            a();
            return null;
        }

        bool Find(string key, out Item item)
        {
            if (int.TryParse(key, out var n)) return (item = n >= 1 && n <= items.Count ? items[n - 1] : null) != null;
            item = items.FirstOrDefault(i => string.Equals(i.Text, key, StringComparison.OrdinalIgnoreCase))
                     ?? items.FirstOrDefault(i => key.Length > 0 && i.Text.Contains(key, StringComparison.OrdinalIgnoreCase));
            return item != null;
        }

        /// <summary>The phone's back button: closes a dialog, a popup or the menu, else the top page handles it
        /// (NavigationPage pops); an unhandled back on a modal page pops the modal.</summary>
        void Back()
        {
            if (DevicePlatform.Dialogs.Count > 0) { Answer(DevicePlatform.Dialogs.Last(), null); return; }
            var popup = DevicePlatform.PopupStack().LastOrDefault();
            if (popup != null) { if (!popup.SendBackButtonPressed()) _ = DevicePlatform.PopPopupAsync(); return; }
            var flyout = DevicePlatform.VisiblePages(app).OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (flyout != null) { flyout.IsPresented = false; return; }
            var root = app.MainPage;
            var modal = root?.Navigation.ModalStack.LastOrDefault();
            if ((modal ?? root).SendBackButtonPressed()) return;
            if (modal != null) _ = root.Navigation.PopModalAsync();
            else DevicePlatform.Notices.Add("back on the first page: a phone would put the app in the background (try `sleep`)");
        }

        static void Answer(object dialog, string button)
        {
            DevicePlatform.Dialogs.Remove(dialog);
            switch (dialog)
            {
                case AlertArguments a: a.SetResult(button != null && button == a.Accept); break;
                case ActionSheetArguments s: s.SetResult(button ?? s.Cancel); break;
                case PromptArguments p: p.SetResult(button == p.Accept ? PromptText.GetValueOrDefault(p, p.InitialValue ?? "") : null); break;
                case IList<MenuItem> actions: (actions.FirstOrDefault(m => m.Text == button) as IMenuItemController)?.Activate(); break;
            }
        }

        static readonly Dictionary<PromptArguments, string> PromptText = new Dictionary<PromptArguments, string>();

        string Render()
        {
            items.Clear();
            lines.Clear();
            refresh = null;
            var pages = DevicePlatform.VisiblePages(app);
            var flyout = pages.OfType<FlyoutPage>().LastOrDefault();
            var page = flyout != null && flyout.IsPresented ? flyout.Flyout : pages.LastOrDefault();
            var popup = DevicePlatform.PopupStack().LastOrDefault();
            if (page == null) { lines.Add("== (no page) =="); return Flush(); }
            lines.Add($"== {Title(pages, page)} [{page.GetType().Name}]{(page.IsBusy ? " (busy)" : "")} ==");
            if (DevicePlatform.Dialogs.Count > 0) RenderDialog(DevicePlatform.Dialogs.Last());
            else if (popup != null)
            {
                lines.Add($"-- popup [{popup.GetType().Name}] --");
                Walk(popup, 0, true);
            }
            else
            {
                var bar = pages.TakeWhile(p => p != page).Append(page).SelectMany(p => p.ToolbarItems).Where(t => t.IsEnabled).ToList();
                if (bar.Count > 0)
                    lines.Add("toolbar: " + string.Join("  ", bar.Select(t => $"[{Add(new Item { Text = t.Text, Tap = ((IMenuItemController)t).Activate })}] {t.Text}")));
                Walk(NavigationPage.GetTitleView(page), 0, true);
                Walk(page, 0, true);
            }
            var keys = new List<string>();
            var modal = app.MainPage?.Navigation.ModalStack.Count > 0;
            if (modal || pages.OfType<NavigationPage>().Any(n => n.StackDepth > 1) || flyout?.IsPresented == true) keys.Add("back");
            if (flyout != null) keys.Add(flyout.IsPresented ? "menu (close)" : "menu");
            if (refresh != null) keys.Add("refresh");
            if (keys.Count > 0) lines.Add("(" + string.Join(", ", keys) + ")");
            return Flush();
        }

        string Flush() => string.Join(Environment.NewLine, lines) + Environment.NewLine + Environment.NewLine;

        static string Title(List<Page> pages, Page page)
        {
            var t = page.Title;
            foreach (var p in pages) if (!string.IsNullOrEmpty(p.Title) && (p == page || string.IsNullOrEmpty(t))) t = p.Title;
            return string.IsNullOrEmpty(t) ? "(untitled)" : t;
        }

        int Add(Item item) { items.Add(item); return items.Count; }
        void Line(int depth, string text) => lines.Add(new string(' ', 2 * depth) + text);
        void Numbered(int depth, Item item, string text) => Line(depth, $"[{Add(item)}] {text}");

        void RenderDialog(object dialog)
        {
            void Buttons(params string[] names)
            {
                var shown = names.Where(b => !string.IsNullOrEmpty(b))
                    .Select(b => $"[{Add(new Item { Text = b, Tap = () => Answer(dialog, b) })}] {b}");
                lines.Add(string.Join("  ", shown));
            }
            switch (dialog)
            {
                case AlertArguments a:
                    lines.Add($"-- alert: {a.Title} --");
                    if (!string.IsNullOrEmpty(a.Message)) lines.Add(a.Message);
                    Buttons(a.Accept, a.Cancel);
                    break;
                case ActionSheetArguments s:
                    lines.Add($"-- choose: {s.Title} --");
                    foreach (var b in new[] { s.Destruction }.Concat(s.Buttons ?? Enumerable.Empty<string>()).Append(s.Cancel).Where(b => b != null))
                        Numbered(0, new Item { Text = b, Tap = () => Answer(dialog, b) }, b);
                    break;
                case PromptArguments p:
                    lines.Add($"-- prompt: {p.Title} --");
                    if (!string.IsNullOrEmpty(p.Message)) lines.Add(p.Message);
                    var text = PromptText.GetValueOrDefault(p, p.InitialValue ?? "");
                    Numbered(0, new Item { Text = text, Type = v => PromptText[p] = v }, $"entry \"{text}\"{Hint(p.Placeholder)}");
                    Buttons(p.Accept, p.Cancel);
                    break;
                case IList<MenuItem> actions:
                    lines.Add("-- actions --");
                    foreach (var m in actions)
                        Numbered(0, new Item { Text = m.Text, Tap = () => Answer(dialog, m.Text) }, m.Text);
                    break;
            }
        }

        static string Hint(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" ({placeholder})";

        static string Texts(Element e) => e switch
        {
            null => "",
            Label l => LabelText(l),
            Button b => b.Text ?? "",
            _ => string.Join(" | ", ((IElementController)e).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible && v.Opacity > 0)
                .Select(Texts).Where(s => s.Length > 0))
        };

        /// <summary>An icon-font text (no letter or digit) is shown by the element's AutomationId.</summary>
        static string Name(string text, Element e) => (text ?? "").Any(char.IsLetterOrDigit) || string.IsNullOrEmpty(e.AutomationId) ? text ?? "" : e.AutomationId;

        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text ?? "";

        static bool Tappable(View v, out Action tap)
        {
            var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var touch = DevicePlatform.Touch(v);
            // Every tap recognizer on the view fires once, whatever its NumberOfTapsRequired,
            // whereas on a phone a recognizer that needs two taps fires only on a double tap.
            tap = taps.Count > 0 ? () => taps.ForEach(t => t.SendTapped(v)) : touch == null ? null : () => { touch(true); touch(false); };
            return tap != null;
        }

        /// <summary>Prints an element and what it holds. Labels are left out where a row or tappable area above
        /// already shows their text (labels == false).</summary>
        void Walk(Element e, int depth, bool labels)
        {
            if (e == null) return;
            if (e is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0 && !(e is Page))) return; // hidden or faded out
            var off = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
            Action<BindableProperty, object> set = (p, v) => ((IElementController)e).SetValueFromRenderer(p, v);
            switch (e)
            {
                case ContentPage cp: Walk(cp.Content, depth, labels); return;
                case Page p when !(p is ContentPage): return; // container pages are shown through VisiblePages
                case Label l:
                    var lt = Name(LabelText(l), l);
                    if (Tappable(l, out var tapLabel)) Numbered(depth, new Item { Text = lt, Tap = tapLabel }, lt + " (tap)");
                    else if (labels && lt.Length > 0) Line(depth, lt);
                    return;
                case Entry en:
                    var shown = en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text;
                    // Typing sets the whole text in one change, so TextChanged fires once for it,
                    // whereas a phone keyboard raises it for each keystroke; the same holds for
                    // the search bar and editor below.
                    Numbered(depth, new Item { Text = en.Placeholder ?? "", Type = v => set(Entry.TextProperty, v), Tap = en.SendCompleted },
                        $"{(en.IsPassword ? "password" : "entry")} \"{shown}\"{Hint(en.Placeholder)}{off}");
                    return;
                case SearchBar sb:
                    Numbered(depth, new Item { Text = sb.Placeholder ?? "", Type = v => set(SearchBar.TextProperty, v), Tap = sb.OnSearchButtonPressed },
                        $"search \"{sb.Text}\"{Hint(sb.Placeholder)}{off}");
                    return;
                case Editor ed:
                    Numbered(depth, new Item { Text = ed.Placeholder ?? "", Type = v => set(Editor.TextProperty, v) }, $"editor \"{ed.Text}\"{Hint(ed.Placeholder)}{off}");
                    return;
                case Button b:
                    // A tap here raises only Clicked, whereas on a phone the button's renderer
                    // also raises Pressed as the finger goes down and Released as it lifts.
                    Numbered(depth, new Item { Text = Name(b.Text, b), Tap = b.IsEnabled ? b.SendClicked : null }, $"button {Name(b.Text, b)}{off}");
                    return;
                case ImageButton ib:
                    Numbered(depth, new Item { Text = ib.Source?.ToString() ?? "", Tap = ib.IsEnabled ? ib.SendClicked : null }, $"image button {ib.Source}{off}");
                    return;
                case Switch sw:
                    Numbered(depth, new Item { Text = "switch", Toggle = () => set(Switch.IsToggledProperty, !sw.IsToggled) }, $"switch {(sw.IsToggled ? "on" : "off")}{off}");
                    return;
                case CheckBox cb:
                    Numbered(depth, new Item { Text = "checkbox", Toggle = () => set(CheckBox.IsCheckedProperty, !cb.IsChecked) }, $"checkbox [{(cb.IsChecked ? "x" : " ")}]{off}");
                    return;
                case Picker pk:
                    var opts = pk.Items.ToList();
                    Numbered(depth, new Item
                    {
                        Text = pk.Title ?? "",
                        Pick = v => set(Picker.SelectedIndexProperty, int.TryParse(v, out var i) && i >= 1 && i <= opts.Count ? i - 1
                            : opts.FindIndex(o => string.Equals(o, v, StringComparison.OrdinalIgnoreCase)) is var k && k >= 0 ? k
                            : throw new ArgumentException("no such option: " + v))
                    }, $"picker {pk.Title}: {(pk.SelectedIndex >= 0 && pk.SelectedIndex < opts.Count ? opts[pk.SelectedIndex] : "(none)")}  {{{string.Join(" | ", opts)}}}{off}");
                    return;
                case DatePicker dp:
                    Numbered(depth, new Item { Text = "date", Type = v => set(DatePicker.DateProperty, DateTime.Parse(v, CultureInfo.InvariantCulture).Date) },
                        $"date {dp.Date:yyyy-MM-dd}{off}");
                    return;
                case TimePicker tp:
                    Numbered(depth, new Item { Text = "time", Type = v => set(TimePicker.TimeProperty, TimeSpan.Parse(v, CultureInfo.InvariantCulture)) },
                        $"time {tp.Time:hh\\:mm}{off}");
                    return;
                case ListView lv:
                    if (lv.IsPullToRefreshEnabled && lv.IsEnabled) refresh ??= lv.BeginRefresh;
                    if (lv.IsRefreshing) Line(depth, "(refreshing)");
                    ITemplatedItemsList<Cell> rows = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    if (lv.IsGroupingEnabled)
                        for (var g = 0; g < rows.Count; g++)
                        {
                            var group = rows.GetGroup(g);
                            Line(depth, "# " + CellText(group.HeaderContent));
                            for (var i = 0; i < group.Count; i++) Row(lv, group[i], g, i, depth);
                        }
                    else
                        for (var i = 0; i < rows.Count; i++) Row(lv, rows[i], -1, i, depth);
                    if (rows.Count == 0) Line(depth, "(no rows)");
                    return;
                case TableView tv: // each section's title, then its cells; a tap selects the row as a renderer does
                    var model = ((ITableViewController)tv).Model;
                    for (var s = 0; s < model.GetSectionCount(); s++)
                    {
                        Line(depth, "# " + model.GetSectionTitle(s));
                        for (var r = 0; r < model.GetRowCount(s); r++)
                        {
                            var (sec, row, cell) = (s, r, model.GetCell(s, r));
                            Numbered(depth, new Item { Text = CellText(cell), Tap = cell.IsEnabled ? () => model.RowSelected(sec, row) : null },
                                "row: " + CellText(cell) + (cell.IsEnabled ? "" : " (disabled)"));
                        }
                    }
                    return;
                case ItemsView iv:
                    Collection(iv, depth);
                    return;
                case WebView wv:
                    Line(depth, "web page: " + DevicePlatform.WebText(wv));
                    return;
                case RefreshView rv:
                    if (rv.IsEnabled) refresh ??= () => rv.IsRefreshing = true;
                    if (rv.IsRefreshing) Line(depth, "(refreshing)");
                    break;
            }
            if (e is View view && Tappable(view, out var tap))
            {
                Numbered(depth, new Item { Text = Texts(view), Tap = tap, Touch = DevicePlatform.Touch(view) }, $"tap: {Texts(view)}");
                labels = false;
                depth++;
            }
            else if (e is View pv && pv.GestureRecognizers.OfType<PanGestureRecognizer>().ToList() is var pans && pans.Count > 0)
            {
                // A sideways drag by a number of the view's own widths (negative: to the left; its requested width where not laid out).
                Action<string> drag = by => pans.ForEach(p =>
                {
                    // The drag is one PanStarted, a single Running update carrying the whole
                    // offset, and one PanCompleted, whereas a phone sends a stream of Running
                    // updates as the finger moves.
                    p.SendPanStarted(pv, 1);
                    p.SendPan(pv, double.Parse(by, CultureInfo.InvariantCulture) * (pv.Width > 0 ? pv.Width : pv.WidthRequest), 0, 1);
                    p.SendPanCompleted(pv, 1);
                });
                Numbered(depth, new Item { Text = Texts(pv), Drag = drag }, $"drag: {Texts(pv)}");
                labels = false;
                depth++;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) if (child != null) Walk(child, depth, labels);
        }

        static string CellText(Cell c) => c switch
        {
            null => "",
            TextCell t => string.IsNullOrEmpty(t.Detail) ? t.Text : t.Text + " | " + t.Detail,
            ViewCell v => Texts(v.View),
            EntryCell en => $"{en.Label} \"{en.Text}\"",
            _ => c.ToString()
        };

        void Row(ListView lv, Cell cell, int group, int index, int depth)
        {
            Action tap = group < 0 ? () => lv.NotifyRowTapped(index, cell) : () => lv.NotifyRowTapped(group, index, cell);
            var text = CellText(cell);
            // A long press on a row with context actions shows them, as a phone does.
            var item = new Item { Text = text, Tap = tap, Type = cell is EntryCell ec ? v => ec.Text = v : null,
                Touch = cell.HasContextActions ? pressed => { if (!pressed) DevicePlatform.Dialogs.Add(cell.ContextActions); } : null };
            Numbered(depth, item, "row: " + text + (cell.BindingContext != null && Equals(cell.BindingContext, lv.SelectedItem) ? " (selected)" : "") + (cell.HasContextActions ? " (hold)" : ""));
            if (cell is ViewCell vc && vc.View != null) Walk(vc.View, depth + 1, false);
        }

        /// <summary>CollectionView/CarouselView: renderers would realise the items; here each is built from
        /// ItemTemplate once and kept while its item stays in ItemsSource.</summary>
        void Collection(ItemsView iv, int depth)
        {
            var cache = Realised.GetOrCreateValue(iv);
            var grouped = iv is GroupableItemsView gv && gv.IsGrouped ? gv : null;
            // A grouped view shows each group's header, then the group's items.
            var entries = new List<(object Item, DataTemplate Template, bool Header)>();
            foreach (var o in iv.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (grouped == null) { entries.Add((o, iv.ItemTemplate, false)); continue; }
                entries.Add((o, grouped.GroupHeaderTemplate, true));
                if (o is System.Collections.IEnumerable members) foreach (var m in members) entries.Add((m, iv.ItemTemplate, false));
            }
            var source = entries.Select(x => x.Item).ToList();
            foreach (var gone in cache.Keys.Where(k => !source.Contains(k)).ToList()) { iv.RemoveLogicalChild(cache[gone]); cache.Remove(gone); }
            if (entries.Count(x => !x.Header) == 0) Line(depth, "(no items)" + (iv.EmptyView is string s ? " " + s : ""));
            foreach (var (item, itemTemplate, header) in entries)
            {
                if (!cache.TryGetValue(item, out var view))
                {
                    var template = itemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, iv) : itemTemplate;
                    var content = template?.CreateContent();
                    view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = header ? "" : item?.ToString() };
                    view.BindingContext = item;
                    iv.AddLogicalChild(view);
                    cache[item] = view;
                }
                if (header)
                {
                    Line(depth, "# " + Texts(view));
                    Walk(view, depth + 1, false);
                    continue;
                }
                Action tap = null;
                var own = Tappable(view, out var t);
                if (iv is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None) tap = own ? () => { sv.SelectedItem = item; t(); } : () => sv.SelectedItem = item;
                else if (own) tap = t;
                var selected = iv is SelectableItemsView si && (Equals(si.SelectedItem, item) || si.SelectedItems?.Contains(item) == true);
                var swipes = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().ToList();
                Action<string> swipe = swipes.Count == 0 ? null : d => { var dir = Enum.Parse<SwipeDirection>(d, true); swipes.Where(r => r.Direction.HasFlag(dir)).ToList().ForEach(r => r.SendSwiped(view, dir)); };
                Numbered(depth, new Item { Text = Texts(view), Tap = tap, Swipe = swipe }, "item: " + Texts(view) + (selected ? " (selected)" : "") + (swipe != null ? " (swipe)" : ""));
                if (own) foreach (var child in ((IElementController)view).LogicalChildren.ToList()) Walk(child, depth + 1, false);
                else Walk(view, depth + 1, false);
            }
        }
    }
}
