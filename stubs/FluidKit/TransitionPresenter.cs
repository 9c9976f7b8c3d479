// Stands in for FluidKit.Controls.TransitionPresenter (FluidKit.dll): a panel whose named children
// are swapped with the current Transition.
using System.Windows;
using System.Windows.Controls;

namespace FluidKit.Controls
{
	public class TransitionPresenter : Grid
	{
		private static readonly DependencyProperty TransitionProperty =
			DependencyProperty.Register("Transition", typeof(Transition), typeof(TransitionPresenter), new PropertyMetadata(null));

		public Transition Transition
		{
			get { return (Transition)GetValue(TransitionProperty); }
			set { SetValue(TransitionProperty, value); }
		}

		/// <summary>
		/// Shows the child named toName in place of the child named fromName, animated by Transition
		/// when one is set; the old child is hidden once the transition ends.
		/// </summary>
		public void ApplyTransition(string fromName, string toName)
		{
			var oldElement = FindName(fromName) as FrameworkElement;
			var newElement = FindName(toName) as FrameworkElement;
			if (oldElement == null || newElement == null)
				return;

			Panel.SetZIndex(oldElement, 0);
			Panel.SetZIndex(newElement, 1);
			oldElement.Visibility = Visibility.Visible;
			newElement.Visibility = Visibility.Visible;

			if (Transition == null)
			{
				oldElement.Visibility = Visibility.Collapsed;
				return;
			}

			Transition.Apply(oldElement, newElement, () =>
			{
				oldElement.Visibility = Visibility.Collapsed;
				oldElement.RenderTransform = null;
				newElement.RenderTransform = null;
			});
		}
	}
}
