/*
 * Callbacks a synchronization process makes: completion with result and battery codes plus
 * messages, and a wait display addressed by id.
 */
using System.Collections.Generic;
using ModuleAddInViews;

namespace ModuleAddIns
{
	public interface SynchronizerDelegate
	{
		void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool resignForegroundAfter, IList<ModuleMessage> messages);		
		/// <summary>
		/// The returned id is what the other wait calls take.
		/// </summary>
		string SynchronizerShowWait();
		void SynchronizerHideWait(string id);
		void SynchronizerWaitCancelDisable(string id);
		void SynchronizerUpdateWaitStatus(string id, string message);
		void SynchronizerUpdateWaitCaption(string id, string message);
		bool SynchronizerStoreActivityXml(string activityXml);
	}	
}
