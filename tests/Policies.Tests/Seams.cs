using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using garsaTra.Policies.DataLayer;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace Policies.Tests
{
    /// <summary>
    /// Policy values and private steps reached without SQL Server: a rule's stored values are put
    /// in its PolicyValues table, as usp_PolicyValuesGetByPolicyGroupPolicyID would fill it.
    /// </summary>
    internal static class Seams
    {
        public static T WithValues<T>(T rule, params string[] nameValuePairs)
        {
            dsPoliciesAndGroups.PolicyValueDataTable table = new dsPoliciesAndGroups.PolicyValueDataTable();
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                dsPoliciesAndGroups.PolicyValueRow row = table.NewPolicyValueRow();
                row.PolicyGroupPolicyID = Guid.Empty.ToString();
                row.NamedGroup = "Default";
                row.Name = nameValuePairs[i];
                row.Value = nameValuePairs[i + 1];
                table.AddPolicyValueRow(row);
            }
            table.AcceptChanges();

            PolicyValues values = (PolicyValues)FormatterServices.GetUninitializedObject(typeof(PolicyValues));
            SetField(values, "_dt", table);
            SetField(rule, "_policyValues", values);
            return rule;
        }

        public static object Call(object target, string method, params object[] arguments)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info.Invoke(target, arguments);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        private static void SetField(object target, string name, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
