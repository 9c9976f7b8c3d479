using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using garsaTra.JCNET;

namespace garsaTra.JCNET
{
    [ServiceContractAttribute(ConfigurationName = "JCNET.IJobClockNET")]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface IJobClockNET
    {
        [OperationContractAttribute(Action = "http://tempuri.org/IJobClockNET/AddEditCompanyUser", ReplyAction = "http://tempuri.org/IJobClockNET/AddEditCompanyUserResponse")]
        AddEditCompanyUserResponse AddEditCompanyUser(AddEditCompanyUserRequest request);
    }
}
