/*
 * Builds a white, centred stack of four parts: an indeterminate progress bar, a large message
 * line, a wrapping caption line and a Cancel button that starts collapsed. The setters only
 * replace TextBlock text, and because they touch WPF elements they must run on the control's UI
 * thread. DeviceSyncControl calls them through its Dispatcher for that reason.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
	/// <summary>
	/// The busy screen shown in the foreground while work runs: a message, an optional caption
	/// and a Cancel button that only DeviceSyncControl shows.
	/// </summary>
	public class WaitControl : UserControl
	{
		private readonly TextBlock _textBlockMessage = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, FontSize = 16 };
		private readonly TextBlock _textBlockCaption = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, TextWrapping = TextWrapping.Wrap };
		/// <summary>
		/// Collapsed takes no layout space until it is made visible. The field is internal so code
		/// in the same assembly can show it, wire its Click and disable it.
		/// </summary>
		internal readonly Button ButtonCancel = new Button { Content = "Cancel", HorizontalAlignment = HorizontalAlignment.Center, Visibility = Visibility.Collapsed };

		public WaitControl()
		{
			var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
			panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 200, Height = 12 });
			panel.Children.Add(_textBlockMessage);
			panel.Children.Add(_textBlockCaption);
			panel.Children.Add(ButtonCancel);
			this.Background = System.Windows.Media.Brushes.White;
			this.Content = panel;
		}

		public void UpdateMessage(string message)
		{
			_textBlockMessage.Text = message;
		}

		internal void UpdateCaption(string caption)
		{
			_textBlockCaption.Text = caption;
		}
	}
}
