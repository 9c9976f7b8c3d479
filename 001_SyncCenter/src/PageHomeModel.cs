using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SyncCenter
{
	/// <summary>
	/// Data of the home page: the modules that are installed and enabled, rebuilt whenever the
	/// module collection changes.
	/// </summary>
	public class PageHomeModel : INotifyPropertyChanged
	{
		private List<ModuleItem> _modules = new List<ModuleItem>();

		public event PropertyChangedEventHandler PropertyChanged;

		public PageHomeModel()
		{
			App.ModuleCollection.ItemsChanged += OnModuleCollectionChanged;
			OnModuleCollectionChanged(null, null);
		}

		public List<ModuleItem> Modules
		{
			get { return _modules; }
		}

		public void OnModuleCollectionChanged(object sender, EventArgs e)
		{
			_modules = App.ModuleCollection
				.Where(m => m.Guid != Constants.MODULE_GUID_SYNC_CENTER && m.IsInstalled && m.IsEnabled)
				.ToList();

			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("Modules"));
		}
	}
}
