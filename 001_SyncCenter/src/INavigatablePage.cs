/*
 * Contract for pages that need to run setup each time they are shown.
 */
namespace SyncCenter
{
    public interface INavigatablePage
    {
        void OnNavigatedTo();
    }
}
