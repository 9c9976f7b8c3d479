/*
 * Builds a white panel holding the wrapped message above a centred row of buttons, and each
 * button's click calls the completion handler with the value fixed for that button when it was
 * made. The control never closes or disables itself, so removing it is left to the handler, and
 * every further click calls the handler again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
	/// <summary>
	/// A message with Yes/No buttons, or with OK alone; the button pressed is passed to the
	/// completion handler as YES or NO (OK gives YES).
	/// </summary>
	public class PromptControl : UserControl
	{
		public const int NO = 0;
		public const int YES = 1;

		private readonly Action<int> _completionHandler;

		public PromptControl(string message, bool showYesNo, Action<int> completionHandler)
		{
			_completionHandler = completionHandler;

			var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
			if (showYesNo)
			{
				buttons.Children.Add(CreateButton("Yes", YES));
				buttons.Children.Add(CreateButton("No", NO));
			}
			else
			{
				// Because OK reports YES, a handler that tests for YES takes an acknowledgement as
				// agreement.
				buttons.Children.Add(CreateButton("OK", YES));
			}

			var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
			panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) });
			panel.Children.Add(buttons);
			this.Background = System.Windows.Media.Brushes.White;
			this.Content = panel;
		}

		private Button CreateButton(string text, int response)
		{
			var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(5) };
			// The lambda captures this call's response, so each button reports its own value: Yes
			// gives 1 and No gives 0.
			button.Click += (sender, e) =>
			{
				// A null handler is allowed, and the buttons then do nothing.
				if (_completionHandler != null)
					_completionHandler(response);
			};
			return button;
		}
	}
}
