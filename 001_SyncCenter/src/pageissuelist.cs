using System.Windows;
using System.Windows.Controls;

using Common;

namespace SyncCenter
{
    /// <summary>
    /// This page just displays a list of errors that the user might have to attend to
    /// </summary>
    public partial class PageIssueList : PageBase
    {
        private PageIssuesModel _dataModel;

        /// <summary>
        /// Shows PageIssuesModel through the DataContext, so all bindings in this page read from
        /// that model.
        /// </summary>
        public PageIssueList(PagesManager pageManager) : base(pageManager)
        {
            InitializeComponent();

            // Create the data model
            _dataModel = new PageIssuesModel();

            // Connect the DataModel to the DataContext
            this.DataContext = _dataModel;
        }

        /// <summary>
        /// Slides left-to-right, the opposite of the right-to-left slide used when moving forward
        /// from setup.
        /// </summary>
        private void ButtonBack(object sender, RoutedEventArgs e)
        {
            // Switch back to the home page
            pageManager.SwitchPage("pageHome", TransitionKind.Slide, TransitionDirection.LeftToRight);
        }
    }
}
