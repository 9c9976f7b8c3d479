using System;
using System.ComponentModel;
using System.Windows;
using ModuleHostViews;

namespace SyncCenter
{
	/// <summary>
	/// One module in ModuleInfoStore.xml, with its running add-in once loaded and the state of its
	/// row on the apps pages (changes are raised for data binding).
	/// </summary>
	public class ModuleItem : INotifyPropertyChanged
	{
		private bool _isEnabled;
		private bool _isInstalled;
		private bool _isUpdateAvailable;
		private int _downloadPercent;
		// The row's visibilities are held boxed (null until set) so that ModuleItem, and the
		// ModuleStore built on it, load where WPF's assemblies are absent (Mono).
		private object _buttonsVisibility;
		private object _downloadVisibility;
		private object _messageVisibility;

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

		public Guid Guid { get; set; }
		public string Name { get; set; }
		public string LicenseName { get; set; }
		/// <summary>Add-in assembly path, relative to the AddIns folder; empty for SyncCenter itself.</summary>
		public string Path { get; set; }
		/// <summary>Add-in type name passed to AddInStore.FindAddIn.</summary>
		public string Type { get; set; }
		public Version Version { get; set; }
		public bool CanDisable { get; set; }
		public bool RequiresActivation { get; set; }
		public int ListPosition { get; set; }

		public bool IsInstalled
		{
			get { return _isInstalled; }
			set { _isInstalled = value; OnPropertyChanged("IsInstalled"); }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; OnPropertyChanged("IsEnabled"); }
		}

		public bool IsUpdateAvailable
		{
			get { return _isUpdateAvailable; }
			set { _isUpdateAvailable = value; OnPropertyChanged("IsUpdateAvailable"); }
		}

		/// <summary>The running add-in, set once it has been loaded and started.</summary>
		public IModule Module { get; set; }

		public byte[] ModuleImageBytes { get; set; }

		/// <summary>True once the module's UI has been asked for the first time.</summary>
		public bool IsWpfInitialized { get; set; }

		public int DownloadPercent
		{
			get { return _downloadPercent; }
			set { _downloadPercent = value; OnPropertyChanged("DownloadPercent"); }
		}

		public Visibility ButtonsVisibility
		{
			get { return (Visibility)(_buttonsVisibility ?? Visibility.Visible); }
			set { _buttonsVisibility = value; OnPropertyChanged("ButtonsVisibility"); }
		}

		public Visibility DownloadVisibility
		{
			get { return (Visibility)(_downloadVisibility ?? Visibility.Collapsed); }
			set { _downloadVisibility = value; OnPropertyChanged("DownloadVisibility"); }
		}

		public Visibility MessageVisibility
		{
			get { return (Visibility)(_messageVisibility ?? Visibility.Collapsed); }
			set { _messageVisibility = value; OnPropertyChanged("MessageVisibility"); }
		}
	}
}
