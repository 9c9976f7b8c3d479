/*
 * Enumerations choosing the animation style and direction used when switching pages.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace SyncCenter
{
    public enum TransitionKind
    {
        Flip,
        Cube,
        Slide
    }

    public enum TransitionDirection
    {
        LeftToRight,
        RightToLeft
    }
}
