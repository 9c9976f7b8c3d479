/*
 * Hosts the application's pages and a stack of overlay layers. Pages are created on demand by
 * LoadPage, cached by id string in Pages, and swapped by SwitchPage through an animated transition
 * between the OldPage and NewPage panels. Overlays such as prompts, wait indicators and the splash
 * are wrapped in grids stacked in GridContent and tracked in _foregroundGrids; each fades in and
 * disables the layer beneath it, and on dismissal fades out before being removed and re-enabling
 * the new top layer. The constructor shows the first page and the splash, then starts modules on a
 * background thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common;
using FluidKit.Controls;
using Timer = System.Timers.Timer;

namespace SyncCenter
{
    public partial class PagesManager : UserControl
    {
        /// <summary>
        /// The page currently shown and its id; SwitchPage compares against the id to skip
        /// navigating to the page already on screen.
        /// </summary>
        private UserControl currentPageItem;
        private string currentPageItemIdCode;
        /// <summary>
        /// Page cache keyed by id; a page stays here, keeping its state, until UnloadPage removes
        /// it.
        /// </summary>
        private Dictionary<string, UserControl> Pages = new Dictionary<string, UserControl>();
        private double _animationFadeDuration = 0.1;
        /// <summary>
        /// Overlay grids in presentation order, newest last; GetForeground walks it from the end so
        /// the newest grid with a given id is found first.
        /// </summary>
        private IList<Grid> _foregroundGrids = new List<Grid>();
        
        public PagesManager()
        {
            InitializeComponent();

            string splashId = null;

            try
            {                
                // Without stored credentials the first page is setup, otherwise home; on this
                // first call SwitchPage places the page with no transition.
                if (AppSettings.Instance.HasCredentials == false)
                {
                    SwitchPage("pageSetup");
                }
                else
                {
                    SwitchPage("pageHome");
                }

                SplashControl splash = new SplashControl();
                // The splash gets a fresh unique id so dismissing it cannot remove a prompt or
                // wait overlay presented with the default id, and the default-id dismissals cannot
                // remove it.
                splashId = PresentInForeground(splash, Guid.NewGuid().ToString());
            }
            catch (Exception ex)
            {
                LogFile.Instance.Exception(ex);
            }
            
            // Start all previously-enabled modules
            var t = new System.Threading.Thread(new System.Threading.ThreadStart(delegate
            {
                // Module startup runs off the UI thread while the splash stays up until it
                // finishes.
                App.ModuleCollection.Start();

                // Back on the UI thread: if the setup above threw before the splash was shown,
                // splashId is still null, no overlay matches and DismissForeground just logs an
                // error.
                this.Dispatcher.Invoke(
                    (Action)(() =>
                    {
                        DismissForeground(splashId);

                        // The last active module is shown again only when it is still enabled
                        // after startup.
                        if (AppSettings.Instance.ActiveModuleGuid.HasValue)
                        {
                            if (App.ModuleCollection.ModuleIsEnabled(AppSettings.Instance.ActiveModuleGuid.Value))
                            {
                                App.ModuleCollection.ShowModule(AppSettings.Instance.ActiveModuleGuid.Value);
                            }
                        }
                    })
                );
            }));
            // STA is the apartment model WPF requires on threads that create UI elements.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Name = "ModuleLoadThread";
            t.IsBackground = true;
            t.Start();
        }

        public PageHome GetHomePage()
        {
            // Throws KeyNotFoundException if the home page has not been loaded yet, and
            // InvalidCastException if the cached entry is not a PageHome.
            return (PageHome)Pages["pageHome"];
        }

        public void ClearForeground()
        {
            // Removes every child of GridContent at once, with no fade-out animation.
            GridContent.Children.Clear();
        }

        public string PresentInForeground(UIElement element)
        {
            // Overlays presented without an id share the empty-GUID string, so DismissForeground()
            // removes the newest of them, giving stack order to prompts and wait controls.
            return PresentInForeground(element, Guid.Empty.ToString());
        }

        public string PresentInForeground(UIElement element, string id)
        {
            // A null element presents nothing and returns null in place of an id.
            if (element == null)
            {
                return null;
            }

            Grid grid = new Grid();
            grid.Uid = id;
            // Starts fully transparent and is faded to 1 over _animationFadeDuration (0.1 s) by
            // the storyboard below.
            grid.Opacity = 0;
            grid.Visibility = Visibility.Visible;
            grid.Children.Add(element);

            // Disable the grid directly beneath this one
            if (GridContent.Children.Count > 0)
            {
                // Disabling the current top child blocks input to the layer beneath while the new
                // overlay is up; the completion handler of the dismissal re-enables it.
                GridContent.Children[GridContent.Children.Count - 1].IsEnabled = false;
            }

            _foregroundGrids.Add(grid);
            GridContent.Children.Add(grid);

            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From = 0.0;
            animation1.To = 1.0;
            animation1.Duration = new Duration(TimeSpan.FromSeconds(_animationFadeDuration));

            Storyboard panelStoryboard = new Storyboard();

            Storyboard.SetTarget(animation1, grid);
            Storyboard.SetTargetProperty(animation1, new PropertyPath(Grid.OpacityProperty));

            panelStoryboard.Children.Add(animation1);
            panelStoryboard.Begin();
                        
            App.ForegroundActive = true;

            // Callers pass this id to DismissForeground(string) to remove this particular overlay.
            return grid.Uid;
        }

        public UIElement GetForeground(string id)
        {
            // Because the field is typed IList, Reverse here is LINQ's non-mutating
            // Enumerable.Reverse, walking from the newest grid back; among duplicate ids the
            // newest wins.
            foreach (UIElement element in _foregroundGrids.Reverse())
            {
                if (element.Uid == id)
                {
                    return element;
                }
            }

            return null;
        }

        public void DismissForeground()
        {
            DismissForeground(Guid.Empty.ToString());
        }

        public void DismissForeground(string id)
        {
            UIElement element = GetForeground(id);

            if (element == null)
            {
                LogFile.Instance.Error("DismissForeground with no grid");
                return;
            }

            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From = 1;
            animation1.To = 0.0;
            animation1.Duration = new Duration(TimeSpan.FromSeconds(_animationFadeDuration));

            Storyboard panelStoryboard = new Storyboard();

            Storyboard.SetTarget(animation1, element);
            Storyboard.SetTargetProperty(animation1, new PropertyPath(Grid.OpacityProperty));

            panelStoryboard.Children.Add(animation1);
            // The grid is removed only when the fade completes, so until then it is still in
            // _foregroundGrids and GetForeground can still return it.
            panelStoryboard.Completed += OnDismissForegroundStoryboardCompleted;
            panelStoryboard.Begin();
        }

        private void OnDismissForegroundStoryboardCompleted(object sender, EventArgs e)
        {
            // The Completed sender is the storyboard's ClockGroup; its first timeline child is the
            // opacity animation, whose target is the grid being dismissed.
            Grid grid = (Grid)Storyboard.GetTarget((sender as ClockGroup).Timeline.Children.First());
            _foregroundGrids.Remove(grid);
            GridContent.Children.Remove(grid);

            // Enable the grid now at top
            if (GridContent.Children.Count > 0)
            {
                // Restores input to the layer now on top, undoing the disable done when the
                // dismissed grid was presented.
                GridContent.Children[GridContent.Children.Count - 1].IsEnabled = true;
            }

            App.ForegroundActive = false;
        }

        public void PresentPrompt(string message, bool showYesNo, Action<int> completionHandler)
        {
            // The prompt's response callback first dismisses the newest default-id overlay,
            // normally this prompt, then forwards the response; with a null completionHandler the
            // prompt is just dismissed.
            PromptControl promptControl = new PromptControl(message, showYesNo,
                                                            (response) =>
                                                                {
                                                                    DismissForeground();

                                                                    if (completionHandler != null)
                                                                    {
                                                                        completionHandler(response);
                                                                    }
                                                                });
            
            PresentInForeground(promptControl);
        }

        public bool PageIsLoaded(string pageItemIdCode)
        {
            // True once SwitchPage has created the page and until UnloadPage removes it.
            return Pages.ContainsKey(pageItemIdCode);
        }

        public void UnloadPage(string pageItemIdCode)
        {
            // Unloading an absent id does nothing; the next SwitchPage to this id constructs a
            // fresh page instance.
            if (Pages.ContainsKey(pageItemIdCode))
            {
                Pages.Remove(pageItemIdCode);
            }
        }

        private void LoadPage(string pageItemIdCode)
        {
            // Each page receives this manager so it can navigate and present overlays. An
            // unrecognized id adds nothing, so the Pages lookup in SwitchPage then throws
            // KeyNotFoundException.
            switch (pageItemIdCode)
            {
                case "pageHome":
                    Pages.Add(pageItemIdCode, new PageHome(this));
                    break;
                case "pageApps":
                    Pages.Add(pageItemIdCode, new PageApps(this));
                    break;
                case "pageAppsManage":
                    Pages.Add(pageItemIdCode, new PageAppsManage(this));
                    break;
                case "pageSettings":
                    Pages.Add(pageItemIdCode, new PageSettings(this));
                    break;
                case "pageSetup":
                    Pages.Add(pageItemIdCode, new PageSetup(this));
                    break;
                case "pageSupport":
                    Pages.Add(pageItemIdCode, new PageSupport(this));
                    break;
                case "pageSupportNetwork":
                    Pages.Add(pageItemIdCode, new PageSupportNetwork(this));
                    break;
                case "pageSupportCollection":
                    Pages.Add(pageItemIdCode, new PageSupportCollection(this));
                    break;
                case "pageNotificationList":
                    Pages.Add(pageItemIdCode, new PageNotificationList(this));
                    break;
                case "pageIssueList":
                    Pages.Add(pageItemIdCode, new PageIssueList(this));
                    break;
                case "pageAccountDetails":
                    Pages.Add(pageItemIdCode, new PageAccountDetails(this));
                    break;
            }
        }

        public void SwitchPage(string pageItemIdCode)
        {
            // Defaults to a cube transition, right to left.
            SwitchPage(pageItemIdCode, TransitionKind.Cube, TransitionDirection.RightToLeft);
        }

        public void SwitchPage(string pageItemIdCode, TransitionKind transitionKind)
        {
            SwitchPage(pageItemIdCode, transitionKind, TransitionDirection.RightToLeft);
        }

        public void SwitchPage(string pageItemIdCode, TransitionKind transitionKind, TransitionDirection transitionDirection)
        {
            // Pages are loaded lazily; this check also keeps the Dictionary.Add calls in LoadPage
            // from throwing on an id already cached.
            if (Pages.ContainsKey(pageItemIdCode) == false)
            {
                LoadPage(pageItemIdCode);
            }

            // Switching to the page already shown does nothing, and OnNavigatedTo is not called
            // again.
            if (currentPageItemIdCode != pageItemIdCode)
            {
                if (currentPageItem != null)
                {
                    // Both panels are emptied first because a WPF element can have one visual
                    // parent only: the outgoing page is usually still a child of NewPage from the
                    // previous switch and must be detached before it is added to OldPage.
                    OldPage.Children.Clear();
                    NewPage.Children.Clear();

                    OldPage.Children.Add(currentPageItem);
                    currentPageItem = Pages[pageItemIdCode];
                    NewPage.Children.Add(currentPageItem);

                    // The transition objects are shared resource instances whose direction is
                    // overwritten on each switch; a TransitionKind not listed leaves the
                    // container's previous transition in place.
                    switch (transitionKind)
                    {
                        case TransitionKind.Flip:
                        {
                            FlipTransition flipTransition = Resources["FlipTransition"] as FlipTransition;

                            if (transitionDirection == TransitionDirection.RightToLeft)
                            {
                                flipTransition.Rotation = Direction.RightToLeft;
                            }
                            else
                            {
                                flipTransition.Rotation = Direction.LeftToRight;
                            }

                            TransitionContainer.Transition = flipTransition;
                        }
                            break;

                        case TransitionKind.Cube:
                        {
                            CubeTransition cubeTransition = Resources["CubeTransition"] as CubeTransition;

                            if (transitionDirection == TransitionDirection.RightToLeft)
                            {
                                cubeTransition.Rotation = Direction.RightToLeft;
                            }
                            else
                            {
                                cubeTransition.Rotation = Direction.LeftToRight;
                            }

                            TransitionContainer.Transition = cubeTransition;
                        }
                            break;

                        case TransitionKind.Slide:
                        {
                            SlideTransition slideTransition = Resources["SlideTransition"] as SlideTransition;

                            if (transitionDirection == TransitionDirection.RightToLeft)
                            {
                                slideTransition.Direction = Direction.RightToLeft;
                            }
                            else
                            {
                                slideTransition.Direction = Direction.LeftToRight;
                            }

                            TransitionContainer.Transition = slideTransition;
                        }
                            break;
                    }

                    // Animates from the OldPage panel's content to the NewPage panel's content,
                    // naming the two panels.
                    TransitionContainer.ApplyTransition("OldPage", "NewPage");
                }
                else
                {
                    // First page ever shown: there is nothing to transition from, so it goes into
                    // NewPage directly.
                    currentPageItem = Pages[pageItemIdCode];
                    NewPage.Children.Add(currentPageItem);
                }

                currentPageItemIdCode = pageItemIdCode;

                // Pages implementing INavigatablePage refresh their content here each time they
                // become current, after the panels have been swapped.
                if (currentPageItem is INavigatablePage)
                {
                    (currentPageItem as INavigatablePage).OnNavigatedTo();
                }
            }
        }
    }
}
