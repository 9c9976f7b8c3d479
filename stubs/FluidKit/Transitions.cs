// Stands in for FluidKit.Controls (FluidKit.dll): the transitions SyncCenter's PagesManager uses,
// drawn with 2D render transforms.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FluidKit.Controls
{
	public enum Direction
	{
		LeftToRight,
		RightToLeft
	}

	public abstract class Transition : DependencyObject
	{
		protected static readonly Duration Duration = new Duration(TimeSpan.FromSeconds(0.3));

		/// <summary>
		/// Animates from the old element to the new one; completed is called once the old one is gone.
		/// </summary>
		internal abstract void Apply(FrameworkElement oldElement, FrameworkElement newElement, Action completed);

		protected DoubleAnimation Animate(double from, double to, TimeSpan beginTime)
		{
			return new DoubleAnimation(from, to, Duration) { BeginTime = beginTime };
		}
	}

	/// <summary>
	/// Both elements move sideways by the presenter's width: the old one out, the new one in.
	/// </summary>
	public class SlideTransition : Transition
	{
		private static readonly DependencyProperty DirectionProperty =
			DependencyProperty.Register("Direction", typeof(Direction), typeof(SlideTransition), new PropertyMetadata(Direction.RightToLeft));

		public Direction Direction
		{
			get { return (Direction)GetValue(DirectionProperty); }
			set { SetValue(DirectionProperty, value); }
		}

		internal override void Apply(FrameworkElement oldElement, FrameworkElement newElement, Action completed)
		{
			double width = Math.Max(oldElement.ActualWidth, newElement.ActualWidth);
			double sign = Direction == Direction.RightToLeft ? -1 : 1;
			var oldTransform = new TranslateTransform();
			var newTransform = new TranslateTransform(-sign * width, 0);
			oldElement.RenderTransform = oldTransform;
			newElement.RenderTransform = newTransform;

			var oldAnimation = Animate(0, sign * width, TimeSpan.Zero);
			oldAnimation.Completed += (s, e) => completed();
			oldTransform.BeginAnimation(TranslateTransform.XProperty, oldAnimation);
			newTransform.BeginAnimation(TranslateTransform.XProperty, Animate(-sign * width, 0, TimeSpan.Zero));
		}
	}

	/// <summary>
	/// Turns the old element edge-on about a vertical axis, then turns the new one in from the other side.
	/// </summary>
	public abstract class RotationTransition : Transition
	{
		private static readonly DependencyProperty RotationProperty =
			DependencyProperty.Register("Rotation", typeof(Direction), typeof(RotationTransition), new PropertyMetadata(Direction.RightToLeft));

		public Direction Rotation
		{
			get { return (Direction)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		/// <summary>Horizontal origin (0..1) about which the old element turns; the new one turns about the mirrored origin.</summary>
		protected abstract double OldOrigin { get; }

		internal override void Apply(FrameworkElement oldElement, FrameworkElement newElement, Action completed)
		{
			double oldOrigin = Rotation == Direction.RightToLeft ? OldOrigin : 1 - OldOrigin;
			var oldTransform = new ScaleTransform(1, 1);
			var newTransform = new ScaleTransform(0, 1);
			oldElement.RenderTransformOrigin = new Point(oldOrigin, 0.5);
			newElement.RenderTransformOrigin = new Point(1 - oldOrigin, 0.5);
			oldElement.RenderTransform = oldTransform;
			newElement.RenderTransform = newTransform;

			TimeSpan half = Duration.TimeSpan;
			var oldAnimation = Animate(1, 0, TimeSpan.Zero);
			var newAnimation = Animate(0, 1, half);
			newAnimation.Completed += (s, e) => completed();
			oldTransform.BeginAnimation(ScaleTransform.ScaleXProperty, oldAnimation);
			newTransform.BeginAnimation(ScaleTransform.ScaleXProperty, newAnimation);
		}
	}

	/// <summary>A card flip: both faces turn about the centre.</summary>
	public class FlipTransition : RotationTransition
	{
		protected override double OldOrigin { get { return 0.5; } }
	}

	/// <summary>A cube turn: the old face folds toward the edge it leaves by.</summary>
	public class CubeTransition : RotationTransition
	{
		protected override double OldOrigin { get { return 0.0; } }
	}
}
