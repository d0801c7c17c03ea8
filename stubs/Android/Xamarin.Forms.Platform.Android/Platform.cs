// Stand-in for the Platform of Xamarin.Forms' Android platform (AppCompat), headless. It holds the
// application's page and the modal pages pushed over it (it is the application's global
// navigation, as on Android), and on every frame (each time the main thread runs out of messages)
// it does what the renderers do on a device: it lays the shown pages out on the screen, marks
// their elements as rendered (IsPlatformEnabled), sends Disappearing and Appearing as pages leave
// and come on screen, makes the rows of the shown list views from their templates (sending each
// cell's Appearing), and creates the renderer the app exports ([assembly: ExportRenderer]) for
// each shown element of that type. The alerts pages open (DisplayAlert) stay open until answered.
// Nothing is drawn: the device screen reads the shown pages from here and from Xamarin.Forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform : INavigation, IDisposable
    {
        /// <summary>The action bar a navigation page shows above its page.</summary>
        private const double ActionBarHeight = 56;

        /// <summary>The status bar above the app and the navigation bar below it.</summary>
        private const double SystemBarsHeight = 24 + 48;

        /// <summary>At most this many passes in one frame when the app changes pages while shown.</summary>
        private const int MaxPassesPerFrame = 10;

        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        private static readonly object Shown = new object();

        private readonly Context _context;
        private readonly object _gate = new object();
        private readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        private readonly List<Page> _appeared = new List<Page>();
        private readonly ConditionalWeakTable<Cell, object> _shownCells = new ConditionalWeakTable<Cell, object>();
        private readonly Dictionary<Type, Type> _rendererTypes = new Dictionary<Type, Type>();
        private readonly HashSet<string> _reported = new HashSet<string>();
        private NavigationModel _navModel = new NavigationModel();
        private int _busyCount;
        private bool _inFrame;
        private bool _frameAgain;
        private bool _disposed;

        public Platform(Context context)
        {
            _context = context;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlertRequested);
            MessagingCenter.Subscribe<Page, bool>(this, Page.BusySetSignalName, OnPageBusy);
            FormsAppCompatActivity.BackPressed += HandleBackPressed;
            ActivityThread.AddIdleHandler(Frame);
        }

        /// <summary>The application's page.</summary>
        public Page Page { get; private set; }

        /// <summary>The page on top: the last modal page pushed, else the application's page.</summary>
        public Page TopPage => _navModel.Roots.LastOrDefault();

        /// <summary>The alerts open, oldest first.</summary>
        public IReadOnlyList<AlertArguments> Alerts
        {
            get { lock (_gate) return _alerts.ToArray(); }
        }

        /// <summary>True while a page says it is busy (the activity's progress indicator shows).</summary>
        public bool IsBusy => _busyCount > 0;

        /// <summary>The size pages are laid out at: the screen less the system bars.</summary>
        public static Size ScreenSize
        {
            get
            {
                var screen = Device.Info.ScaledScreenSize;
                return new Size(screen.Width, screen.Height - SystemBarsHeight);
            }
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        /// <summary>Closes an alert with the button chosen: accept, or cancel (false).</summary>
        public void AnswerAlert(AlertArguments alert, bool accept)
        {
            lock (_gate)
            {
                if (!_alerts.Remove(alert))
                    return;
            }
            alert.SetResult(accept);
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, bool>(this, Page.BusySetSignalName);
            FormsAppCompatActivity.BackPressed -= HandleBackPressed;
            ActivityThread.RemoveIdleHandler(Frame);
            for (var i = _appeared.Count - 1; i >= 0; i--)
                Run(_appeared[i].SendDisappearing);
            _appeared.Clear();
            Page = null;
        }

        internal void SetPage(Page newRoot)
        {
            if (Page == newRoot)
                return;

            if (Page != null)
                _navModel = new NavigationModel();

            if (newRoot == null)
            {
                Page = null;
                return;
            }

            _navModel.Push(newRoot, null);
            Page = newRoot;
            Application.Current.NavigationProxy.Inner = this;
            Frame();
        }

        #region INavigation

        IReadOnlyList<Page> INavigation.ModalStack => _navModel.Modals.ToList();

        IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

        void INavigation.InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        Task<Page> INavigation.PopAsync() => ((INavigation)this).PopAsync(true);

        Task<Page> INavigation.PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            var modal = _navModel.PopModal();
            Frame();
            return Task.FromResult(modal);
        }

        Task INavigation.PopToRootAsync() => ((INavigation)this).PopToRootAsync(true);

        Task INavigation.PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        Task INavigation.PushAsync(Page root) => ((INavigation)this).PushAsync(root, true);

        Task INavigation.PushAsync(Page root, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        Task INavigation.PushModalAsync(Page modal) => ((INavigation)this).PushModalAsync(modal, true);

        Task INavigation.PushModalAsync(Page modal, bool animated)
        {
            _navModel.PushModal(modal);
            Frame();
            return Task.CompletedTask;
        }

        void INavigation.RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }

        #endregion

        #region Frames

        private void Frame()
        {
            if (_disposed || Page == null)
                return;

            if (_inFrame)
            {
                _frameAgain = true;
                return;
            }

            _inFrame = true;
            try
            {
                // Pages the app pushes or replaces while others appear are shown in the same frame.
                var passes = 0;
                do
                {
                    _frameAgain = false;
                    var drawn = DrawFrame();
                    if (!drawn.SequenceEqual(ShownPages()))
                        _frameAgain = true;
                }
                while (_frameAgain && ++passes < MaxPassesPerFrame);
            }
            finally
            {
                _inFrame = false;
            }
        }

        /// <summary>Draws the shown pages; gives the pages it drew.</summary>
        private List<Page> DrawFrame()
        {
            var shown = ShownPages();

            for (var i = _appeared.Count - 1; i >= 0; i--)
            {
                var page = _appeared[i];
                if (shown.Contains(page))
                    continue;
                _appeared.RemoveAt(i);
                Run(page.SendDisappearing);
            }

            foreach (var page in shown)
                Render(page);

            LayOut(shown);

            foreach (var page in shown)
            {
                if (_appeared.Contains(page))
                    continue;
                _appeared.Add(page);
                Run(page.SendAppearing);
            }
            return shown;
        }

        private List<Page> ShownPages()
        {
            var shown = new List<Page>();
            var top = TopPage;
            if (top != null)
                AddShownPages(top, shown);
            return shown;
        }

        /// <summary>
        /// The page and the pages shown in it: a flyout page's flyout (the menu drawer, there
        /// even when closed) and detail, a navigation or tabbed page's current page.
        /// </summary>
        private static void AddShownPages(Page page, List<Page> shown)
        {
            shown.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                if (flyoutPage.Flyout != null)
                    AddShownPages(flyoutPage.Flyout, shown);
                if (flyoutPage.Detail != null)
                    AddShownPages(flyoutPage.Detail, shown);
            }
            else if (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                AddShownPages(container.CurrentPage, shown);
            }
        }

        /// <summary>
        /// Lays the top page out on the screen, as the page renderers do: a flyout's drawer is at
        /// most 320 wide, a navigation page shows its page below the action bar. A page that has
        /// not been laid out yet (just pushed, or a new detail) is laid out by its parent.
        /// </summary>
        private void LayOut(List<Page> shown)
        {
            if (shown.Count == 0)
                return;

            var screen = ScreenSize;
            foreach (var page in shown)
            {
                if (page is FlyoutPage flyoutPage)
                {
                    var controller = (IFlyoutPageController)flyoutPage;
                    var flyoutBounds = new Rectangle(0, 0, Math.Min(screen.Width - ActionBarHeight, 320), screen.Height);
                    var detailBounds = new Rectangle(0, 0, screen.Width, screen.Height);
                    if (controller.FlyoutBounds != flyoutBounds)
                        controller.FlyoutBounds = flyoutBounds;
                    if (controller.DetailBounds != detailBounds)
                        controller.DetailBounds = detailBounds;
                }
                else if (page is NavigationPage navigationPage)
                {
                    var bar = navigationPage.CurrentPage != null && NavigationPage.GetHasNavigationBar(navigationPage.CurrentPage) ? ActionBarHeight : 0;
                    var area = new Rectangle(0, bar, screen.Width, screen.Height - bar);
                    var controller = (IPageController)navigationPage;
                    if (controller.ContainerArea != area)
                        controller.ContainerArea = area;
                }
            }

            var root = shown[0];
            var bounds = new Rectangle(0, 0, screen.Width, screen.Height);
            if (root.Bounds != bounds)
                Run(() => root.Layout(bounds));

            foreach (var page in shown.Skip(1))
            {
                if ((page.Width <= 0 || page.Height <= 0) && page.Parent is Page parent)
                    Run(parent.ForceLayout);
            }
        }

        /// <summary>The page and its content (not the pages in it, which are rendered on their own).</summary>
        private void Render(Page page)
        {
            if (!page.IsPlatformEnabled)
                page.IsPlatformEnabled = true;
            EnsureRenderer(page);
            foreach (var child in ((IElementController)page).LogicalChildren)
            {
                if (!(child is Page))
                    RenderElement(child);
            }
        }

        private void RenderElement(Element element)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsPlatformEnabled)
                    visual.IsPlatformEnabled = true;
                EnsureRenderer(visual);
            }

            if (element is ListView listView)
                RenderRows(listView);

            foreach (var child in ((IElementController)element).LogicalChildren)
                RenderElement(child);
        }

        /// <summary>The list's rows (and group headers), made from its templates.</summary>
        private void RenderRows(ListView listView)
        {
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            if (listView.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    ShowCell(() => group.HeaderContent);
                    for (var i = 0; i < group.Count; i++)
                    {
                        var index = i;
                        ShowCell(() => group[index]);
                    }
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var index = i;
                    ShowCell(() => items[index]);
                }
            }
        }

        /// <summary>Shows a row; a row whose template fails is left out, the others are shown.</summary>
        private void ShowCell(Func<Cell> makeCell)
        {
            Cell cell = null;
            Run(() => cell = makeCell());
            if (cell == null)
                return;

            if (cell is ViewCell viewCell && viewCell.View != null)
                RenderElement(viewCell.View);

            if (_shownCells.TryGetValue(cell, out _))
                return;
            _shownCells.Add(cell, Shown);
            Run(cell.SendAppearing);
        }

        private void EnsureRenderer(VisualElement element)
        {
            if (Renderers.TryGetValue(element, out _))
                return;

            var elementType = element.GetType();
            if (!_rendererTypes.TryGetValue(elementType, out var rendererType))
            {
                rendererType = Registrar.Registered.GetHandlerTypeForObject(element);
                if (rendererType != null && !typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                    rendererType = null;
                _rendererTypes[elementType] = rendererType;
            }
            if (rendererType == null)
                return;

            var withContext = rendererType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context) }, null);
            var renderer = (IVisualElementRenderer)(withContext != null
                ? withContext.Invoke(new object[] { _context })
                : Activator.CreateInstance(rendererType, nonPublic: true));
            Renderers.Add(element, renderer);
            Run(() => renderer.SetElement(element));
        }

        /// <summary>
        /// Runs app code of a frame; what it throws is rethrown on the main thread on its own
        /// (once: the same failure in later frames is not reported again), so the rest of the
        /// frame is still drawn.
        /// </summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                // The same failure, whatever runtime frames it went through.
                var failure = string.Join("\n", exception.ToString().Split('\n').Where(line => !line.TrimStart().StartsWith("at System.")));
                if (!_reported.Add(failure))
                    return;
                var error = ExceptionDispatchInfo.Capture(exception);
                ActivityThread.Post(error.Throw);
            }
        }

        #endregion

        #region Alerts and back key

        private void OnAlertRequested(Page sender, AlertArguments arguments)
        {
            lock (_gate)
            {
                _alerts.Add(arguments);
            }
        }

        private void OnPageBusy(Page sender, bool enabled)
        {
            _busyCount = Math.Max(0, enabled ? _busyCount + 1 : _busyCount - 1);
        }

        private bool HandleBackPressed(object sender, EventArgs e)
        {
            return TopPage?.SendBackButtonPressed() ?? false;
        }

        #endregion

        #region Measuring

        /// <summary>
        /// The size a view asks for, estimated from its text and font as an Android view of its
        /// kind would measure it (nothing is drawn here). Text is about half its font size wide
        /// per character and 1.33 times its font size high per line, and wraps at the width given.
        /// </summary>
        public static SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            switch (view)
            {
                case Label label:
                    return Request(MeasureText(label.FormattedText?.ToString() ?? label.Text, label.FontSize, widthConstraint, 0));
                case Button button:
                    var buttonText = MeasureText(button.Text, button.FontSize, widthConstraint, 32);
                    return Request(new Size(Math.Max(88, buttonText.Width), Math.Max(48, buttonText.Height + 24)));
                case Entry entry:
                    var entryText = MeasureText(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, widthConstraint, 16);
                    return Request(new Size(entryText.Width, Math.Max(48, entryText.Height + 24)));
                case Editor editor:
                    var editorText = MeasureText(string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text, editor.FontSize, widthConstraint, 16);
                    return Request(new Size(editorText.Width, Math.Max(48, editorText.Height + 24)));
                case Switch _:
                    return Request(new Size(52, 32));
                case CheckBox _:
                    return Request(new Size(32, 32));
                case ActivityIndicator _:
                    return Request(new Size(48, 48));
                case ProgressBar _:
                    return Request(new Size(Fit(200, widthConstraint), 4));
                case Image image:
                    return Request(image.Source == null ? Size.Zero : new Size(Fit(48, widthConstraint), Fit(48, heightConstraint)));
                default:
                    return Request(Size.Zero);
            }
        }

        private static SizeRequest Request(Size size) => new SizeRequest(size, size);

        private static double Fit(double wanted, double constraint) =>
            double.IsInfinity(constraint) || double.IsNaN(constraint) || constraint < 0 ? wanted : Math.Min(wanted, constraint);

        private static Size MeasureText(string text, double fontSize, double widthConstraint, double padding)
        {
            fontSize = fontSize > 0 ? fontSize : 14;
            var charWidth = fontSize * 0.5;
            var lineHeight = fontSize * 1.33;
            var paragraphs = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            var widest = paragraphs.Max(p => p.Length) * charWidth + padding;
            var width = Fit(widest, widthConstraint);
            var usable = Math.Max(charWidth, width - padding);
            var lines = paragraphs.Sum(p => Math.Max(1, (int)Math.Ceiling(p.Length * charWidth / usable)));
            return new Size(width, lines * lineHeight);
        }

        #endregion
    }
}
