/*
 * Shows the notification list, and marks every notification as read when the user goes back to the
 * home page.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyncCenter
{
	public partial class PageNotificationList : PageBase
	{
		public PageNotificationList(PagesManager pageManager)
			: base(pageManager)
		{
			InitializeComponent();
		}

        private void ButtonBack(object sender, RoutedEventArgs e)
        {
            App.NotificationCollection.MarkAllAsRead();
            pageManager.SwitchPage("pageHome", TransitionKind.Slide, TransitionDirection.LeftToRight);
        }
	}
}
