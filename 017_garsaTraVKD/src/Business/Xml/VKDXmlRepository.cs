/*
 * Turns a jobClockNET XML Refresh document into entity objects and records changes in a second,
 * in-memory Activity document. Every write (saving or deleting a vkd entry, assigning a keytab,
 * marking one returned) goes through GetEmployee. GetEmployee builds the Activity skeleton on
 * first use and copies the employee element from Refresh into it, so edits land on that copy. Save
 * moves the finished document to the Activity property and clears the working field, so the next
 * write starts a fresh document. Keytab GUIDs live in a list that is kept for the life of the
 * instance, and the computer id and serial counter are persisted through the settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using garsaTra.EntityFramework.Entities;
using JobClockNET.Client.XmlGenerator;

namespace garsaTra.VKD.Business.Xml
{
    // The EF entities, not the same-named garsaTra classes that the enclosing namespaces hold
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;
    using VKDGroup = garsaTra.EntityFramework.Entities.VKDGroup;

    /// <summary>
    /// This class implements logic for working with <see cref="XDocument"/> files. 
    /// It provides an abstraction layer for working with <see cref="XDocument"/> files.
    /// </summary>
    public class VKDXmlRepository : IVKDRepository
    {
        /// <summary>
        /// Lower bound for the id that GetComputerId accepts from the JCNET service. For example, a
        /// returned 0x0FFF throws before anything is stored.
        /// </summary>
        private const UInt16 _smallestAccesptedComputerId = 0x1001;

        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="VKDXmlRepository"/> class.
        /// </summary>
        /// <param name="Refresh">Refresh document.</param>
        public VKDXmlRepository(XDocument Refresh)
            : this(Refresh, new VKDXmlSettings(), new JCNETComputerId())
        {
        }
        #endregion

        #region Members
        /// <summary>
        /// Creates an instance of <see cref="VKDXmlRepository"/> class with injected object.
        /// </summary>
        /// <param name="Refresh">Refresh document.</param>
        /// <param name="XmlSettings">Settings.</param>
        /// <param name="JCNETComputerId">JCNET computer identifier.</param>
        public VKDXmlRepository(XDocument Refresh, VKDXmlSettings XmlSettings, JCNETComputerId JCNETComputerId)
        {
            // Every query chains Element calls from jobClockNET/packet without null checks, so
            // this document must contain that path and the container each query reads.
            this.Refresh = Refresh;
            _xmlSettings = XmlSettings;
            _jcnetComputerId = JCNETComputerId;
        }

        /// <summary>
        /// Holds the persisted computer id and serial counter. It is saved after each change made
        /// through this class.
        /// </summary>
        private VKDXmlSettings _xmlSettings = null;

        private JCNETComputerId _jcnetComputerId = null;

        /// <summary>
        /// The change document being built. It is null until the first write and becomes null again
        /// after Save.
        /// </summary>
        private XDocument _activity = null;

        /// <summary>
        /// Keytabs registered through GetKeytabGuid, matched by serial number. Save does not clear
        /// this list, so GUIDs stay stable for the repository's lifetime.
        /// </summary>
        private List<Keytab> _keytabs = new List<Keytab>();
        #endregion

        #region IVKDRepository Members
        public XDocument Refresh { get; set; }

        /// <summary>
        /// Receives the completed change document when Save runs.
        /// </summary>
        public XDocument Activity { get; set; }
        #endregion

        #region Xml Helper Methods 
        /// <summary>
        /// Gets a date/time value from the specified element.
        /// </summary>
        /// <param name="Element"><see cref="XElement" /> from which the attribute value will be parsed.</param>
        /// <param name="Attribute">Attribute name in <see cref="XElement" /></param>
        /// <returns>The date/time value of the specified attribute.</returns>
        private DateTime? GetDateTimeAttribute(XElement Element, String Attribute)
        {
            // A missing attribute gives null. A present but unparsable value throws
            // FormatException, because DateTime.Parse uses the current culture.
            DateTime? value = null;

            if (Element.Attribute(Attribute) != null)
            {
                value = DateTime.Parse(Element.Attribute(Attribute).Value);
            }

            return value;
        }

        /// <summary>
        /// Gets a string value from the specified element.
        /// </summary>
        /// <param name="ParentElement">Parent element.</param>
        /// <param name="Element">Element from which the string value will be parsed.</param>
        /// <returns>The string value of the specified element.</returns>
        private string GetStringElement(XElement ParentElement, String Element)
        {
            // A missing element and an empty element both come back as an empty string.
            String value = String.Empty;

            if (ParentElement.Element(Element) != null)
            {
                value = ParentElement.Element(Element).Value;
            }

            return value;
        }

        /// <summary>
        /// Gets an integer value from the specified element.
        /// </summary>
        /// <param name="ParentElement">Parent element.</param>
        /// <param name="Element">Element from which the integer value will be parsed.</param>
        /// <param name="Default">The default value.</param>
        /// <returns>The integer value of the specified element.</returns>
        private int GetIntElement(XElement ParentElement, String Element, int Default = 0)
        {
            Int32 value = Default;

            if (ParentElement.Element(Element) != null)
            {
                // TryParse sets value to 0 on failure, so Default applies only when the element is
                // absent. For example, <color>red</color> yields 0 even if Default is 5.
                Int32.TryParse(ParentElement.Element(Element).Value, out value);
            }

            return value;
        }

        /// <summary>
        /// Gets a short value from the specified element.
        /// </summary>
        /// <param name="ParentElement">Parent element.</param>
        /// <param name="Element">Element from which the short value will be parsed.</param>
        /// <param name="Default">The default value.</param>
        /// <returns>The short value of the specified element.</returns>
        private Int16 GetShortElement(XElement ParentElement, String Element, Int16 Default)
        {
            Int16 value = Default;

            if (ParentElement.Element(Element) != null)
            {
                // Same rule as GetIntElement: unparsable text gives 0, not Default.
                Int16.TryParse(ParentElement.Element(Element).Value, out value);
            }

            return value;
        }
        #endregion

        #region IVKDRepository Members

        /// <summary>
        /// Null before the first write and again after Save.
        /// </summary>
        public XDocument ActivityFile
        {
            get { return _activity; }
        }

        private void CheckActivityFile()
        {
            if (_activity == null)
            {
                // Builds an Upload/Refresh/Success header stamped with the machine name and the
                // current UTC time. It is parsed into an XDocument so employees can be added under
                // jobClockNET/packet.
                var gen = new GeneratorVerTwo(
                    String.Empty,
                    System.Environment.MachineName,
                    e_JcNetTwoMethod.Upload, e_JcNetTwoType.Refresh, e_JcNetValidationType.Success, DateTime.UtcNow);

                _activity = XDocument.Parse(gen.ToString());
            }
        }
        /// <summary>
        /// Gets the Employee from the Activity file or Refresh file, adding it to the Activity file
        /// if it doesn't exist.
        /// </summary>
        /// <param name="EmployeeGuid">Employee unique GUID identifier.</param>
        /// <returns>The employee XML element.</returns>
        public XElement GetEmployee(Guid EmployeeGuid)
        {
            // Must run first, because the lookup below dereferences _activity.
            CheckActivityFile();
            // Check the Activity file
            XElement employee = GetEmployeeFromXDocument(_activity, EmployeeGuid);

            // If it doesn't exist in the Activity file, Find it in the Refresh
            // and add it to the Activity file.
            if (employee == null)
            {
                employee = GetEmployeeFromXDocument(Refresh, EmployeeGuid);

                if (employee != null)
                {
                    // The employees container is created on demand, with the schemaID attribute,
                    // the first time an employee is copied in.
                    if (_activity.Element("jobClockNET").Element("packet").Element("employees") == null)
                    {
                        _activity.Element("jobClockNET").Element("packet").Add(new XElement("employees", new XAttribute("schemaID", "100")));
                    }

                    // Add the employee to the Activity file and refetch it to
                    // get the employee from its new location.
                    _activity.Element("jobClockNET").Element("packet").Element("employees").Add(employee);
                    // Adding an element that already has a parent adds a clone, so the variable
                    // would still point into Refresh. Refetching makes later edits change the
                    // Activity copy and leave Refresh untouched.
                    employee = GetEmployeeFromXDocument(_activity, EmployeeGuid);
                }
            }

            // Null when the GUID is in neither document. Callers treat that as "do nothing".
            return employee;
        }

        private XElement GetEmployeeFromXDocument(XDocument XDoc, Guid EmployeeGuid)
        {
            XElement employee = null;

            if (XDoc.Element("jobClockNET").Element("packet").Element("employees") != null)
            {
                // Every employee element needs a parsable guid attribute, or Guid.Parse throws
                // during the scan. The first match wins.
                employee = XDoc.Element("jobClockNET").Element("packet").Element("employees").Elements("employee").Where(r => Guid.Parse(r.Attribute("guid").Value) == EmployeeGuid).FirstOrDefault();
            }

            return employee;
        }

        /// <summary>
        /// The query is deferred and runs each time it is enumerated. Status "0" rows are skipped,
        /// and missing guid, createdDate or status attributes throw while enumerating.
        /// </summary>
        public IQueryable<garsaTra.EntityFramework.Entities.Employee> GetEmployees()
        {
            // status of 0 is deleted.
            IEnumerable<Employee> employees = Refresh.Element("jobClockNET").Element("packet").Element("employees")
                .Elements("employee").Where(r => r.Attribute("status").Value != "0")                
                .Select(r => new Employee()
                {
                    EmployeeGUID = Guid.Parse(r.Attribute("guid").Value),
                    CreatedDate = DateTime.Parse(r.Attribute("createdDate").Value),
                    ModifiedDate = GetDateTimeAttribute(r, "modifiedDate"),
                    Status = Int16.Parse(r.Attribute("status").Value),
                    EmployeeNumber = GetStringElement(r, "number"),
                    FirstName = GetStringElement(r, "firstName"),
                    MiddleName = GetStringElement(r, "middleName"),
                    LastName = GetStringElement(r, "lastName"),
                    Suffix = GetStringElement(r, "suffix"),
                    PIN = GetStringElement(r, "pin"),
                    LanguageID = GetShortElement(r, "languageID", 0)
                });

            // AsQueryable wraps the in-memory sequence, so further LINQ runs as object queries
            // that re-read Refresh.
            return employees.AsQueryable<Employee>();
        }

        public IQueryable<garsaTra.EntityFramework.Entities.VKDGroup> GetVKDGroups()
        {
            // Requires a vkdGroups element. A group without a name element gets an empty
            // DisplayName.
            var results = Refresh.Element("jobClockNET").Element("packet").Element("vkdGroups")
                .Elements("vkdGroup")
                .Select(r => new VKDGroup()
                    {
                        VKDGroupGUID = Guid.Parse(r.Attribute("guid").Value),
                        DisplayName = GetStringElement(r, "name")
                    });

            return results.AsQueryable();
        }

        public VKDGroupEmployee GetVKDGroupEmployee(Guid EmployeeGuid)
        {
            // Pairs each employee's vkd element with the group whose guid string matches groupGuid
            // exactly, so a vkd pointing to an unknown group or a differently cased GUID drops
            // out. It then keeps the rows whose parent employee GUID matches, ignoring case. Only
            // Refresh is read, so changes from SaveVKDGroupEmployee are not visible here.
            var querry = Refresh.Element("jobClockNET").Element("packet").Element("employees")
                .Elements("employee").Elements("vkd")
                .Join(Refresh.Element("jobClockNET").Element("packet").Element("vkdGroups")
                .Elements("vkdGroup"),
                r => r.Attribute("groupGuid").Value,
                vg => vg.Attribute("guid").Value,
                (r, vg) => new { r, vg })
                .Where(a => a.r.Parent.Attribute("guid").Value.Equals(EmployeeGuid.ToString(), StringComparison.CurrentCultureIgnoreCase))                
                .Select(a => new VKDGroupEmployee
                {                    
                    VKDGroupGUID = Guid.Parse(a.r.Attribute("groupGuid").Value),
                    EmployeeGUID = Guid.Parse(a.r.Parent.Attribute("guid").Value),
                    ModelNumber = Int16.Parse(a.r.Attribute("modelNumber").Value ),
                    DeviceSerialNumber = Int64.Parse(a.r.Attribute("serialNumber").Value)
                });

            // Null when the employee has no joinable vkd entry.
            return querry.FirstOrDefault();
        }

        public void SaveVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee)
        {
            // Going through GetEmployee puts the edit on the Activity copy. An unknown employee is
            // silently ignored.
            var employee = GetEmployee(VKDGroupEmployee.EmployeeGUID);

            if (employee != null)
            {
                // One vkd element per employee is reused, and its attributes are overwritten on
                // each save.
                if (employee.Element("vkd") == null)
                {
                    employee.Add(new XElement("vkd"));
                }

                XElement vkdElement = employee.Element("vkd");

                AddOrUpdateAttribute(vkdElement, "groupGuid", VKDGroupEmployee.VKDGroupGUID.ToString());
                AddOrUpdateAttribute(vkdElement, "serialNumber", VKDGroupEmployee.DeviceSerialNumber.ToString());
                AddOrUpdateAttribute(vkdElement, "modelNumber", VKDGroupEmployee.ModelNumber.ToString());
            }
        }

        /// <summary>
        /// Existing attributes are updated rather than added, because XElement.Add throws when an
        /// attribute name is already present.
        /// </summary>
        private void AddOrUpdateAttribute(XElement element, string attributeName, string value)
        {
            if (element.Attribute(attributeName) == null)
                element.Add(new XAttribute(attributeName, value));
            else
                element.Attribute(attributeName).Value = value;
        }

        public VKDGroupEmployee GetVKDGroupEmployee(long? DeviceSerialNumber)
        {
            // Same join as the GUID overload, filtered by serial number instead. A null
            // DeviceSerialNumber never equals a parsed Int64, so the result is null. Every joined
            // row needs a parsable serialNumber until a match is found.
            var querry = Refresh.Element("jobClockNET").Element("packet").Element("employees")
                .Elements("employee").Elements("vkd")
                .Join(Refresh.Element("jobClockNET").Element("packet").Element("vkdGroups")
                .Elements("vkdGroup"),
                r => r.Attribute("groupGuid").Value,
                vg => vg.Attribute("guid").Value,
                (r, vg) => new { r, vg })

                .Where(a => 
                    Int64.Parse(a.r.Attribute("serialNumber").Value) == DeviceSerialNumber)
                .Select(a => new VKDGroupEmployee
                {
                    VKDGroupGUID = Guid.Parse(a.r.Attribute("groupGuid").Value),
                    EmployeeGUID = Guid.Parse(a.r.Parent.Attribute("guid").Value),
                    ModelNumber = Int16.Parse(a.r.Attribute("modelNumber").Value),
                    DeviceSerialNumber = Int64.Parse(a.r.Attribute("serialNumber").Value)
                });

            return querry.FirstOrDefault();
        }

        public IQueryable<garsaTra.EntityFramework.Entities.DeviceHolderActivity> GetAssignedVirtualKeytabs(Guid EmployeeGuid)
        {
            // Keeps assignedDevice rows under the given employee whose familyType contains
            // "Virtual" (case-sensitive) and whose type equals "Keytab" (ignoring case).
            // DeviceType becomes the first letter uppercased, so "keytab" gives "K". Enumerating
            // calls GetKeytabGuid, which registers unseen serial numbers in _keytabs as a side
            // effect.
            var querryResult = Refresh.Element("jobClockNET").Element("packet").Element("employees")
                .Elements("employee").Elements("assignedDevices")
                .Elements("assignedDevice")                
                .Where(r => r.Parent.Parent.Attribute("guid").Value.Equals(EmployeeGuid.ToString(), StringComparison.CurrentCultureIgnoreCase)
                    && r.Attribute("familyType").Value.Contains("Virtual") && r.Attribute("type").Value.Equals("Keytab", StringComparison.CurrentCultureIgnoreCase))
                .Select(r => new DeviceHolderActivity
                {
                    DeviceType = r.Attribute("type").Value.Substring(0, 1).ToUpper(),
                    DeviceGUID = GetKeytabGuid(r.Value, r.Attribute("familyType").Value),
                    HolderGUID = Guid.Parse(r.Parent.Parent.Attribute("guid").Value),
                    HolderType = "E", // Only get employees for now. When it matters, we'll add groups, Tasks and Operations.
                    ActivityGUID = Guid.Parse(r.Attribute("activityGuid").Value),
                    IssuedDate = DateTime.Parse(r.Attribute("issuedDate").Value)                    
                });

            return querryResult.AsQueryable();
        }

        private Guid GetKeytabGuid(string SerialNumber, string FamilyType)
        {
            Guid result = Guid.Empty;
            // Matches on the exact serial string, so the same serial always maps to one GUID for
            // this instance.
            Keytab keytab = _keytabs.FirstOrDefault(k => k.SerialNumber == SerialNumber);
            if (keytab == null)
            {
                // A new serial gets a fresh GUID, status 1 and the current UTC creation time.
                // TypeID comes from FamilyType with its spaces removed, so "A B" is parsed as
                // "AB". Enum.Parse is case-sensitive and throws ArgumentException when no
                // KeytabType member has that name.
                result = Guid.NewGuid();
                _keytabs.Add(new Keytab()
                {
                    KeytabGUID = result,
                    DeviceType = "K",
                    TypeID = (Int16)(garsaTra.Common.KeytabType)Enum.Parse(typeof(garsaTra.Common.KeytabType), FamilyType.Replace(" ", "")),
                    SerialNumber = SerialNumber,
                    Status = 1,
                    CreatedDate = DateTime.UtcNow
                });
            }
            else
            {
                // An existing entry keeps its GUID. A differing FamilyType is ignored.
                result = keytab.KeytabGUID;
            }

            return result; 
        }

        public void DeleteVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee)
        {
            // A null argument, an unknown employee or an employee without a vkd element all leave
            // the document unchanged.
            if (VKDGroupEmployee != null)
            {
                XElement employee = GetEmployee(VKDGroupEmployee.EmployeeGUID);
                if (employee != null)
                {
                    if (employee.Element("vkd") != null)
                    {
                        employee.Element("vkd").Remove();
                    }
                }
            }
        }

        public int Save()
        {
            // Hands the built document to Activity. It is null if no write happened since the last
            // Save.
            this.Activity = _activity;
            // Clearing the field makes the next write start a new document from the generator. The
            // method returns 1 regardless of how many changes were made.
            _activity = null;
            return 1;
        }

        public void MarkVKDReturned(DeviceHolderActivity DeviceHolderActivity, DateTime ReturnedDate, String ReturnCode = "")
        {
            XElement employee = GetEmployee(DeviceHolderActivity.HolderGUID);
            if (employee != null)
            {
                if (employee.Element("assignedDevices") != null)
                {
                    // Matches on the element text, which AssignKeytabToEmployee writes as the
                    // serial number, and skips rows that already have returnedDate. Only the first
                    // open assignment is marked.
                    var assignedDevice = employee.Element("assignedDevices").Elements("assignedDevice").Where(ad => ad.Value == DeviceHolderActivity.DeviceSerialNumber && ad.Attribute("returnedDate") == null).FirstOrDefault();

                    if (assignedDevice != null)
                    {
                        // Round-tripping through the "s" format drops fractional seconds. For
                        // example, 10:15:30.750 is stored as 10:15:30.
                        assignedDevice.Add(new XAttribute("returnedDate", Convert.ToDateTime(ReturnedDate.ToString("s"))));                        
                    }
                }
            }
        }

        public Dictionary<string, string> GetSettings()
        {
            // Maps each setting's name attribute to its text. ToDictionary throws on a duplicate
            // name, and a missing settings element throws.
            Dictionary<string, string> settings = Refresh.Element("jobClockNET").Element("packet").Element("settings").Elements("setting").Select(s => s)
                .ToDictionary(s => s.Attribute("name").Value, s => s.Value);
            return settings;
        }

        public UInt16 GetComputerId(string UserName = "", string Password = "", string DeviceId = "", string URL = "")
        {
            // A value of 0 means no id has been obtained yet. The service is called once, and
            // later calls return the stored value without contacting it.
            if (_xmlSettings.ComputerId == 0)
            {
                UInt16 computerId = _jcnetComputerId.GetComputerId(UserName, Password, DeviceId, URL);
                if (computerId < _smallestAccesptedComputerId)
                    throw new ArgumentOutOfRangeException("ComputerId", string.Format("Expected at least 0x{0:X4}, Returned: 0x{1:X4}, Max: 0xFFFF", _smallestAccesptedComputerId, computerId));

                // Stored and saved only after the range check passes, so a rejected id leaves the
                // settings at 0.
                _xmlSettings.ComputerId = computerId;
                _xmlSettings.Save();
            }

            return _xmlSettings.ComputerId;
        }

        public UInt32 GetNextSerialNumber(Int32 Increment)
        {
            // The settings object produces the next value. Saving right away keeps the counter
            // from being reused after a restart.
            UInt32 _computerSerialNumber = _xmlSettings.GetNextSerialNumber(Increment);
            _xmlSettings.Save();
            return _computerSerialNumber;

        }

        public IQueryable<garsaTra.EntityFramework.Entities.VKDGroupActivity> GetGroupActivities(Guid VKDGroupGuid)
        {
            // Matches groups by parsed GUID, so casing does not matter here. Parent is always
            // empty, and a missing or unparsable displayOrder throws.
            var querryResult = Refresh.Element("jobClockNET").Element("packet").Element("vkdGroups").Elements("vkdGroup")
                .Elements("activities").Elements("activity")
                .Where(r => Guid.Parse(r.Parent.Parent.Attribute("guid").Value) == VKDGroupGuid)
                .Select(r => new VKDGroupActivity()
                {
                    VKDGroupGUID = Guid.Parse(r.Parent.Parent.Attribute("guid").Value),
                    Parent = String.Empty,
                    DisplayOrder = Int16.Parse(r.Attribute("displayOrder").Value),                    
                    ActivityGUID = Guid.Parse(r.Attribute("guid").Value)
                });

            return querryResult.AsQueryable();
        }

        public IQueryable<garsaTra.EntityFramework.Entities.Activity> GetActivities()
        {
            // The type attribute is parsed into ActivityType ignoring case. A missing or invalid
            // color yields 0 through GetIntElement.
            var resultsQueryable = Refresh.Element("jobClockNET").Element("packet").Element("activities").Elements("activity")
                .Select(r => new Activity()
                {
                    ActivityGUID = Guid.Parse(r.Attribute("guid").Value),
                    ActivityNumber = GetStringElement(r, "number"),
                    ActivityTypeID = (Int16)(garsaTra.Common.ActivityType)Enum.Parse(typeof(garsaTra.Common.ActivityType), r.Attribute("type").Value, true),
                    Status = Int16.Parse(r.Attribute("status").Value),
                    Description = GetStringElement(r, "description"),
                    Color = GetIntElement(r, "color")
                });

            return resultsQueryable.AsQueryable<Activity>();
        }

        public Guid AddKeytab(string SerialNumber, garsaTra.Common.KeytabType KeytabType)
        {
            // Reuses GetKeytabGuid with the enum name. An already known serial returns its
            // existing GUID, and the type passed here has no effect.
            return GetKeytabGuid(SerialNumber, KeytabType.ToString());
            
        }

        public void AssignKeytabToEmployee(Guid EmployeeGuid, Guid KeytabGuid, Guid ActivityGuid, DateTime IssuedDate)
        {
            XElement employeeElement = GetEmployee(EmployeeGuid);
            if (employeeElement != null)
            {
                // Looks only in _keytabs, so the keytab must have been registered earlier in this
                // instance through AddKeytab or GetAssignedVirtualKeytabs.
                Keytab keytab = GetKeytabs().FirstOrDefault(k => k.KeytabGUID == KeytabGuid);
                String familyType = garsaTra.Common.Formatting.FormatEnums(((garsaTra.Common.KeytabType)keytab.TypeID).ToString());
                XElement assignedDevices = employeeElement.Element("assignedDevices");
                if (assignedDevices == null)
                {
                    employeeElement.Add(new XElement("assignedDevices"));
                    assignedDevices = employeeElement.Element("assignedDevices");
                }


                // The activity GUID is written uppercase and issuedDate uses the current culture's
                // DateTime.ToString(). The element text is the serial number, which
                // MarkVKDReturned later matches against.
                assignedDevices.Add(new XElement("assignedDevice",
                    new XAttribute("type", "keytab"),
                    new XAttribute("activityGuid", ActivityGuid.ToString().ToUpper()),
                    new XAttribute("issuedDate", IssuedDate.ToString()),
                    new XAttribute("familyType", familyType),
                    keytab.SerialNumber));
            }
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        public string CompanyName
        {
            get { return String.Empty; }
        }

        public String GetActivityDescriptionByLanguageId(Guid ActivityGuid, Int16 LanguageId)
        {
            // Looks up the language entry by activity GUID and numeric language id. Every language
            // element needs a parsable id, or the scan throws.
            String description = Refresh.Element("jobClockNET").Element("packet").Element("activities").Elements("activity")
                .Elements("languages").Elements("language")
                .Where(r => Guid.Parse(r.Parent.Parent.Attribute("guid").Value) == ActivityGuid && Int16.Parse(r.Attribute("id").Value) == LanguageId)
                .Select(r => r.Value)
                .FirstOrDefault();

            if (description == null)
            {
                // A missing translation gives an empty string instead of null.
                description = String.Empty;
            }

            return description;
        }

        public IQueryable<garsaTra.EntityFramework.Entities.Keytab> GetKeytabs()
        {
            // Returns only keytabs registered in memory. None are read from the Refresh document.
            return _keytabs.AsQueryable<Keytab>();
        }
        #endregion
    }
}
