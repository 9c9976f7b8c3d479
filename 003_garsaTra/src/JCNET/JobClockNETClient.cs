using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Diagnostics;

namespace garsaTra.JCNET
{
    [Serializable, DataContract(Name = "CompanyUserContract", Namespace = "http://schemas.datacontract.org/2004/07/JobClockNET.Gateway.DataContracts"), GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0"), DebuggerStepThroughAttribute]
    internal class CompanyUserContract : IExtensibleDataObject, INotifyPropertyChanged
    {

        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField]
        private string EmailField;

        [OptionalField]
        private System.Guid EmployeeGUIDField;

        [OptionalField]
        private string FirstNameField;

        [OptionalField]
        private string LastNameField;

        [OptionalField]
        private string MiddleNameField;

        [OptionalField]
        private string PasswordField;

        [OptionalField]
        private string PrefixField;

        [OptionalField]
        private short StatusField;

        [OptionalField]
        private string SuffixField;

        [OptionalField]
        private int VersionField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData { get { return extensionDataField; } set { extensionDataField = value; } }

        [DataMember]
        internal string Email { get { return EmailField; } set { if ((ReferenceEquals(EmailField, value) != true)) { EmailField = value; RaisePropertyChanged("Email"); } } }

        [DataMember]
        internal System.Guid EmployeeGUID { get { return EmployeeGUIDField; } set { if ((EmployeeGUIDField.Equals(value) != true)) { EmployeeGUIDField = value; RaisePropertyChanged("EmployeeGUID"); } } }

        [DataMember]
        internal string FirstName { get { return FirstNameField; } set { if ((ReferenceEquals(FirstNameField, value) != true)) { FirstNameField = value; RaisePropertyChanged("FirstName"); } } }

        [DataMember]
        internal string LastName { get { return LastNameField; } set { if ((ReferenceEquals(LastNameField, value) != true)) { LastNameField = value; RaisePropertyChanged("LastName"); } } }

        [DataMember]
        internal string MiddleName { get { return MiddleNameField; } set { if ((ReferenceEquals(MiddleNameField, value) != true)) { MiddleNameField = value; RaisePropertyChanged("MiddleName"); } } }

        [DataMember]
        internal string Password { get { return PasswordField; } set { if ((ReferenceEquals(PasswordField, value) != true)) { PasswordField = value; RaisePropertyChanged("Password"); } } }

        [DataMember]
        internal string Prefix { get { return PrefixField; } set { if ((ReferenceEquals(PrefixField, value) != true)) { PrefixField = value; RaisePropertyChanged("Prefix"); } } }

        [DataMember]
        internal short Status { get { return StatusField; } set { if ((StatusField.Equals(value) != true)) { StatusField = value; RaisePropertyChanged("Status"); } } }

        [DataMember]
        internal string Suffix { get { return SuffixField; } set { if ((ReferenceEquals(SuffixField, value) != true)) { SuffixField = value; RaisePropertyChanged("Suffix"); } } }

        [DataMember]
        internal int Version { get { return VersionField; } set { if ((VersionField.Equals(value) != true)) { VersionField = value; RaisePropertyChanged("Version"); } } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable, DebuggerStepThroughAttribute, GeneratedCode("System.Runtime.Serialization", "4.0.0.0"), DataContract(Name = "ActionResponseContract", Namespace = "http://schemas.datacontract.org/2004/07/JobClockNET.Gateway.DataContracts")]
    internal class ActionResponseContract : IExtensibleDataObject, INotifyPropertyChanged
    {

        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField]
        private int ActionResponseIDField;

        [OptionalField]
        private string ActionResponseMessageField;

        [OptionalField]
        private bool ErrorField;

        [OptionalField]
        private string SectionField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData { get { return extensionDataField; } set { extensionDataField = value; } }

        [DataMember]
        internal int ActionResponseID { get { return ActionResponseIDField; } set { if ((ActionResponseIDField.Equals(value) != true)) { ActionResponseIDField = value; RaisePropertyChanged("ActionResponseID"); } } }

        [DataMember]
        internal string ActionResponseMessage { get { return ActionResponseMessageField; } set { if ((ReferenceEquals(ActionResponseMessageField, value) != true)) { ActionResponseMessageField = value; RaisePropertyChanged("ActionResponseMessage"); } } }

        [DataMember]
        internal bool Error { get { return ErrorField; } set { if ((ErrorField.Equals(value) != true)) { ErrorField = value; RaisePropertyChanged("Error"); } } }

        [DataMember]
        internal string Section { get { return SectionField; } set { if ((ReferenceEquals(SectionField, value) != true)) { SectionField = value; RaisePropertyChanged("Section"); } } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [MessageContract(WrapperName = "AddEditCompanyUser", WrapperNamespace = "http://tempuri.org/", IsWrapped = true), GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThroughAttribute()]
    internal class AddEditCompanyUserRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public JCNET.AuthenticationContract Auth;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public JCNET.CompanyUserContract User;

        public AddEditCompanyUserRequest()
        {
        }

        public AddEditCompanyUserRequest(JCNET.AuthenticationContract Auth, JCNET.CompanyUserContract User)
        {
            this.Auth = Auth;
            this.User = User;
        }
    }

    [MessageContract(WrapperName = "AddEditCompanyUserResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true), GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThroughAttribute()]
    internal class AddEditCompanyUserResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public JCNET.ActionResponseContract AddEditCompanyUserResult;

        public AddEditCompanyUserResponse()
        {
        }

        public AddEditCompanyUserResponse(JCNET.ActionResponseContract AddEditCompanyUserResult)
        {
            this.AddEditCompanyUserResult = AddEditCompanyUserResult;
        }
    }
    
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThroughAttribute()]
    internal class JobClockNETClient : ClientBase<IJobClockNET>, IJobClockNET
    {
        public JobClockNETClient()
        {
        }

        public JobClockNETClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public JobClockNETClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public JobClockNETClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public JobClockNETClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public JCNET.AddEditCompanyUserResponse AddEditCompanyUser(JCNET.AddEditCompanyUserRequest request)
        {
            return base.Channel.AddEditCompanyUser(request);
        }
    }
}
