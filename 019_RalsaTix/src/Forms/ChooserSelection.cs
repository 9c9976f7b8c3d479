/*
 * Carries a chooser's picks, each as a name and Guid: employee, jobsite, activity and group.
 * Equipment is a Hashtable mapping Guid keys to name values, and the single-equipment properties
 * read from it.
 */
using RalsaTix.Forms;
using System;
using System.Collections;

namespace RalsaTix.Forms
{
	public class ChooserSelection
	{
		public string EmployeeName;
		public Guid EmployeeGuid;
		
		public string JobsiteName;
		public Guid JobsiteGuid;

		public string ActivityName;
		public Guid ActivityGuid;
		
		public Hashtable Equipments;
		
		public string GroupName;
		public Guid GroupGuid;
		public short GroupKind;

		/// <summary>
		/// Empty Guid when nothing is chosen; throws as soon as a second key is seen.
		/// </summary>
		public Guid EquipmentGuid
		{
			get 
			{
				Guid result = Guid.Empty;
				if(Equipments != null)
				{
					foreach(Guid equipmentGuid in Equipments.Keys)
					{
						if(result != Guid.Empty)
						{
							throw new Exception("Multiple equipments chosen when only one was expected");
						}
						result = equipmentGuid;
					}
				}
				return result;
			}
		}
		
		public string EquipmentName
		{
			get 
			{
				if(EquipmentGuid == Guid.Empty)
					return null;
				return (string)Equipments[EquipmentGuid];
			}
		}
		
		public string Tag;
	}
}
