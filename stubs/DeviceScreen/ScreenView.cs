// Part of the device screen (a stand-in for the device's display): reads what the app shows, on
// the main thread, as text: the page on top (the last modal page, else the application's page:
// the menu when it is open, else the detail's current page) with its title and toolbar items,
// then in order each visible label, entry, button, switch, list row, image that takes a tap and
// web view text, then the open alerts and loading box. What can be used gets a number; while an
// alert is open only its buttons can be used, as on a device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DeviceScreen
{
    /// <summary>Something numbered on the screen: it can be tapped, or typed into.</summary>
    internal sealed class Control
    {
        public Control(Action tap, Action<string> type = null)
        {
            Tap = tap;
            Type = type;
        }

        /// <summary>Taps it (on the main thread); null for a text field.</summary>
        public Action Tap { get; }

        /// <summary>Types into it (on the main thread); null unless it is a text field.</summary>
        public Action<string> Type { get; }
    }

    internal sealed class ScreenView
    {
        private const int Width = 60;

        private readonly StringBuilder _text = new StringBuilder();
        private readonly List<Control> _controls = new List<Control>();
        private bool _blocked;

        private ScreenView()
        {
        }

        public string Text => _text.ToString();

        /// <summary>The numbered controls: control N is at index N - 1.</summary>
        public IReadOnlyList<Control> Controls => _controls;

        /// <summary>Reads the screen; call it on the main thread.</summary>
        public static ScreenView Read(FormsAppCompatActivity activity, DeviceDialogs dialogs)
        {
            var view = new ScreenView();
            var platform = activity?.Platform;
            var alerts = platform?.Alerts ?? Array.Empty<AlertArguments>();
            var dialogAlerts = dialogs?.Alerts ?? Array.Empty<AlertConfig>();
            view._blocked = alerts.Count > 0 || dialogAlerts.Count > 0;

            view.Rule('=');
            var top = platform?.TopPage;
            if (top == null)
                view.Line("(nothing on the screen)");
            else
                view.ReadPage(top, platform);

            view.ReadDialogs(platform, alerts, dialogs, dialogAlerts);
            view.Rule('=');
            return view;
        }

        #region Page

        private void ReadPage(Page top, Platform platform)
        {
            // The pages from the top one to the one whose content shows.
            var chain = new List<Page>();
            var page = top;
            while (true)
            {
                chain.Add(page);
                if (page is FlyoutPage flyoutPage && flyoutPage.Flyout != null && flyoutPage.Detail != null)
                    page = flyoutPage.IsPresented ? flyoutPage.Flyout : flyoutPage.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                else
                    break;
            }

            var menuOpen = chain.OfType<FlyoutPage>().Any(f => f.IsPresented);
            var title = chain.AsEnumerable().Reverse().Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t)) ?? "(no title)";
            var notes = new List<string>();
            if (menuOpen)
                notes.Add("menu open");
            if (top != platform.Page)
                notes.Add("over the app's page");
            if (chain.OfType<NavigationPage>().Any(n => n.Navigation.NavigationStack.Count > 1) || top != platform.Page)
                notes.Add("`back` goes back");
            if (top is FlyoutPage && !menuOpen)
                notes.Add("`menu` opens the menu");
            Line(notes.Count == 0 ? title : $"{title}   ({string.Join("; ", notes)})");

            // The action bar shows the page's toolbar items and those of the pages around it; an
            // open menu covers them.
            var toolbarPages = menuOpen ? chain.SkipWhile(p => !(p is FlyoutPage f && f.IsPresented)).Skip(1) : chain;
            // Secondary items are listed after the primary ones and get numbers like them. On
            // Android, secondary toolbar items sit in the action bar's overflow menu, which must
            // be opened before they can be tapped.
            var items = toolbarPages.Reverse()
                .SelectMany(p => p.ToolbarItems)
                .OrderBy(i => i.Order == ToolbarItemOrder.Secondary ? 1 : 0)
                .ThenBy(i => i.Priority)
                .ToList();
            if (items.Count > 0)
            {
                var parts = items.Select(item =>
                {
                    var text = !string.IsNullOrWhiteSpace(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File ?? "(icon)";
                    return Numbered(text, () => ((IMenuItemController)item).Activate(), item.IsEnabled);
                });
                Line("toolbar: " + string.Join("   ", parts));
            }
            Rule('-');

            var before = _text.Length;
            foreach (var child in Children(page))
                WalkSafely(child, false);
            if (_text.Length == before)
                Line("(empty page)");
        }

        private void Walk(Element element, bool absorbed)
        {
            if (element is VisualElement visual && !IsShown(visual))
                return;

            switch (element)
            {
                case Page _:
                    return;
                case Label label:
                    var labelText = LabelText(label);
                    if (string.IsNullOrWhiteSpace(labelText))
                        return;
                    var labelTap = TapOf(label);
                    if (labelTap != null)
                        Item(labelText, labelTap, IsUsable(label));
                    else if (!absorbed)
                        Line(labelText);
                    return;
                case Entry entry:
                    TextField("entry", entry, entry.Placeholder, entry.Text, entry.IsPassword, entry.MaxLength, Entry.TextProperty);
                    return;
                case Editor editor:
                    TextField("editor", editor, editor.Placeholder, editor.Text, false, editor.MaxLength, Editor.TextProperty);
                    return;
                case Button button:
                    var buttonText = Transform(button.Text, button.TextTransform);
                    Item("button: " + (string.IsNullOrWhiteSpace(buttonText) ? "(no text)" : buttonText), () => Click(button), IsUsable(button));
                    return;
                case ImageButton imageButton:
                    Item("image button: " + ImageName(imageButton.Source), () => Click(imageButton), IsUsable(imageButton));
                    return;
                case Switch toggle:
                    Item("switch: " + (toggle.IsToggled ? "on" : "off"),
                        () => ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled), IsUsable(toggle));
                    return;
                case CheckBox checkBox:
                    Item("check box: " + (checkBox.IsChecked ? "[x]" : "[ ]"),
                        () => ((IElementController)checkBox).SetValueFromRenderer(CheckBox.IsCheckedProperty, !checkBox.IsChecked), IsUsable(checkBox));
                    return;
                case Image image:
                    var imageTap = TapOf(image);
                    // An image without a single-tap recognizer is left out of the text entirely,
                    // unlike a device screen, which draws every visible image whether or not it
                    // takes a tap.
                    if (imageTap != null)
                        Item("image: " + ImageName(image.Source), imageTap, IsUsable(image));
                    return;
                case ListView listView:
                    ReadList(listView);
                    return;
                case WebView webView:
                    ReadWeb(webView);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line("(busy...)");
                    return;
                case ProgressBar progressBar:
                    Line($"progress: {progressBar.Progress:P0}");
                    return;
            }

            // A layout or content view that takes a tap: one item, with the texts in it.
            if (element is View view && TapOf(view) is Action tap)
            {
                var texts = Texts(view).ToList();
                Item(texts.Count > 0 ? string.Join(" | ", texts) : "(tap area)", tap, IsUsable(view));
                absorbed = true;
            }

            foreach (var child in Children(element))
                WalkSafely(child, absorbed);
        }

        /// <summary>Reads an element; one that fails to show is named, and the rest is read.</summary>
        private void WalkSafely(Element element, bool absorbed)
        {
            try
            {
                Walk(element, absorbed);
            }
            catch (Exception exception)
            {
                Line($"(a {element.GetType().Name} cannot be shown: {Program.Describe(exception)})");
            }
        }

        private void TextField(string kind, InputView field, string placeholder, string text, bool isPassword, int maxLength, BindableProperty textProperty)
        {
            var shown = isPassword ? new string('*', (text ?? string.Empty).Length) : text ?? string.Empty;
            var line = $"{kind} \"{placeholder ?? string.Empty}\": \"{shown}\"";
            if (_blocked || !IsUsable(field) || field.IsReadOnly)
            {
                Line("    " + line + (IsUsable(field) ? string.Empty : " (disabled)"));
                return;
            }

            _controls.Add(new Control(null, typed =>
            {
                var controller = (IElementController)field;
                if (maxLength >= 0 && typed.Length > maxLength)
                    typed = typed.Substring(0, maxLength);
                controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                // The whole typed string is set in one step, so the entry's TextChanged is raised
                // once with the full text. A device keyboard changes the text as each key is
                // typed, raising TextChanged for each change.
                controller.SetValueFromRenderer(textProperty, typed);
                controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }));
            Line($"[{_controls.Count}] {line}");
        }

        private void ReadList(ListView listView)
        {
            var listController = (IListViewController)listView;
            if (listController.HeaderElement != null)
                Walk(listController.HeaderElement, false);

            var usable = IsUsable(listView);
            if (listView.IsPullToRefreshEnabled)
            {
                if (listView.IsRefreshing)
                    Line("(refreshing...)");
                else
                    Item("pull to refresh", listView.BeginRefresh, usable && listController.RefreshAllowed);
            }

            // Every row is made from the template and listed, however long the list is. A ListView
            // on a device makes cells only for the rows within its bounds and shows the others as
            // the list is scrolled.
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            var rows = 0;
            if (listView.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    var header = CellText(MakeCell(() => group.HeaderContent, "group header"));
                    if (!string.IsNullOrWhiteSpace(header))
                        Line("group: " + header);
                    for (var i = 0; i < group.Count; i++, rows++)
                    {
                        var index = i;
                        Row(listView, g, i, MakeCell(() => group[index], $"row {rows + 1}"), usable);
                    }
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++, rows++)
                {
                    var index = i;
                    Row(listView, 0, i, MakeCell(() => items[index], $"row {rows + 1}"), usable);
                }
            }
            if (rows == 0)
                Line("(no rows)");

            if (listController.FooterElement != null)
                Walk(listController.FooterElement, false);
        }

        /// <summary>A row's cell, made from the list's template; null (and said) if the template fails.</summary>
        private Cell MakeCell(Func<Cell> make, string what)
        {
            try
            {
                return make();
            }
            catch (Exception exception)
            {
                Line($"({what} cannot be shown: {Program.Describe(exception)})");
                return null;
            }
        }

        private void Row(ListView listView, int group, int index, Cell cell, bool usable)
        {
            if (cell == null)
                return;
            var text = CellText(cell);
            Item("row: " + (string.IsNullOrWhiteSpace(text) ? "(empty row)" : text),
                () => listView.NotifyRowTapped(group, index, cell, false), usable && cell.IsEnabled);
        }

        private void ReadWeb(WebView webView)
        {
            switch (webView.Source)
            {
                case HtmlWebViewSource html:
                    var lines = HtmlText.Lines(html.Html);
                    foreach (var line in lines)
                        Line("| " + line);
                    if (lines.Count == 0)
                        Line("(empty web view)");
                    foreach (var link in HtmlText.Links(html.Html))
                        Item($"link: {link.Text} ({link.Href})", () => FollowLink(webView, link.Href), IsUsable(webView));
                    break;
                case UrlWebViewSource url:
                    // Only the address is written for a URL source, where a device's web view
                    // would load and show the page itself.
                    Line("web page: " + url.Url);
                    break;
                default:
                    Line("(empty web view)");
                    break;
            }
        }

        /// <summary>
        /// A link tapped in a web view: the page may take the navigation over (and cancel it);
        /// otherwise the web view would load the address, which this device cannot.
        /// </summary>
        private static void FollowLink(WebView webView, string href)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, href);
            ((IWebViewController)webView).SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, href, WebNavigationResult.Failure));
            Program.Notice($"the web view cannot load {href} here (this device has no web engine)");
        }

        #endregion

        #region Dialogs

        private void ReadDialogs(Platform platform, IReadOnlyList<AlertArguments> alerts, DeviceDialogs dialogs, IReadOnlyList<AlertConfig> dialogAlerts)
        {
            if (platform != null && platform.IsBusy)
                Line("(busy...)");

            if (dialogs != null && dialogs.IsLoading)
            {
                Rule('-');
                Line("loading: " + (string.IsNullOrWhiteSpace(dialogs.LoadingTitle) ? "..." : dialogs.LoadingTitle));
            }

            foreach (var alert in alerts)
            {
                Rule('-');
                Line("alert: " + (alert.Title ?? string.Empty));
                if (!string.IsNullOrWhiteSpace(alert.Message))
                    Line(alert.Message);
                var buttons = new List<string>();
                if (alert.Accept != null)
                    buttons.Add(AlertButton(alert.Accept, () => platform.AnswerAlert(alert, true)));
                buttons.Add(AlertButton(alert.Cancel, () => platform.AnswerAlert(alert, false)));
                Line(string.Join("   ", buttons));
            }

            foreach (var alert in dialogAlerts)
            {
                Rule('-');
                Line("alert: " + (alert.Title ?? string.Empty));
                if (!string.IsNullOrWhiteSpace(alert.Message))
                    Line(alert.Message);
                Line(AlertButton(alert.OkText, () => dialogs.Close(alert)));
            }
        }

        private string AlertButton(string text, Action tap)
        {
            _controls.Add(new Control(tap));
            return $"[{_controls.Count}] {text}";
        }

        #endregion

        #region Helpers

        private string Numbered(string text, Action tap, bool usable)
        {
            if (_blocked || !usable)
                return text + (usable ? string.Empty : " (disabled)");
            _controls.Add(new Control(tap));
            return $"[{_controls.Count}] {text}";
        }

        private void Item(string text, Action tap, bool usable)
        {
            if (_blocked || !usable)
            {
                Line("    " + text + (usable ? string.Empty : " (disabled)"));
                return;
            }
            _controls.Add(new Control(tap));
            Line($"[{_controls.Count}] {text}");
        }

        private void Line(string text)
        {
            var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            _text.AppendLine(lines[0]);
            foreach (var more in lines.Skip(1))
                _text.AppendLine("    " + more);
        }

        private void Rule(char c)
        {
            _text.AppendLine(new string(c, Width));
        }

        private static IEnumerable<Element> Children(Element element)
        {
            var children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
                return children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
            return children;
        }

        /// <summary>The view's single-tap recognizers, fired as one tap; null if it takes no tap.</summary>
        private static Action TapOf(View view)
        {
            // Only recognizers that need exactly one tap are gathered, and all of them fire
            // together on one tap. A recognizer whose NumberOfTapsRequired is 2 or more is never
            // fired from this screen, while on a device it fires after that many taps.
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList();
            if (taps.Count == 0)
                return null;
            return () =>
            {
                foreach (var tap in taps)
                    tap.SendTapped(view);
            };
        }

        /// <summary>
        /// An element shows when it is visible, not transparent, and not cut off by a layout
        /// around it that clips to its bounds (a collapsed group, a row animated to no height).
        /// Content beyond a scroll view's window is not cut off: it can be scrolled to.
        /// </summary>
        private static bool IsShown(VisualElement element)
        {
            if (!element.IsVisible || element.Opacity <= 0)
                return false;

            // The element's place in each clipping layout around it, while every view between
            // them has been laid out.
            double x = 0, y = 0;
            var placed = true;
            for (var e = element; e?.Parent is VisualElement parent && !(e is Page); e = parent)
            {
                placed &= e.Width >= 0 && e.Height >= 0;
                x += e.X;
                y += e.Y;
                if (!(parent is Layout layout) || !layout.IsClippedToBounds || parent is ScrollView || layout.Width < 0 || layout.Height < 0)
                    continue;
                if (layout.Width == 0 || layout.Height == 0)
                    return false;
                if (placed && (x >= layout.Width || y >= layout.Height || x + element.Width <= 0 || y + element.Height <= 0))
                    return false;
            }
            return true;
        }

        /// <summary>An element takes input when it and all around it are enabled.</summary>
        private static bool IsUsable(Element element)
        {
            for (var e = element; e != null && !(e is Application); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                    return false;
            }
            return true;
        }

        private static void Click(IButtonController button)
        {
            button.SendPressed();
            button.SendReleased();
            button.SendClicked();
        }

        private static string LabelText(Label label)
        {
            var text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
            return Transform(text, label.TextTransform);
        }

        private static string Transform(string text, TextTransform transform)
        {
            return TextTransformUtilites.GetTransformedText(text ?? string.Empty, transform);
        }

        private static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString() ?? "(image)";
                case null:
                    return "(no image)";
                default:
                    return "(image)";
            }
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case null:
                    return null;
                case TextCell textCell:
                    return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
                case SwitchCell switchCell:
                    return $"{switchCell.Text}: {(switchCell.On ? "on" : "off")}";
                case EntryCell entryCell:
                    return $"{entryCell.Label}: {entryCell.Text}";
                case ViewCell viewCell:
                    return viewCell.View == null ? null : string.Join(" | ", Texts(viewCell.View));
                default:
                    return cell.ToString();
            }
        }

        /// <summary>The visible label and button texts in an element, in order.</summary>
        private static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !IsShown(visual))
                yield break;

            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                        yield return text.Replace("\r\n", " ").Replace('\n', ' ');
                    yield break;
                case Button button:
                    if (!string.IsNullOrWhiteSpace(button.Text))
                        yield return Transform(button.Text, button.TextTransform);
                    yield break;
                case Page _:
                    yield break;
            }

            foreach (var child in Children(element))
            {
                foreach (var text in Texts(child))
                    yield return text;
            }
        }

        #endregion
    }
}
