// Stands in for the Xamarin.Forms Android platform's part in showing pages (renderers, the dialogs,
// Appearing/Disappearing, the back button) and for the person touching the phone: it reads the shown
// page as text and drives its controls. Used by the console front-end and, in-process, by the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradeVo.Host
{
    /// <summary>An open DisplayAlert / DisplayActionSheet / DisplayPromptAsync, waiting for its answer.</summary>
    public sealed class HostDialog
    {
        public string Kind { get; internal set; }   // "alert", "actionsheet" or "prompt"
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }
        public string Destruction { get; internal set; }
        public IReadOnlyList<string> Buttons { get; internal set; } = new string[0];
        public string InitialValue { get; internal set; }
        internal Action<string> Resolve;

        /// <summary>The choices a person can press, in the order shown.</summary>
        public IEnumerable<string> Choices =>
            (Kind == "actionsheet" ? Buttons.Concat(new[] { Destruction, Cancel }) : new[] { Accept, Cancel }).Where(c => c != null);

        public override string ToString() =>
            $"[{Kind}] {Title}" + (string.IsNullOrEmpty(Message) ? "" : $": {Message}") +
            (Kind == "prompt" ? $" (text{(string.IsNullOrEmpty(InitialValue) ? "" : ", was \"" + InitialValue + "\"")})" : "") +
            " {" + string.Join(" | ", Choices) + "}";
    }

    public sealed partial class FormsHost
    {
        public static FormsHost Current { get; private set; }

        public UiDispatcher Ui { get; }
        public TextWriter Log { get; set; } = Console.Out;
        /// <summary>Longest wait of Pump.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
        /// <summary>How long nothing must run before Pump calls the app idle.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(150);
        /// <summary>Every Device.OpenUri (tel:, mailto:, maps, web pages), in order.</summary>
        public List<Uri> OpenedUris { get; } = new List<Uri>();
        /// <summary>What the app threw on the UI thread (async void handlers included).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();
        public bool QuitRequested { get; private set; }
        public Application App => Application.Current;

        readonly List<HostDialog> _dialogs = new List<HostDialog>();
        List<Page> _shown = new List<Page>();
        readonly ConditionalWeakTable<WebView, WebViewSource> _webShown = new ConditionalWeakTable<WebView, WebViewSource>();

        /// <summary>Sets up the platform once per process (Device.PlatformServices is static) and returns the host.</summary>
        public static FormsHost Init() => Current ?? (Current = new FormsHost());

        FormsHost()
        {
            Ui = new UiDispatcher();
            Ui.OnError = e => { lock (Errors) Errors.Add(e); Log.WriteLine("! app error: " + e); };
            Ui.AfterEach = Sync;
            Device.PlatformServices = new HostPlatformServices(Ui, uri =>
            {
                lock (OpenedUris) OpenedUris.Add(uri);
                Log.WriteLine("open uri: " + uri);
            }, () => QuitRequested = true);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Ticker.SetDefault(new HostTicker(Ui));
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            RegisterAppServices();
        }

        /// <summary>Shows the dialogs that pages ask for through MessagingCenter, as the device's platform does (from Start on).</summary>
        void SubscribeDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) => Open(page, new HostDialog
            {
                Kind = "alert", Title = a.Title, Message = a.Message, Accept = a.Accept, Cancel = a.Cancel,
                Resolve = text => a.SetResult(a.Accept != null && text == a.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) => Open(page, new HostDialog
            {
                Kind = "actionsheet", Title = a.Title, Cancel = a.Cancel, Destruction = a.Destruction,
                Buttons = (a.Buttons ?? Enumerable.Empty<string>()).ToList(),
                Resolve = text => a.SetResult(text)
            }));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) => Open(page, new HostDialog
            {
                Kind = "prompt", Title = a.Title, Message = a.Message, Accept = a.Accept, Cancel = a.Cancel, InitialValue = a.InitialValue,
                Resolve = text => a.SetResult(text)
            }));
        }

        /// <summary>Registers the app's own platform interfaces (HostServices.cs).</summary>
        partial void RegisterAppServices();

        void Open(Page page, HostDialog dialog)
        {
            // As on the device, a page that is no longer shown by the running app (a page of an app that was
            // restarted, or one popped off) shows no dialog.
            Element top = page;
            while (top.Parent != null) top = top.Parent;
            if (top != App && !(App?.MainPage?.Navigation.ModalStack.Contains(top) ?? false)) return;
            lock (_dialogs) _dialogs.Add(dialog);
        }

        // ---------------------------------------------------------------- running

        /// <summary>Creates the app on the UI thread, starts it (OnStart) and pumps.</summary>
        public Application Start(Func<Application> create)
        {
            lock (_dialogs) _dialogs.Clear();
            // A new process: the push library holds no handlers of an app started before, nor MessagingCenter its pages.
            Push.PushNotification.Current.Reset();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            SubscribeDialogs();
            // The UI thread has the device's culture, as on the phone: bindings write dates and amounts with it.
            Ui.Invoke(() => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = Plugin.Multilingual.CrossMultilingual.Current.DeviceCultureInfo);
            Ui.Invoke(() => { _shown = new List<Page>(); create().SendStart(); });
            Pump();
            return App;
        }

        /// <summary>Runs the UI thread until it is idle (the app waits on nothing but a person). False on timeout.</summary>
        public bool Pump(TimeSpan? timeout = null)
        {
            bool idle = Ui.WaitIdle(timeout ?? Timeout, Quiet);
            // A WebView loads at once: raise Navigating/Navigated for a source not yet reported.
            if (Ui.Invoke(NavigateWebViews)) idle = Ui.WaitIdle(timeout ?? Timeout, Quiet);
            // A notification that started the app is handed over once the tabs show (HostPush.cs).
            if (Ui.Invoke(DeliverPendingOpen)) idle = Ui.WaitIdle(timeout ?? Timeout, Quiet);
            return idle;
        }

        /// <summary>Runs an action on the UI thread, then pumps.</summary>
        public void Run(Action action)
        {
            Ui.Invoke(action);
            Pump();
        }

        public T Run<T>(Func<T> f)
        {
            var result = Ui.Invoke(f);
            Pump();
            return result;
        }

        public void Sleep() => Run(() => App.SendSleep());
        public void Resume() => Run(() => App.SendResume());

        // ---------------------------------------------------------------- pages

        /// <summary>The page a person sees: through MainPage (or the top modal page), the side menu when
        /// it is open, the flyout's Detail, the NavigationPage's CurrentPage and the TabbedPage's CurrentPage.</summary>
        public Page CurrentPage => Ui.Invoke(() => Chain().LastOrDefault());

        /// <summary>The open dialogs, oldest first; Dialog is the one Answer answers.</summary>
        public IReadOnlyList<HostDialog> Dialogs { get { lock (_dialogs) return _dialogs.ToList(); } }
        public HostDialog Dialog { get { lock (_dialogs) return _dialogs.FirstOrDefault(); } }

        Page Top()
        {
            var app = Application.Current;
            if (app == null) return null;
            var modal = app.NavigationProxy.ModalStack;
            return modal.Count > 0 ? modal[modal.Count - 1] : app.MainPage;
        }

        static Page Inner(Page page, bool menu)
        {
            switch (page)
            {
#pragma warning disable CS0618 // MasterDetailPage is what the app uses
                case MasterDetailPage md: return menu && md.IsPresented ? md.Master : md.Detail;
#pragma warning restore CS0618
                case FlyoutPage f: return menu && f.IsPresented ? f.Flyout : f.Detail;
                case NavigationPage n: return n.CurrentPage;
                case MultiPage<Page> m: return m.CurrentPage;
                default: return null;
            }
        }

        /// <summary>The pages from the top page down to the current one.</summary>
        List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var p = Top(); p != null; p = Inner(p, true)) chain.Add(p);
            return chain;
        }

        /// <summary>Every page the app holds (for the dialogs to reach the host, as renderers would allow).</summary>
        IEnumerable<Page> Tree(Page page)
        {
            if (page == null) yield break;
            yield return page;
            IEnumerable<Page> kids;
            switch (page)
            {
#pragma warning disable CS0618
                case MasterDetailPage md: kids = new[] { md.Master, md.Detail }; break;
#pragma warning restore CS0618
                case FlyoutPage f: kids = new[] { f.Flyout, f.Detail }; break;
                case NavigationPage n: kids = ((INavigationPageController)n).Pages.ToList(); break;
                case MultiPage<Page> m: kids = m.Children.ToList(); break;
                default: kids = Enumerable.Empty<Page>(); break;
            }
            foreach (var k in kids)
                foreach (var p in Tree(k)) yield return p;
        }

        /// <summary>The pages on screen: the top page, its side menu, and down to the current page.</summary>
        List<Page> Shown()
        {
            var list = new List<Page>();
            void Add(Page p)
            {
                if (p == null || list.Contains(p)) return;
                list.Add(p);
#pragma warning disable CS0618
                if (p is MasterDetailPage md) Add(md.Master);
#pragma warning restore CS0618
                if (p is FlyoutPage f) Add(f.Flyout);
                Add(Inner(p, false));
            }
            Add(Top());
            return list;
        }

        /// <summary>After each UI work item: platform-enable every page (queued dialogs are then sent) and
        /// raise Disappearing/Appearing for the pages that left/came on screen.</summary>
        void Sync()
        {
            for (int round = 0; round < 10; round++)
            {
                var app = Application.Current;
                if (app?.MainPage == null) return;
                foreach (var p in new[] { app.MainPage }.Concat(app.NavigationProxy.ModalStack).SelectMany(Tree).ToList())
                    if (!p.IsPlatformEnabled) p.IsPlatformEnabled = true;
                var now = Shown();
                var gone = _shown.Where(p => !now.Contains(p)).Reverse().ToList();
                var come = now.Where(p => !_shown.Contains(p)).ToList();
                _shown = now;
                if (gone.Count == 0 && come.Count == 0) return;
                foreach (var p in gone) Guard(p.SendDisappearing);
                foreach (var p in come) Guard(p.SendAppearing);
            }
        }

        void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Ui.OnError(e); }
        }

        bool NavigateWebViews()
        {
            bool any = false;
            var page = Chain().LastOrDefault();
            if (page == null) return false;
            foreach (var wv in Walk(page).OfType<WebView>())
            {
                var source = wv.Source;
                if (source == null || (_webShown.TryGetValue(wv, out var done) && done == source)) continue;
                _webShown.AddOrUpdate(wv, source);
                string url = source is UrlWebViewSource u ? u.Url : "about:blank";
                var controller = (IWebViewController)wv;
                Guard(() => controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url)));
                Guard(() => controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success)));
                any = true;
            }
            return any;
        }

        // ---------------------------------------------------------------- the visual tree

        /// <summary>The visible elements under e, in order (list rows and their views included).</summary>
        IEnumerable<Element> Walk(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible) yield break;
            yield return e;
            foreach (var child in Children(e))
                foreach (var d in Walk(child)) yield return d;
        }

        IEnumerable<Element> Children(Element e)
        {
            switch (e)
            {
                case ListView lv:
                    return new[] { lv.Header as Element }.Concat(Rows(lv).Select(r => r.View)).Concat(new[] { lv.Footer as Element }).Where(x => x != null).ToList();
                case ItemsView iv:
                    return ItemViews(iv).Select(r => (Element)r.View).ToList();
                default:
                    return ((IElementController)e).LogicalChildren.ToList();
            }
        }

        sealed class Row
        {
            public Element View;   // the row's view (a TextCell stands for itself)
            public Cell Cell;
            public object Item;
            public int Group, Index;
            public bool Header;
        }

        /// <summary>A ListView's rows as the platform would show them: cells from its templated items.
        /// A FlowListView's columns count as rows, so each item is one row.</summary>
        List<Row> Rows(ListView lv)
        {
            var rows = new List<Row>();
            var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            void AddCell(Cell cell, int g, int i, bool header)
            {
                if (cell == null) return;
                var view = cell is ViewCell vc ? (Element)vc.View : cell;
                if (!header && lv.GetType().GetProperty("FlowItemsSource") != null && view is Grid grid)
                {
                    foreach (var col in grid.Children)
                        rows.Add(new Row { View = col, Cell = cell, Item = col.BindingContext, Group = g, Index = i });
                    return;
                }
                if (view != null) rows.Add(new Row { View = view, Cell = cell, Item = cell.BindingContext, Group = g, Index = i, Header = header });
            }
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    AddCell(group.HeaderContent, g, -1, true);
                    for (int i = 0; i < group.Count; i++) AddCell(group[i], g, i, false);
                }
            }
            else
                for (int i = 0; i < items.Count; i++) AddCell(items[i], 0, i, false);
            return rows;
        }

        readonly ConditionalWeakTable<ItemsView, List<Row>> _itemViews = new ConditionalWeakTable<ItemsView, List<Row>>();

        /// <summary>A CollectionView/CarouselView's items, each made from its ItemTemplate (kept while the source holds the same items).</summary>
        List<Row> ItemViews(ItemsView iv)
        {
            var source = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (_itemViews.TryGetValue(iv, out var cached) && cached.Select(r => r.Item).SequenceEqual(source)) return cached;
            var rows = new List<Row>();
            for (int i = 0; i < source.Count; i++)
            {
                var item = source[i];
                var template = iv.ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, iv) : iv.ItemTemplate;
                var content = template?.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                view.Parent = iv;
                rows.Add(new Row { View = view, Item = item, Index = i });
            }
            _itemViews.AddOrUpdate(iv, rows);
            return rows;
        }

        static string NameOf(Element e)
        {
            if (!string.IsNullOrEmpty(e.StyleId)) return e.StyleId;
            for (var p = e; p != null; p = p.Parent)
                if (NameScope.GetNameScope(p) is NameScope scope)
                {
                    var names = (Dictionary<object, string>)typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scope);
                    if (names.TryGetValue(e, out var name)) return name;
                }
            // Pages built in C# keep their controls in fields: the field's name stands for x:Name.
            for (var p = e.Parent; p != null; p = p.Parent)
                if (p is Page)
                    return p.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .FirstOrDefault(f => !f.FieldType.IsValueType && ReferenceEquals(f.GetValue(p), e))?.Name;
            return null;
        }

        static string LabelText(Label l) =>
            l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        /// <summary>The texts a person reads inside e, joined.</summary>
        string Texts(Element e)
        {
            var parts = new List<string>();
            foreach (var x in Walk(e))
            {
                string t = null;
                switch (x)
                {
                    case Label l: t = LabelText(l); break;
                    case Button b: t = b.Text; break;
                    case Entry en: t = en.Text; break;
                    case Editor ed: t = ed.Text; break;
                    case TextCell tc: t = string.Join(" | ", new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s))); break;
                    case Switch sw: t = sw.IsToggled ? "[on]" : "[off]"; break;
                    case CheckBox cb: t = cb.IsChecked ? "[x]" : "[ ]"; break;
                }
                if (!string.IsNullOrWhiteSpace(t)) parts.Add(t.Trim().Replace("\n", " / "));
            }
            return string.Join(" | ", parts);
        }

        static bool Tappable(Element e) =>
            e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        // ---------------------------------------------------------------- describe

        /// <summary>The page as text: title, tabs, toolbar items, then its controls in order.</summary>
        public string Describe(Page page = null) => Ui.Invoke(() =>
        {
            var chain = Chain();
            page = page ?? chain.LastOrDefault();
            var sb = new StringBuilder();
            if (page == null) return "(no page)";
            sb.Append("== ").Append(page.GetType().Name);
            if (!string.IsNullOrEmpty(page.Title)) sb.Append(" \"").Append(page.Title).Append('"');
            if (page.IsBusy) sb.Append(" (busy)");
            sb.AppendLine(" ==");
            var tabs = chain.OfType<MultiPage<Page>>().LastOrDefault();
            if (tabs != null)
                sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? $"*{c.Title}*" : c.Title)));
            var tools = chain.SelectMany(p => p.ToolbarItems).Where(t => t.IsEnabled).Select(t => t.Text).ToList();
            if (tools.Count > 0) sb.AppendLine("toolbar: " + string.Join(" | ", tools));
            DescribeTree(page, sb, "", false);
            return sb.ToString().TrimEnd();
        });

        void DescribeTree(Element e, StringBuilder sb, string indent, bool inTap)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            string name = NameOf(e);
            string Name() => name == null ? "" : " " + name;
            void Line(string kind, string text) => sb.Append(indent).Append(kind).Append(Name()).Append(": ").AppendLine(text);
            string Off(VisualElement v) => v.IsEnabled ? "" : " (disabled)";
            switch (e)
            {
                case Label l:
                    if (!inTap && !string.IsNullOrWhiteSpace(LabelText(l))) Line("label", LabelText(l).Trim().Replace("\n", " / "));
                    return;
                case Button b: Line("button", b.Text + Off(b)); return;
                case ImageButton ib: Line("button", "(image)" + Off(ib)); return;
                case Entry en: Line("entry", $"\"{en.Text}\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" [{en.Placeholder}]") + (en.IsPassword ? " (password)" : "") + Off(en)); return;
                case Editor ed: Line("editor", $"\"{ed.Text}\"" + (string.IsNullOrEmpty(ed.Placeholder) ? "" : $" [{ed.Placeholder}]") + Off(ed)); return;
                case SearchBar s: Line("search", $"\"{s.Text}\"" + (string.IsNullOrEmpty(s.Placeholder) ? "" : $" [{s.Placeholder}]")); return;
                case Switch sw: Line("switch", (sw.IsToggled ? "on" : "off") + Off(sw)); return;
                case CheckBox cb: Line("check", (cb.IsChecked ? "on" : "off") + Off(cb)); return;
                case Picker pk:
                    Line("picker", (string.IsNullOrEmpty(pk.Title) ? "" : pk.Title + ": ") +
                        string.Join(" | ", pk.Items.Select((t, i) => i == pk.SelectedIndex ? $"*{t}*" : t)) + Off(pk));
                    return;
                case DatePicker dp: Line("date", dp.Date.ToString("dd/MM/yyyy") + Off(dp)); return;
                case TimePicker tp: Line("time", tp.Time.ToString(@"hh\:mm") + Off(tp)); return;
                case WebView wv: Line("web", wv.Source is UrlWebViewSource u ? u.Url : wv.Source is HtmlWebViewSource h ? "(html)" : ""); return;
                case ActivityIndicator ai: if (ai.IsRunning) Line("busy", "loading"); return;
                case ListView lv:
                    {
                        var rows = Rows(lv);
                        Line("list", $"{rows.Count(r => !r.Header)} items");
                        if (lv.Header is Element header) DescribeTree(header, sb, indent + "  ", inTap);
                        int n = 0;
                        foreach (var r in rows)
                            sb.Append(indent).AppendLine(r.Header ? $"  -- {Texts(r.View)} --" : $"  [{n++}] {Texts(r.View)}");
                        if (lv.Footer is Element footer) DescribeTree(footer, sb, indent + "  ", inTap);
                        return;
                    }
                case ItemsView iv:
                    {
                        var rows = ItemViews(iv);
                        Line("list", $"{rows.Count} items");
                        for (int i = 0; i < rows.Count; i++) sb.Append(indent).AppendLine($"  [{i}] {Texts(rows[i].View)}");
                        return;
                    }
            }
            if (!inTap && Tappable(e))
            {
                Line("tap", Texts(e));
                inTap = true;
            }
            foreach (var child in Children(e)) DescribeTree(child, sb, indent, inTap);
        }

        /// <summary>The current page and the open dialogs as text.</summary>
        public string Show()
        {
            var text = Describe();
            foreach (var d in Dialogs) text += Environment.NewLine + "DIALOG " + d;
            return text;
        }

        // ---------------------------------------------------------------- finding

        /// <summary>Visible elements of the current page and the toolbar items of the pages showing it.</summary>
        List<Element> Elements()
        {
            var chain = Chain();
            var page = chain.LastOrDefault();
            if (page == null) throw new InvalidOperationException("No page is shown.");
            return Walk(page).Concat(chain.SelectMany(p => p.ToolbarItems)).ToList();
        }

        static string Norm(string s) => (s ?? "").Trim().Replace("\n", " ").ToLowerInvariant();

        static string TextOf(Element e)
        {
            switch (e)
            {
                case Label l: return LabelText(l);
                case Button b: return b.Text;
                case MenuItem m: return m.Text;
                case Entry en: return string.IsNullOrEmpty(en.Text) ? en.Placeholder : en.Text;
                case Editor ed: return string.IsNullOrEmpty(ed.Text) ? ed.Placeholder : ed.Text;
                case SearchBar sb: return string.IsNullOrEmpty(sb.Text) ? sb.Placeholder : sb.Text;
                case Picker p: return p.Title;
                case Page p: return p.Title;
                default: return e.GetType().GetProperty("Text")?.GetValue(e) as string;
            }
        }

        /// <summary>The first element (that matches the filter) named x, or else of that type (switch, entry ...), or else whose
        /// placeholder or text is x, or else whose text holds x. "x#n" (or "x n"): the n-th of those, counted from 0 in page
        /// order; "#n": the n-th of all.</summary>
        T Find<T>(string x, Func<T, bool> ok = null, IEnumerable<Element> among = null) where T : Element
        {
            var all = (among ?? Elements()).OfType<T>().Where(e => ok == null || ok(e)).ToList();
            int n = 0;
            var m = Regex.Match(x, @"^(.*?)(?:\s+|#)(\d+)$");
            if (m.Success && !all.Any(e => NameOf(e) == x || Norm(TextOf(e)).Contains(Norm(x)))) { x = m.Groups[1].Value; n = int.Parse(m.Groups[2].Value); }
            string want = Norm(x);
            var found = x.Length == 0 ? all : new Func<T, bool>[] { e => NameOf(e) == x, e => IsA(e, want), e => Norm((e as InputView)?.Placeholder) == want || Norm(TextOf(e)) == want,
                e => want.Length > 0 && Norm(TextOf(e)).Contains(want) }.Select(f => all.Where(f).ToList()).FirstOrDefault(l => l.Count > 0);
            return found?.ElementAtOrDefault(n)
                ?? throw new ArgumentException($"No {typeof(T).Name} \"{x}\"{(m.Success ? " #" + n : "")} on {Chain().LastOrDefault()?.GetType().Name}.");
        }

        static bool IsA(Element e, string type)
        {
            for (var t = e.GetType(); t != typeof(Element); t = t.BaseType)
                if (t.Name.ToLowerInvariant() == type) return true;
            return false;
        }

        static bool Actionable(Element e) =>
            e is Button || e is ImageButton || e is MenuItem || e is Switch || e is CheckBox || Tappable(e);

        // ---------------------------------------------------------------- acting

        /// <summary>Taps a button, toolbar/menu item, switch or tappable view by x:Name or text (a label's tap
        /// goes to the nearest view above it with a TapGestureRecognizer), then pumps.</summary>
        public void Tap(string textOrName)
        {
            Run(() =>
            {
                var elements = Elements();
                var target = elements.FirstOrDefault(e => NameOf(e) == textOrName && Actionable(e));
                if (target == null)
                {
                    // by name or text, then climb to the element that reacts
                    var found = Find<Element>(textOrName, e => Actionable(e) || !textOrName.StartsWith("#") && Up(e).Any(Actionable), elements);
                    target = Actionable(found) ? found : Up(found).First(Actionable);
                }
                Activate(target);
            });
        }

        static IEnumerable<Element> Up(Element e)
        {
            for (var p = e.Parent; p != null && !(p is Page); p = p.Parent) yield return p;
        }

        static void Activate(Element target)
        {
            if (target is VisualElement ve && !ve.IsEnabled) throw new InvalidOperationException("It is disabled.");
            switch (target)
            {
                case Button b: b.SendClicked(); break;
                case ImageButton ib: ib.SendClicked(); break;
                case MenuItem m: ((IMenuItemController)m).Activate(); break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                case View v:
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    break;
            }
        }

        static void Focus(VisualElement v, bool focused) =>
            v.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        /// <summary>Types into an Entry, Editor or SearchBar (by x:Name or placeholder): focus, text, Completed (search), unfocus.</summary>
        public void Type(string name, string text)
        {
            Run(() =>
            {
                var v = Find<InputView>(name, e => e is Entry || e is Editor || e is SearchBar);
                Focus(v, true);
                v.Text = text;
                switch (v)
                {
                    case Entry en: en.SendCompleted(); break;
                    case Editor ed: ed.SendCompleted(); break;
                    case SearchBar s: s.OnSearchButtonPressed(); break;
                }
                Focus(v, false);
            });
        }

        /// <summary>Chooses in a Picker (by x:Name or title) the item with that text, or else at that index.</summary>
        public void Choose(string picker, string item)
        {
            Run(() =>
            {
                var p = Find<Picker>(picker);
                var items = p.Items.ToList();
                int i = items.FindIndex(t => Norm(t) == Norm(item));
                if (i < 0) i = items.FindIndex(t => Norm(t).Contains(Norm(item)));
                if (i < 0 && !(int.TryParse(item, out i) && i >= 0 && i < items.Count))
                    throw new ArgumentException($"\"{item}\" is not in {picker}: {string.Join(" | ", items)}");
                Focus(p, true);
                p.SelectedIndex = i;
                Focus(p, false);
            });
        }

        public void Choose(string picker, int index) => Choose(picker, index.ToString());

        /// <summary>Sets a DatePicker's date (by x:Name; with null, the only date picker on the page).</summary>
        public void SetDate(string name, DateTime date)
        {
            Run(() =>
            {
                var d = name == null ? Elements().OfType<DatePicker>().Single() : Find<DatePicker>(name);
                Focus(d, true);
                d.Date = date.Date;
                Focus(d, false);
            });
        }

        /// <summary>Sets a TimePicker's time (by x:Name).</summary>
        public void SetTime(string name, TimeSpan time)
        {
            Run(() =>
            {
                var t = Find<TimePicker>(name);
                Focus(t, true);
                t.Time = time;
                Focus(t, false);
            });
        }

        /// <summary>Taps the item at itemIndex (counted as Describe shows them) of a list (by x:Name, or
        /// "0", "1"... for the n-th list on the page, or null for the first): ItemTapped/ItemSelected on a
        /// ListView, the column's tap on a FlowListView, SelectedItem on a CollectionView.</summary>
        public void TapListItem(string list, int itemIndex)
        {
            Run(() =>
            {
                var lists = Elements().Where(e => e is ListView || e is ItemsView).ToList();
                if (lists.Count == 0) throw new InvalidOperationException("No list on the page.");
                var target = list == null ? lists[0]
                    : int.TryParse(list, out var n) && n >= 0 && n < lists.Count ? lists[n]
                    : lists.FirstOrDefault(e => NameOf(e) == list) ?? throw new ArgumentException($"No list \"{list}\".");
                if (target is ListView lv)
                {
                    var rows = Rows(lv).Where(r => !r.Header).ToList();
                    if (itemIndex < 0 || itemIndex >= rows.Count) throw new ArgumentException($"The list has {rows.Count} items.");
                    var row = rows[itemIndex];
                    if (row.View != row.Cell && row.View != (row.Cell as ViewCell)?.View)
                        Activate(row.View);   // a FlowListView column
                    else if (lv.IsGroupingEnabled)
                        lv.NotifyRowTapped(row.Group, row.Index, row.Cell);
                    else
                        lv.NotifyRowTapped(row.Index, row.Cell);
                }
                else
                {
                    var iv = (ItemsView)target;
                    var rows = ItemViews(iv);
                    if (itemIndex < 0 || itemIndex >= rows.Count) throw new ArgumentException($"The list has {rows.Count} items.");
                    if (Tappable(rows[itemIndex].View)) Activate(rows[itemIndex].View);
                    if (iv is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None) sv.SelectedItem = rows[itemIndex].Item;
                    if (iv is Xamarin.Forms.CarouselView carousel) carousel.Position = itemIndex;
                }
            });
        }

        /// <summary>The ListView by x:Name, "0", "1"... or null for the first.</summary>
        ListView ListViewNamed(string list)
        {
            var lists = Elements().OfType<ListView>().ToList();
            if (lists.Count == 0) throw new InvalidOperationException("No list on the page.");
            return list == null ? lists[0]
                : int.TryParse(list, out var n) && n >= 0 && n < lists.Count ? lists[n]
                : lists.FirstOrDefault(e => NameOf(e) == list) ?? throw new ArgumentException($"No list \"{list}\".");
        }

        /// <summary>Activates the context action (long press) with that text of the item at itemIndex of a ListView
        /// (by x:Name, "0", "1"... or null for the first).</summary>
        public void ContextAction(string list, int itemIndex, string text)
        {
            Run(() =>
            {
                var lv = ListViewNamed(list);
                var rows = Rows(lv).Where(r => !r.Header).ToList();
                if (itemIndex < 0 || itemIndex >= rows.Count) throw new ArgumentException($"The list has {rows.Count} items.");
                var actions = rows[itemIndex].Cell?.ContextActions.ToList() ?? new List<MenuItem>();
                var action = actions.FirstOrDefault(m => Norm(m.Text) == Norm(text))
                    ?? throw new ArgumentException($"\"{text}\" is not one of: {string.Join(" | ", actions.Select(m => m.Text))}");
                Activate(action);
            });
        }

        readonly ConditionalWeakTable<ListView, object> _topShown = new ConditionalWeakTable<ListView, object>();

        /// <summary>Scrolls a ListView (by x:Name, "0", "1"... or null for the first) to its last row (up: its first): for the row
        /// that comes on screen the platform raises the list's ItemAppearing and the cell's Appearing (the first time, for the
        /// first row before, as it showed when the list came on screen).</summary>
        public void Scroll(string list, bool up)
        {
            Run(() =>
            {
                var lv = ListViewNamed(list);
                var cells = Rows(lv).Where(r => !r.Header).Select(r => r.Cell).Distinct().ToList();
                if (cells.Count == 0) return;
                var come = new List<Cell> { up ? cells[0] : cells[cells.Count - 1] };
                if (!_topShown.TryGetValue(lv, out _)) { _topShown.Add(lv, this); come.Insert(0, cells[0]); }
                foreach (var cell in come)
                {
                    ((IListViewController)lv).SendCellAppearing(cell);
                    cell.SendAppearing();
                }
            });
        }

        /// <summary>Selects the tab with that title (or index).</summary>
        public void SwitchTab(string title)
        {
            Run(() =>
            {
                var tabs = Chain().OfType<MultiPage<Page>>().LastOrDefault() ?? throw new InvalidOperationException("No tabs are shown.");
                var kids = tabs.Children.ToList();
                var tab = kids.FirstOrDefault(c => Norm(c.Title) == Norm(title))
                    ?? kids.FirstOrDefault(c => Norm(title).Length > 0 && Norm(c.Title).Contains(Norm(title)))
                    ?? (int.TryParse(title, out var i) && i >= 0 && i < kids.Count ? kids[i] : throw new ArgumentException($"No tab \"{title}\"."));
                tabs.CurrentPage = tab;
            });
        }

        /// <summary>Opens the side menu (IsPresented on the flyout page).</summary>
        public void OpenMenu()
        {
            Run(() =>
            {
                foreach (var p in Chain())
                {
#pragma warning disable CS0618
                    if (p is MasterDetailPage md) { md.IsPresented = true; return; }
#pragma warning restore CS0618
                    if (p is FlyoutPage f) { f.IsPresented = true; return; }
                }
                throw new InvalidOperationException("No side menu on this page.");
            });
        }

        /// <summary>The Android back button: the top modal page pops unless it handles it; otherwise
        /// MainPage handles it (closing the menu, popping the navigation stack). False: the app would close.</summary>
        public bool Back() => Run(() =>
        {
            var app = Application.Current;
            var modal = app.NavigationProxy.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal[modal.Count - 1].SendBackButtonPressed()) app.MainPage.Navigation.PopModalAsync();
                return true;
            }
            return app.MainPage.SendBackButtonPressed();
        });

        /// <summary>Answers the oldest open dialog with a button's text (alert), a choice (action sheet) or
        /// the text to enter (prompt). Null presses Cancel.</summary>
        public void Answer(string text)
        {
            var d = Dialog ?? throw new InvalidOperationException("No dialog is open.");
            string result;
            if (text == null) result = d.Kind == "alert" ? d.Cancel ?? d.Accept : null;
            else if (d.Kind == "prompt") result = Norm(text) == Norm(d.Cancel) ? null : text;
            else
            {
                var choices = d.Choices.ToList();
                result = choices.FirstOrDefault(c => Norm(c) == Norm(text))
                    ?? choices.FirstOrDefault(c => Norm(text).Length > 0 && Norm(c).Contains(Norm(text)))
                    ?? throw new ArgumentException($"\"{text}\" is not one of: {string.Join(" | ", choices)}");
            }
            lock (_dialogs) _dialogs.Remove(d);
            Run(() => d.Resolve(result));
        }
    }
}
