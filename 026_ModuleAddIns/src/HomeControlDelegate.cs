/*
 * Callbacks an implementer receives with lists of module messages, on close or for storing.
 */
using System.Collections.Generic;
using ModuleAddInViews;

namespace ModuleAddIns
{
	public interface HomeControlDelegate
	{
		void HomeControlClose(IList<ModuleMessage> messages);
		void HomeControlStoreMessages(IList<ModuleMessage> messages);
	}	
}
