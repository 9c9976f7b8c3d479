/*
 * Plain holder for one contact value, with shared string constants that name the kinds of contact
 * a caller can key it under.
 */
namespace garsaTra.CF.Data
{
	public class Contact
	{
		public static string TYPE_PHONE = "phone";
		public static string TYPE_MOBILE = "mobile";
		public static string TYPE_EMAIL = "email";
		public static string TYPE_IM = "im";
		public static string TYPE_WORK = "work";
		public static string TYPE_FAX = "fax";

		public string Info {get; set;}

		public Contact()
		{
			this.Info = null;
		}

		public Contact(string info)
		{
			this.Info = info;
		}
	}
}
