// Stands in for the Xamarin.Forms Android renderers and dialogs, written against Xamarin.Forms
// only: there is no screen, so the console shows the page on top (its title, toolbar items and
// each visible label, entry, editor, button, switch, picker, map, list and table row, numbered), the
// alerts, action sheets and prompts of Page (sent through MessagingCenter, as Forms does) and of
// UserDialogs, and takes typed lines: tap N, type N text, pick N item, back, answer text, show
// (a line starting with # is a comment).
// Each line waits until the work of the one before it is done, so a piped script runs as a person
// would; the program ends at the end of the input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace velterio.Host
{
    /// <summary>
    /// Shows the app's pages on a console and carries out typed commands against them. A reader
    /// thread feeds each input line into the main loop. OnIdle decides when that line's work has
    /// settled and lets the next line through. Dialogs wait in a list until an "answer" line
    /// settles the newest one.
    /// </summary>
    public sealed class ConsoleRenderer : IDialogPresenter
    {
        /// <summary>
        /// Everything touching Forms objects is posted to this loop, so pages and controls are only
        /// used from its thread.
        /// </summary>
        private readonly MainLoop _loop;
        private readonly TextReader _input;
        private readonly TextWriter _output;
        /// <summary>
        /// The actions behind the numbers of the last built listing: number N is _items[N - 1].
        /// Show rebuilds it every time, even when it prints nothing.
        /// </summary>
        private readonly List<Item> _items = new List<Item>();
        /// <summary>
        /// Open dialogs, oldest first; "answer" goes to the last one. Added by Open's posted work
        /// and removed by Execute, both on the loop thread.
        /// </summary>
        private readonly List<Dialog> _dialogs = new List<Dialog>();
        /// <summary>
        /// The application and navigation pages whose events are already hooked, so each handler is
        /// attached once.
        /// </summary>
        private readonly HashSet<Element> _watched = new HashSet<Element>();
        /// <summary>
        /// The page that was last sent Appearing, or null after Leave.
        /// </summary>
        private Page _appeared;
        /// <summary>
        /// ThreadPool.CompletedWorkItemCount as seen at the previous idle turn.
        /// </summary>
        private long _completed;
        private int _quietTurns;
        /// <summary>
        /// The listing last printed, so an unchanged page is not printed again.
        /// </summary>
        private string _shown;
        /// <summary>
        /// Numbers the submitted lines (the start action is 1); only the reader thread touches it.
        /// </summary>
        private int _posted;
        /// <summary>
        /// The number of the last line whose work has returned; written on the loop thread.
        /// </summary>
        private volatile int _executed;
        /// <summary>
        /// The highest line number the reader may go past; OnIdle sets it to _executed once work
        /// has settled.
        /// </summary>
        private volatile int _readyFor;

        public ConsoleRenderer(MainLoop loop, TextReader input, TextWriter output)
        {
            _loop = loop;
            _input = input;
            _output = output;
            // Alerts with only a cancel button take any answer as cancel. With an accept button,
            // "1" or its text accepts and "2" or the cancel text declines. Anything else is
            // refused, and the dialog stays open.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                Open($"[alert] {a.Title}: {a.Message} (answer {string.Join(" / ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}, or 1 / 2)", text =>
                {
                    // Example with accept "Yes" and cancel "No": "yes" gives true, "2" gives
                    // false, "maybe" is refused.
                    var accept = a.Accept != null && (text == "1" || string.Equals(text, a.Accept, StringComparison.OrdinalIgnoreCase));
                    if (!accept && a.Accept != null && text != "2" && !string.Equals(text, a.Cancel, StringComparison.OrdinalIgnoreCase)) return false;
                    a.SetResult(accept);
                    return true;
                }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
            {
                // The choices in on-screen order, null ones dropped. With destruction "Delete",
                // buttons "Edit" and cancel "Cancel", "1" is Delete and "3" is Cancel.
                var buttons = new[] { a.Destruction }.Concat(a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Cancel }).Where(b => b != null).ToList();
                Open($"[choose] {a.Title}: {string.Join(" / ", buttons)}", text =>
                {
                    // A number in range is tried first, so a button whose text is a number can
                    // only be chosen by position.
                    var button = int.TryParse(text, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1]
                        : buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
                    if (button == null) return false;
                    a.SetResult(button);
                    return true;
                });
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) =>
                Open($"[prompt] {a.Title}: {a.Message} (answer the text, or {a.Cancel})", text =>
                {
                    // Typing the cancel text gives null, as a cancelled prompt does; any other
                    // text, even empty, is the answer.
                    a.SetResult(string.Equals(text, a.Cancel, StringComparison.OrdinalIgnoreCase) ? null : text);
                    return true;
                }));
            // From here on, UserDialogs calls reach this object's IDialogPresenter methods.
            UserDialogs.Presenter = this;
        }

        /// <summary>Called for each element shown, so the host can play the renderers' part for its own controls.</summary>
        public event Action<Element> ElementShown;

        /// <summary>What back does when the page on top leaves it to the host; by default Forms' pop.</summary>
        public Func<Task> GoBack { get; set; }

        /// <summary>Further commands: the first word of the line, and what to do with the rest of it.</summary>
        public Dictionary<string, Action<string>> Commands { get; } = new Dictionary<string, Action<string>>();

        /// <summary>How long a line waits for the work of the one before it.</summary>
        public TimeSpan Patience { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>Runs start on the main thread, then the typed lines; returns at the end of the input.</summary>
        public void Run(Action start)
        {
            // Lines are read on their own thread because Submit blocks until the previous line has
            // settled, while the loop must keep running to do that work.
            var reader = new Thread(() =>
            {
                Submit(start);
                string line;
                while ((line = _input.ReadLine()) != null)
                {
                    // Blank lines and lines starting with # are skipped. The rest are trimmed and
                    // run through Execute.
                    if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Submit(() => Execute(line.Trim()));
                }
                // The stop is posted behind the last line's work, so that work runs before Run
                // returns.
                _loop.Post(_loop.Stop);
            }) { IsBackground = true };
            reader.Start();
            // Blocks the calling thread as the main loop until the reader posts Stop, calling
            // OnIdle when the loop is idle.
            _loop.Run(OnIdle);
        }

        /// <summary>A question for the console's user: the answer, or null when answered with nothing.</summary>
        public Task<string> AskAsync(string question)
        {
            // RunContinuationsAsynchronously makes the awaiting code run later, not inside
            // SetResult while Execute is still handling the answer.
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Open($"[ask] {question}", text =>
            {
                answer.SetResult(text.Length == 0 ? null : text);
                return true;
            });
            return answer.Task;
        }

        public Task<PromptResult> PromptAsync(PromptConfig config)
        {
            var result = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Open($"[prompt] {config.Title}: {config.Message} (answer the text, or cancel)", text =>
            {
                // Only the literal word "cancel", in any case, cancels; a cancelled result carries
                // empty text.
                var ok = !string.Equals(text, "cancel", StringComparison.OrdinalIgnoreCase);
                result.SetResult(new PromptResult(ok, ok ? text : string.Empty));
                return true;
            });
            return result.Task;
        }

        public void ShowProgress(ProgressDialog dialog) => Say($"[progress] {dialog.Title} {dialog.PercentComplete}%");

        public void UpdateProgress(ProgressDialog dialog) => Say($"[progress] {dialog.Title} {dialog.PercentComplete}%");

        public void HideProgress(ProgressDialog dialog) => Say($"[progress] {dialog.Title} closed");

        public void ShowLoading() => Say("[loading]");

        public void HideLoading() => Say("[loading done]");

        public void Toast(string message, TimeSpan duration) => Say($"[toast] {message}");

        internal void Say(string text)
        {
            // The reader thread (the busy notice) and the loop thread both write, so lines are
            // kept whole.
            lock (_output) _output.WriteLine(text);
        }

        /// <summary>Posts work as the next line and waits until it and all it started are done, or a dialog waits.</summary>
        private void Submit(Action work)
        {
            // Increments the counter for this line's number; the reader thread is the only caller,
            // so no lock is needed.
            var number = ++_posted;
            _loop.Post(() =>
            {
                // The finally marks the line as executed even when the work throws, so OnIdle can
                // still release it.
                try { work(); }
                finally { _executed = number; }
            });
            var waited = System.Diagnostics.Stopwatch.StartNew();
            // Polls every 50 ms until OnIdle has released this line. Past Patience it gives up,
            // posts a listing and returns, so the next line is read while this work may still be
            // running.
            while (_readyFor < number)
            {
                if (waited.Elapsed > Patience)
                {
                    Say("[host] still busy; going on");
                    _loop.Post(() => Show(false));
                    return;
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Called by the loop when idle, with a count of turns. Present runs on every call so
        /// navigation is seen at once. Release waits for quiet, except that an open dialog lets the
        /// waiting line through so an "answer" line can follow.
        /// </summary>
        private void OnIdle(int turns)
        {
            Present();
            // Work started without being awaited (Task.Run) is not counted as an operation, so
            // the thread pool must also have been quiet (nothing queued, run or finished) for a
            // turn; after 3 s that is let go. An operation that waits a second with the pool quiet
            // waits for the user (a page that answers it).
            var completed = ThreadPool.CompletedWorkItemCount;
            ThreadPool.GetMaxThreads(out var most, out _);
            ThreadPool.GetAvailableThreads(out var free, out _);
            // A turn is quiet when no work item finished since the last turn, none is queued, and
            // every worker thread is free; any other turn resets the count to 0.
            _quietTurns = completed == _completed && ThreadPool.PendingWorkItemCount == 0 && free == most ? _quietTurns + 1 : 0;
            _completed = completed;
            // Example: with no pending operations, two quiet turns settle it, or turn 30 whatever
            // the pool does; with operations pending it takes ten quiet turns.
            var settled = _loop.PendingOperations <= 0 ? _quietTurns >= 2 || turns >= 30 : _quietTurns >= 10;
            // Nothing is released before turn 2. An unsettled loop is also held, unless a dialog
            // is open and waiting for the user.
            if (turns < 2 || (!settled && _dialogs.Count == 0)) return;
            // A newly finished line is always released with a listing. Every tenth turn the page
            // is checked again, but Show prints it only if it changed.
            if (_readyFor != _executed || turns % 10 == 0)
            {
                Show(false);
                _readyFor = _executed;
            }
        }

        /// <summary>
        /// Posted, so dialogs raised from any thread are recorded and printed on the loop thread,
        /// in order with other work.
        /// </summary>
        private void Open(string text, Func<string, bool> answer) => _loop.Post(() =>
        {
            _dialogs.Add(new Dialog { Text = text, Answer = answer });
            Say(text);
        });

        private void Execute(string line)
        {
            Say("> " + line);
            // Only the first space splits the verb from the rest, so "type 3 hello world" keeps "3
            // hello world" together.
            var parts = line.Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "tap":
                    Use(rest, item => item.Tap);
                    break;
                case "type":
                case "pick":
                    // For type and pick, the first word is the item number and everything after
                    // it, untrimmed inside, is the text.
                    var args = rest.Split(new[] { ' ' }, 2);
                    var text = args.Length > 1 ? args[1] : "";
                    // The chosen item's Type or Pick action is wrapped to take the text. Null is
                    // returned when the item has no such action, so Use reports it.
                    Use(args[0], item => verb == "type" ? (item.Type == null ? null : () => item.Type(text)) : (item.Pick == null ? null : () => item.Pick(text)));
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    var dialog = _dialogs.LastOrDefault();
                    if (dialog == null) Say("(no dialog is open)");
                    else if (dialog.Answer(rest)) _dialogs.Remove(dialog);
                    else Say("(not one of the answers) " + dialog.Text);
                    break;
                case "show":
                    Show(true);
                    break;
                default:
                    // The verb is lowercased before lookup, so only lowercase keys in Commands can
                    // be reached.
                    if (Commands.TryGetValue(verb, out var command)) command(rest);
                    else Say("commands: tap N | type N text | pick N item | back | answer text | show | " + string.Join(" | ", Commands.Keys));
                    break;
            }
        }

        private void Use(string number, Func<Item, Action> action)
        {
            // Numbers are 1-based and refer to the most recent listing; text that is not a number,
            // or is out of range, finds nothing.
            var item = int.TryParse(number, out var n) && n >= 1 && n <= _items.Count ? _items[n - 1] : null;
            var act = item == null ? null : action(item);
            if (act == null) Say($"(item {number} can't do that)");
            else act();
        }

        /// <summary>
        /// async void, because Execute cannot wait for it: the pop finishes on later loop turns,
        /// which OnIdle waits for.
        /// </summary>
        private async void Back()
        {
            var page = TopPage();
            // A page that handles the back button itself, by returning true, stops here.
            if (page == null || page.SendBackButtonPressed()) return;
            if (GoBack != null)
            {
                await GoBack();
                return;
            }
            var main = Application.Current.MainPage;
            // A modal page is popped before the navigation stack. A navigation page with only its
            // root does nothing.
            if (main.Navigation.ModalStack.Count > 0) await main.Navigation.PopModalAsync();
            else if (main is NavigationPage navigation && navigation.StackDepth > 1) await navigation.PopAsync();
        }

        /// <summary>
        /// What the platform does for pages it shows: marks them as shown (Forms holds back a
        /// page's alerts until then) and sends Appearing to the page on top, Disappearing to the one
        /// it covers.
        /// </summary>
        private void Present()
        {
            var app = Application.Current;
            if (app?.MainPage == null) return;
            // Hooked once per application. Leaving on MainPage's PropertyChanging and ModalPopping
            // sends Disappearing while the old page is still in place.
            if (_watched.Add(app))
            {
                // A page that leaves gets Disappearing as it goes, before navigation destroys it.
                app.PropertyChanging += (sender, e) => { if (e.PropertyName == nameof(Application.MainPage)) Leave(); };
                app.ModalPopping += (sender, e) => Leave();
            }
            var main = app.MainPage;
            // Every page that can be shown: the main page, its navigation and modal stacks, and
            // the stack inside each navigation page found there.
            var pages = new[] { main }.Concat(main.Navigation.NavigationStack).Concat(main.Navigation.ModalStack)
                .SelectMany(p => p is NavigationPage n ? new[] { p }.Concat(n.Navigation.NavigationStack) : new[] { p });
            foreach (var page in pages.Where(p => p != null && !p.IsPlatformEnabled))
            {
                // Set once per page; pages already enabled are skipped, so popping handlers are
                // attached only to newly seen navigation pages.
                page.IsPlatformEnabled = true;
                if (page is NavigationPage navigation && _watched.Add(navigation))
                {
                    navigation.Popped += (sender, e) => Leave();
                    navigation.PoppedToRoot += (sender, e) => Leave();
                }
            }
            var top = TopPage();
            // Appearing and Disappearing are sent only when the top page changes; after Leave,
            // _appeared is null, so whatever is on top next gets Appearing.
            if (top == _appeared) return;
            _appeared?.SendDisappearing();
            _appeared = top;
            top?.SendAppearing();
        }

        private void Leave()
        {
            _appeared?.SendDisappearing();
            _appeared = null;
        }

        private static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            // Starts at the newest modal page, or at the main page when none is open.
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                // Descends until neither rule applies. Navigation pages give their current page,
                // flyout pages their flyout while it is presented and their detail otherwise.
                if (page is NavigationPage navigation && navigation.CurrentPage != null) page = navigation.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else return page;
            }
        }

        /// <summary>Prints the page on top when it changed since it was last printed (always, when asked).</summary>
        private void Show(bool always)
        {
            // Cleared first, so item numbers always match the listing just built, even when it is
            // not printed.
            _items.Clear();
            var lines = new List<string>();
            var page = TopPage();
            if (page == null)
            {
                lines.Add("== (no page) ==");
            }
            else
            {
                lines.Add($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==");
                foreach (var tool in page.ToolbarItems)
                {
                    // Toolbar items come first, so they take the lowest numbers.
                    Add(lines, "", $"toolbar [{tool.Text}]", tap: ((IMenuItemController)tool).Activate);
                }
                Walk(page, lines, "", false);
            }
            var text = string.Join(Environment.NewLine, lines);
            if (!always && text == _shown) return;
            _shown = text;
            Say(text);
            // "show" also repeats the open dialogs, oldest first, so the one "answer" goes to is
            // printed last.
            if (always) _dialogs.ForEach(d => Say(d.Text));
        }

        private void Walk(Element element, List<string> lines, string indent, bool inRow)
        {
            // An invisible element hides its whole subtree, children included.
            if (element is VisualElement visual && !visual.IsVisible) return;
            ElementShown?.Invoke(element);
            var view = element as View;
            // Only the first tap gesture recognizer is used; tapping sends its Tapped with the
            // view as sender.
            var tap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            Action tapped = tap == null ? (Action)null : () => tap.SendTapped(view);
            // The first matching case wins. Controls that match return without walking their
            // children; a tappable plain view sets inRow and walks on.
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    // Inside a row or tap area, plain labels are left out, since the row's text
                    // already holds them; tappable labels are always listed.
                    if (tapped != null || (!inRow && !string.IsNullOrWhiteSpace(text))) Add(lines, indent, $"label \"{text}\"{(tapped == null ? "" : " (tap)")}", tapped);
                    return;
                case Entry entry:
                    // A password shows one asterisk per character. Typing sets the text and then
                    // sends Completed, as pressing enter would, while the entry holds the focus.
                    Add(lines, indent, $"entry \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\" ({entry.Placeholder})", type: t => Focused(entry, () =>
                    {
                        entry.Text = t;
                        entry.SendCompleted();
                    }));
                    return;
                case Editor editor:
                    // An editor only gets the text; unlike an entry, no Completed is sent.
                    Add(lines, indent, $"editor \"{editor.Text}\" ({editor.Placeholder})", type: t => Focused(editor, () => editor.Text = t));
                    return;
                case SearchBar search:
                    Add(lines, indent, $"search \"{search.Text}\" ({search.Placeholder})", type: t =>
                    {
                        // Setting the text then pressing the search button, without the focus that
                        // Focused gives the other fields.
                        search.Text = t;
                        ((ISearchBarController)search).OnSearchButtonPressed();
                    });
                    return;
                case Button button:
                    // A disabled button is listed with "(off)" and no tap action, so tapping it is
                    // refused.
                    Add(lines, indent, $"button [{button.Text}]{(button.IsEnabled ? "" : " (off)")}", button.IsEnabled ? button.SendClicked : (Action)null);
                    return;
                case ImageButton imageButton:
                    Add(lines, indent, $"button [{Name(imageButton.Source)}]", imageButton.IsEnabled ? imageButton.SendClicked : (Action)null);
                    return;
                case Switch toggle:
                    Add(lines, indent, $"switch {(toggle.IsToggled ? "on" : "off")}", () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case Xamarin.Forms.CheckBox check:
                    Add(lines, indent, $"check {(check.IsChecked ? "[x]" : "[ ]")}", () => check.IsChecked = !check.IsChecked);
                    return;
                case Common.UI.Controls.DateTimePicker dateTime:
                    Add(lines, indent, $"date and time {dateTime.GetFormattedText()}", pick: t => Focused(dateTime, () => dateTime.SelectedDateTime = DateTime.Parse(t)));
                    return;
                case Picker picker:
                    var choices = picker.Items.ToList();
                    // A number picks by 1-based position, otherwise by case-insensitive name. A
                    // name that matches nothing gives index -1, which clears the selection.
                    Add(lines, indent, $"picker \"{picker.SelectedItem}\" ({picker.Title}) of: {string.Join(" | ", choices)}", pick: t =>
                        picker.SelectedIndex = int.TryParse(t, out var n) && n >= 1 && n <= choices.Count ? n - 1
                            : choices.FindIndex(c => string.Equals(c, t, StringComparison.OrdinalIgnoreCase)));
                    return;
                case DatePicker date:
                    // DateTime.Parse uses the current culture, and a text it cannot read throws.
                    Add(lines, indent, $"date {date.Date:yyyy-MM-dd}", pick: t => Focused(date, () => date.Date = DateTime.Parse(t)));
                    return;
                case TimePicker time:
                    Add(lines, indent, $"time {time.Time:hh\\:mm}", pick: t => Focused(time, () => time.Time = TimeSpan.Parse(t)));
                    return;
                case Slider slider:
                    // Parsed with the invariant culture, so "2.5" works whatever the system's
                    // culture.
                    Add(lines, indent, $"slider {slider.Value:0.##} ({slider.Minimum:0.##} to {slider.Maximum:0.##})", pick: t => slider.Value = double.Parse(t, CultureInfo.InvariantCulture));
                    return;
                case Stepper stepper:
                    Add(lines, indent, $"stepper {stepper.Value:0.##} ({stepper.Minimum:0.##} to {stepper.Maximum:0.##})", pick: t => stepper.Value = double.Parse(t, CultureInfo.InvariantCulture));
                    return;
                case ActivityIndicator busy:
                    // Not an item, so no number; the five spaces line it up with the text after a
                    // "NNN. " number.
                    if (busy.IsRunning) lines.Add(indent + "     (busy)");
                    return;
                case ProgressBar progress:
                    lines.Add($"{indent}     progress {progress.Progress:P0}");
                    return;
                case ListView list:
                    ListRows(list, lines, indent);
                    return;
                case TableView table:
                    // The table's model sends the selection, with section and row indexes counted
                    // from 0.
                    var model = ((ITableViewController)table).Model;
                    var section = 0;
                    foreach (var part in table.Root)
                    {
                        if (!string.IsNullOrEmpty(part.Title)) lines.Add($"{indent}  -- {part.Title}");
                        // Copies for the closure: the for variable row is shared by all its
                        // iterations, so it is captured through a fresh local each time.
                        var s = section++;
                        for (var row = 0; row < part.Count; row++)
                        {
                            var r = row;
                            Row(part[row], lines, indent, () => model.RowSelected(s, r));
                        }
                    }
                    return;
                case Xamarin.Forms.GoogleMaps.Map map:
                    Add(lines, indent, MapText(map), pick: t => MoveMap(map, t));
                    return;
                // Images without a tap gesture are not listed; like other unmatched elements, only
                // their children are walked.
                case Image image when tapped != null:
                    Add(lines, indent, $"image [{Name(image.Source)}]", tapped);
                    return;
                case View area when tapped != null:
                    Add(lines, indent, $"tap area \"{Summary(area)}\"", tapped);
                    // Labels below a tap area are summed up in its text, so they are not listed
                    // again.
                    inRow = true;
                    break;
            }
            // Copied with ToList, so an ElementShown handler or a tap that changes the tree does
            // not upset the walk.
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, lines, indent, inRow);
            }
        }

        private void ListRows(ListView list, List<string> lines, string indent)
        {
            // Grouped lists are walked group by group, ungrouped ones cell by cell, each tap
            // sending the indexes ListView expects.
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var index = i;
                    var cell = items[i];
                    Row(cell, lines, indent, () => list.NotifyRowTapped(index, cell));
                }
                return;
            }
            for (var g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                var header = group.HeaderContent;
                // The group header is printed as an unnumbered line and cannot be tapped.
                if (header != null) lines.Add($"{indent}  -- {CellText(header)}");
                for (var i = 0; i < group.Count; i++)
                {
                    // Fresh locals per iteration, so each row's tap carries its own group and
                    // index.
                    int groupIndex = g, index = i;
                    var cell = group[i];
                    Row(cell, lines, indent, () => list.NotifyRowTapped(groupIndex, index, cell));
                }
            }
        }

        private void Row(Cell cell, List<string> lines, string indent, Action tapped)
        {
            // A view cell whose view is hidden is left out entirely.
            if (cell is ViewCell viewCell && viewCell.View?.IsVisible == false) return;
            switch (cell)
            {
                case SwitchCell switchCell:
                    // Tapping a switch row toggles it rather than selecting the row.
                    Add(lines, indent, $"row {switchCell.Text}: {(switchCell.On ? "on" : "off")}", () => switchCell.On = !switchCell.On);
                    break;
                case EntryCell entryCell:
                    Add(lines, indent, $"row {entryCell.Label}: \"{entryCell.Text}\"", type: t => entryCell.Text = t);
                    break;
                default:
                    // A disabled cell is listed without a tap action.
                    Add(lines, indent, $"row \"{CellText(cell)}\"", cell.IsEnabled ? tapped : null);
                    break;
            }
            // A view cell's content follows its row, indented four spaces more and marked as in a
            // row.
            if (cell is ViewCell withView && withView.View != null) Walk(withView.View, lines, indent + "    ", true);
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    // Example: text "Milk" and detail "2 litres" give "Milk - 2 litres".
                    return string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : $"{textCell.Text} - {textCell.Detail}";
                case ViewCell viewCell when viewCell.View != null:
                    return Summary(viewCell.View);
                default:
                    return cell.ToString();
            }
        }

        /// <summary>The texts of the visible labels in a view.</summary>
        private static string Summary(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) return "";
            if (element is Label label) return LabelText(label) ?? "";
            // Depth first, blank texts dropped: a view with labels "A", a hidden "B" and "C" gives
            // "A | C".
            return string.Join(" | ", ((IElementController)element).LogicalChildren.Select(Summary).Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        private static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        /// <summary>A map: its type, centre and zoom, pins, and the lines and areas drawn on it.</summary>
        private static string MapText(Xamarin.Forms.GoogleMaps.Map map)
        {
            // Five decimals at most, invariant culture, so the printed form can be typed back to
            // pick.
            string At(Xamarin.Forms.GoogleMaps.Position p) => FormattableString.Invariant($"{p.Latitude:0.#####},{p.Longitude:0.#####}");
            var pins = string.Join(" | ", map.Pins.Select(p => $"\"{p.Label}\" {At(p.Position)}"));
            return $"map {map.MapType}, centre {At(map.VisibleRegion.Center)}, zoom {map.CameraPosition.Zoom:0}; pins: {pins}; {map.Polylines.Count} lines, {map.Polygons.Count} areas (pick lat,lon[,km] to move)";
        }

        /// <summary>The user drags the map to "lat,lon", its span kept, or zooms it as well to "lat,lon,km" (a radius).</summary>
        private static void MoveMap(Xamarin.Forms.GoogleMaps.Map map, string position)
        {
            // Example: "48.85,2.35,5" moves to 48.85, 2.35 with a 5 km radius. "48.85,2.35" reuses
            // the current region's radius, and a part that is not a number throws.
            var parts = position.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            var radius = parts.Length > 2 ? Xamarin.Forms.GoogleMaps.Distance.FromKilometers(parts[2]) : map.VisibleRegion.Radius;
            map.MoveToRegion(Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.GoogleMaps.Position(parts[0], parts[1]), radius));
        }

        private static string Name(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source?.GetType().Name;

        /// <summary>As on the device: the field has the focus while it is typed in or its dialog is open, and loses it after.</summary>
        private static void Focused(VisualElement element, Action change)
        {
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            change();
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private void Add(List<string> lines, string indent, string text, Action tap = null, Action<string> type = null, Action<string> pick = null)
        {
            _items.Add(new Item { Tap = tap, Type = type, Pick = pick });
            // The number is the count after adding, so it is 1-based and equals the item's place
            // plus one, right-aligned in three columns: "  7. button [OK]".
            lines.Add($"{indent}{_items.Count,3}. {text}");
        }

        /// <summary>
        /// The actions a listed line offers; a null field means that command is refused for the
        /// item.
        /// </summary>
        private sealed class Item
        {
            public Action Tap;
            public Action<string> Type;
            public Action<string> Pick;
        }

        private sealed class Dialog
        {
            public string Text;
            /// <summary>
            /// Takes the typed answer and returns whether it was accepted; only an accepted answer
            /// closes the dialog.
            /// </summary>
            public Func<string, bool> Answer;
        }
    }
}
