/*
 * Lists stored activity records for the user to pick, then writes the chosen ones into a zip file
 * on the desktop. OnNavigatedTo rebuilds MyModel from every record XmlStore returns and binds it
 * to the list, showing an empty-state panel instead when there are none. The save button gathers
 * the guids of checked items and passes them to SaveFiles. SaveFiles shows a wait control, writes
 * each record's XML into a fresh temp folder on a background thread, zips that folder, and then
 * dismisses the wait control back on the UI thread. ActivityItem is the row model the list binds
 * to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Collections.ObjectModel;

using System.Threading;
using System.Xml;

using Common;
using Ionic.Zip;


namespace SyncCenter
{
    public partial class PageSupportCollection : PageBase, INavigatablePage
    {
        private PagesManager _pagesManager;

        public PageSupportCollection(PagesManager pagesManager)
        {
            _pagesManager = pagesManager;
            InitializeComponent();
        }

        public ObservableCollection<ActivityItem> MyModel { get; set; }                

        #region INavigatablePage

        public void OnNavigatedTo()
        {
            // MyModel is replaced rather than cleared, so checkmarks from an earlier visit are
            // dropped and the list is rebuilt from the store every time.
            this.MyModel = new ObservableCollection<ActivityItem>();
            
            List<Dictionary<string, string>> userActivity = XmlStore.Instance.GetAllActivity();
            foreach (Dictionary<string, string> map in userActivity)
            {
                // Each map must hold all four keys, since a missing key throws
                // KeyNotFoundException, and moduleGuid must parse as a Guid.
                string guid = map["guid"];
                string moduleGuid = map["moduleGuid"];
                string createdDate = map["createdDate"];
                string sentDate = map["sentDate"];

                string title = App.ModuleCollection.NameForModuleGuid(new Guid(moduleGuid));
                string subtitle = String.Format("created {0}, ", Misc.NiceDateTime(Convert.ToDateTime(createdDate)));
                // An empty sentDate marks an unsent record, giving a subtitle like "created
                // <date>, not sent"; otherwise the send date follows the comma.
                if( sentDate == String.Empty )
                {
                    subtitle += "not sent";
                }
                else
                {
                    subtitle += Misc.NiceDateTime(Convert.ToDateTime(sentDate));
                }

                // IsSent uses the same empty-string test as the subtitle, and it drives the row's
                // DisplayColor.
                ActivityItem item = new ActivityItem() {Guid = guid, Title = title, Subtitle = subtitle, IsSent = (sentDate != String.Empty)};
                this.MyModel.Add(item);
            }
            
            // ItemsSource is reassigned on each visit because MyModel is a new collection each
            // time.
            this.ItemsControlList.ItemsSource = MyModel;

            // if the list is empty, display that instead of the list
            if (MyModel.Count == 0)
            {
                this.StackPanelEmpty.Visibility = Visibility.Visible;
                this.GridList.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.StackPanelEmpty.Visibility = Visibility.Collapsed;
                this.GridList.Visibility = Visibility.Visible;
            }

        }

        #endregion

        private void OnButtonBack(object sender, RoutedEventArgs e)
        {
            _pagesManager.SwitchPage("pageSupport", TransitionKind.Slide, TransitionDirection.LeftToRight);
        }

        private void OnButtonSave(object sender, RoutedEventArgs e)
        {
            List<string> guids = new List<string>();
            foreach (ActivityItem item in MyModel)
            {
                if (item.IsChecked)
                {
                    guids.Add(item.Guid);
                }
            }

            // With nothing checked, only the prompt is shown; no wait control or thread is
            // started.
            if (guids.Count == 0)
            {
                _pagesManager.PresentPrompt("Choose one or more activity XML files", false, null);
                return;
            }

            SaveFiles(guids);
        }

        private void SaveFiles(List<String> guids)
        {
            WaitControl control = new WaitControl();
            control.UpdateMessage("Saving Files");
            _pagesManager.PresentInForeground(control);

            // The writing and zipping run off the UI thread so the wait control can render
            // meanwhile; the closure captures the guids list.
            Thread thread = new Thread(delegate()
                              {
                                  // A random name under the temp path gives each save its own
                                  // folder, so files from earlier saves are not zipped in.
                                  string randomPath = Path.GetRandomFileName();
                                  randomPath = Path.Combine(Path.GetTempPath(), randomPath);
                                  Directory.CreateDirectory(randomPath);

                                  int activityNum = 0;
                                  foreach (string guid in guids)
                                  {
                                      DateTime created = XmlStore.Instance.GetCreatedDate(new Guid(guid));
                                      XmlDocument activityXml = XmlStore.Instance.GetActivityXml(new Guid(guid));

                                      // The index prefix keeps names distinct when two records
                                      // share a creation second; for example, index 0 created at
                                      // 9:05:07 gives a name starting "0_" and ending
                                      // "_09_05_07.jcnu".
                                      string name = String.Format("{0}_{1:D4}_{2:D2}_{3:D2}_{4:D2}_{5:D2}_{6:D2}.jcnu",
                                                                  activityNum, created.Year, created.Month, created.Day, created.Hour, created.Minute,
                                                                  created.Second);

                                      File.WriteAllText(Path.Combine(randomPath, name), activityXml.InnerXml);

                                      activityNum++;
                                  }

                                  // The zip is named from the current local time down to the
                                  // second, so two saves in the same second target the same path.
                                  string zipPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                  zipPath = Path.Combine(zipPath, String.Format("ActivityFiles_{0:D4}_{1:D2}_{2:D2}_{3:D2}_{4:D2}_{5:D2}.zip",
                                                                                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                                  ZipFile zipFile = new ZipFile();
                                  zipFile.AddDirectory(randomPath);
                                  zipFile.Save(zipPath);

                                  // UI elements may only be touched on their own thread, so the
                                  // wait control is dismissed through the Dispatcher.
                                  Dispatcher.Invoke(new Action(delegate { _pagesManager.DismissForeground(); }));
                              }) {Name = "SaveThread", IsBackground = true};

            // As a background thread, the save does not keep the process alive if the app exits
            // first.
            thread.Start();
        }

    }

    /// <summary>
    /// Row model for the activity list; OnButtonSave reads IsChecked to decide which records to
    /// export.
    /// </summary>
    public class ActivityItem
    {
        public string Guid { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool IsChecked { get; set; }
        public bool IsSent { get; set; }

        public SolidColorBrush DisplayColor
        {
            get
            {
                // Sent rows are green and unsent rows yellow; a new brush is built on every read.
                if (IsSent)
                    return new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                else
                    return new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
            }
        }
    }
}
