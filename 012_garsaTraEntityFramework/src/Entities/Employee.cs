/*
 * An employee with personal, login and audit fields and many related collections. Each
 * display-name member passes a last-name-first flag and the name parts (prefix, first, middle,
 * last, suffix) to StringManipulation.GenerateEmployeeDisplayName. The ID variants pass that name
 * and EmployeeNumber to CommonMethods.IDDisplayHelper, together with
 * EntityDisplayNames.IDDisplaySetting(false). Both the properties and the methods recompute their
 * text from the current field values on every read; nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class Employee : IEntityStatus
    {
        /// <summary>
        /// Marked NotMapped, so the value exists only on this instance and is never loaded from or
        /// saved to the database.
        /// </summary>
        [NotMapped]
        public string CategoryDescription { get; set; }

        /// <summary>
        /// Same result as DisplayNameLastNameFirst and DisplayName(true). The _false twin matches
        /// DisplayNameFirstNameFirst and DisplayName(false). A change to the name parts passed here
        /// should be made in every copy, or the variants will disagree.
        /// </summary>
        public string DisplayNameLastNameFirst_true
        {
            get
            {
                return StringManipulation.GenerateEmployeeDisplayName(true, this.Prefix, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
            }
        }
        public string DisplayNameLastNameFirst_false
        {
            get
            {
                return StringManipulation.GenerateEmployeeDisplayName(false, this.Prefix, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
            }
        }
        public string DisplayName(bool LastNameFirst)
        {
            return StringManipulation.GenerateEmployeeDisplayName(LastNameFirst, this.Prefix, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
        }

        /// <summary>
        /// LastNameFirst changes only the name part. The ID display setting is always requested
        /// with false, here and in both ID properties below.
        /// </summary>
        public string IDDisplayName(bool LastNameFirst)
        {
            return CommonMethods.IDDisplayHelper(this.DisplayName(LastNameFirst), this.EmployeeNumber, EntityDisplayNames.IDDisplaySetting(false));
        }
        /// <summary>
        /// Equivalent to IDDisplayName(false). The _true variant below is equivalent to
        /// IDDisplayName(true).
        /// </summary>
        public string IDDisplayNameLastNameFirst_false
        {
            get
            {
                return CommonMethods.IDDisplayHelper(this.DisplayName(false), this.EmployeeNumber, EntityDisplayNames.IDDisplaySetting(false));
            }
        }
        public string IDDisplayNameLastNameFirst_true
        {
            get
            {
                return CommonMethods.IDDisplayHelper(this.DisplayName(true), this.EmployeeNumber, EntityDisplayNames.IDDisplaySetting(false));
            }
        }

        /// <summary>
        /// EmployeeApplications and SecurityRoleHolder are not initialised here, so on a new
        /// instance they stay null until assigned or loaded. All the other collections start as
        /// empty lists.
        /// </summary>
        public Employee()
        {
            this.EmployeeAlias = new List<EmployeeAlias>();
            this.EmployeeBiometrics = new List<EmployeeBiometrics>();
            this.Parents = new List<EmployeeParentChild>();
            this.Children = new List<EmployeeParentChild>();
            this.EmployeeWorkDateFlag = new List<EmployeeWorkDateFlag>();
            this.Expense = new List<Expense>();
            this.FieldNotes = new List<FieldNotes>();
            this.TimeRecord = new List<TimeRecord>();
            this.UDFEmployeeData = new List<UDFEmployeeData>();
            this.VKDGroupEmployee = new List<VKDGroupEmployee>();
            this.Category = new List<Category>();
            this.ItemUsages = new List<ItemUsage>();
            this.EmployeePolicyGroup = new List<EmployeePolicyGroup>();
            this.EmployeeImages = new List<EmployeeImage>();
            this.CustomRateAndPrices = new List<CustomRateAndPrice>();
        }

        public Guid EmployeeGUID { get; set; }
        public string HolderType { get; set; }
        public string EmployeeNumber { get; set; }
        public string SSN { get; set; }
        public string Prefix { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public Guid? AddressGUID { get; set; }
        public short TitleID { get; set; }
        public short LanguageID { get; set; }
        public DateTime? DOB { get; set; }
        public DateTime? HireDate { get; set; }
        public string Notes { get; set; }
        public short Type { get; set; }
        public string PIN { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal Cost { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public short LoginTypeID { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public Guid? ShiftGuid { get; set; }
        public virtual Address Address { get; set; }
        public virtual EmployeeType EmployeeType { get; set; }
        public virtual Language Language { get; set; }
        public virtual Shift Shift { get; set; }
        public virtual ICollection<EmployeeAlias> EmployeeAlias { get; set; }
        public virtual ICollection<EmployeeBiometrics> EmployeeBiometrics { get; set; }
        /// <summary>
        /// Parents and Children both hold EmployeeParentChild rows, as two separate relationships
        /// of the same join type.
        /// </summary>
        public virtual ICollection<EmployeeParentChild> Parents { get; set; }
        public virtual ICollection<EmployeeParentChild> Children { get; set; }
        public virtual ICollection<EmployeeWorkDateFlag> EmployeeWorkDateFlag { get; set; }
        public virtual ICollection<Expense> Expense { get; set; }
        public virtual ICollection<FieldNotes> FieldNotes { get; set; }
        public virtual ICollection<TimeRecord> TimeRecord { get; set; }
        public virtual ICollection<UDFEmployeeData> UDFEmployeeData { get; set; }
        public virtual ICollection<VKDGroupEmployee> VKDGroupEmployee { get; set; }
        public virtual ICollection<Category> Category { get; set; }
        public virtual ICollection<EmployeeApplication> EmployeeApplications { get; set; }
        public virtual ICollection<ItemUsage> ItemUsages { get; set; }
        public virtual ICollection<EmployeePolicyGroup> EmployeePolicyGroup { get; set; }
        public virtual ICollection<EmployeeImage> EmployeeImages { get; set; }
        public virtual ICollection<SecurityRoleHolder> SecurityRoleHolder { get; set; }
        public virtual ICollection<CustomRateAndPrice> CustomRateAndPrices { get; set; }

        /// <summary>
        /// NotMapped keeps these computed names out of the mapped model. The similar computed
        /// properties above carry no attribute.
        /// </summary>
        [NotMapped]
        public string DisplayNameLastNameFirst
        {
            get
            {
                return StringManipulation.GenerateEmployeeDisplayName(true, this.Prefix, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
            }
        }

        [NotMapped]
        public string DisplayNameFirstNameFirst
        {
            get
            {
                return StringManipulation.GenerateEmployeeDisplayName(false, this.Prefix, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
            }
        }
    }
}
