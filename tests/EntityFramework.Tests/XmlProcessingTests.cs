/*
 * Checks that ExpensesQueryRepository.ProcessXML turns an uploaded packet into a new Expense
 * entity tracked by the context. The nested ExpensesWithDefinitions subclass supplies one Expense
 * data type with three fields through the overridden parameterless GetAll. It returns null from
 * GetById for any lookup and makes Save a no-op. The test then reads the single Expense from the
 * change tracker, so it passes only if ProcessXML adds the entity to the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using CollectorType = garsaTra.Common.CollectorType;
using Xunit;

namespace EntityFramework.Tests
{
    public class XmlProcessingTests
    {
        /// <summary>
        /// The Expense data type is tied to the expense processor through this GUID; the packet's
        /// second dataItems block uses a random type GUID and is expected to be left out.
        /// </summary>
        private static readonly Guid ExpenseProcessorGUID = new Guid("ADC9505D-B819-4E85-A320-4E9568C0F665");
        /// <summary>
        /// Fixed GUIDs let the packet's dataTypeGuid and dataTypeFieldGuid attributes refer to the
        /// same type and fields the repository defines.
        /// </summary>
        private static readonly Guid ExpenseDataTypeGUID = new Guid("11111111-0000-0000-0000-000000000001");
        private static readonly Guid AmountFieldGUID = new Guid("11111111-0000-0000-0000-000000000002");
        private static readonly Guid NoteFieldGUID = new Guid("11111111-0000-0000-0000-000000000003");

        /// <summary>
        /// The expense repository over an offline context, with the data-type definitions served from memory
        /// (its virtual query seams) instead of the database; nothing is saved.
        /// </summary>
        private class ExpensesWithDefinitions : ExpensesQueryRepository
        {
            private readonly List<DataType> dataTypes = new List<DataType>();
            private readonly List<DataTypeField> fields = new List<DataTypeField>();

            /// <summary>
            /// Builds the definitions once per repository. The key field ExpenseGUID gets a random
            /// GUID because the packet sends no value element for it; the item's guid attribute is
            /// what the test expects as ExpenseGUID.
            /// </summary>
            public ExpensesWithDefinitions(AgarsaTraContext context) : base(context)
            {
                var expense = new DataType { DataTypeGUID = ExpenseDataTypeGUID, Name = "Expense", ProcessorGUID = ExpenseProcessorGUID };
                AddField(expense, Guid.NewGuid(), "ExpenseGUID", true);
                AddField(expense, AmountFieldGUID, "Amount", false);
                AddField(expense, NoteFieldGUID, "Note", false);
                dataTypes.Add(expense);
            }

            /// <summary>
            /// Links each field both ways, into the type's DataTypeFields collection and into the
            /// flat fields list, so queries over either entity set see the same objects.
            /// </summary>
            private void AddField(DataType type, Guid guid, string name, bool key)
            {
                var field = new DataTypeField { DataTypeFieldGUID = guid, DataTypeGUID = type.DataTypeGUID, DataType = type, Name = name, KeyField = key };
                type.DataTypeFields.Add(field);
                fields.Add(field);
            }

            /// <summary>
            /// Any entity type other than DataType and DataTypeField gets an empty queryable rather
            /// than a database query.
            /// </summary>
            public override IQueryable<TEntity> GetAll<TEntity>()
            {
                if (typeof(TEntity) == typeof(DataType))
                    return dataTypes.Cast<TEntity>().AsQueryable();
                if (typeof(TEntity) == typeof(DataTypeField))
                    return fields.Cast<TEntity>().AsQueryable();
                return new List<TEntity>().AsQueryable();
            }

            public override object GetById(string entityType, params object[] keyValues)
            {
                return null;
            }

            public override int Save()
            {
                return 0;
            }
        }

        [Fact]
        public void ExpensePacketBecomesNewExpenseEntity()
        {
            Guid expenseGUID = Guid.NewGuid();
            Guid employeeGUID = Guid.NewGuid();
            var packet = new XmlDocument();
            // Values are matched to fields by dataTypeFieldGuid: "12.5" is expected to become the
            // decimal Amount 12.5, and createdDate and createdByGuid fill the created fields.
            packet.LoadXml(string.Format(
                "<jobClockNET><packet><dataTypeItems><dataItems dataTypeGuid='{0}'>" +
                "<dataItem guid='{1}' createdDate='2020-03-04T05:06:07' createdByGuid='{2}'><values>" +
                "<value dataTypeFieldGuid='{3}'>12.5</value><value dataTypeFieldGuid='{4}'>Parking</value>" +
                "</values></dataItem></dataItems>" +
                "<dataItems dataTypeGuid='{5}'><dataItem guid='{6}' createdDate='2020-03-04T05:06:07'/></dataItems>" +
                "</dataTypeItems></packet></jobClockNET>",
                ExpenseDataTypeGUID, expenseGUID, employeeGUID, AmountFieldGUID, NoteFieldGUID, Guid.NewGuid(), Guid.NewGuid()));

            using (GarsaTraContext context = OfflineContext.Create())
            {
                var repository = new ExpensesWithDefinitions(context);
                // The collector type and device name passed here are expected to be copied onto
                // the expense as CreatedDeviceTypeID (as a short) and CreatedDeviceName.
                Assert.True(repository.ProcessXML(false, Guid.NewGuid(), packet, CollectorType.WindowsMobile, "Phone 7", "RalsaTix", "1.0"));

                // Only the item of the expense processor's data type is taken.
                Expense expense = context.ChangeTracker.Entries<Expense>().Single().Entity;
                Assert.Equal(expenseGUID, expense.ExpenseGUID);
                Assert.Equal(12.5m, expense.Amount);
                Assert.Equal("Parking", expense.Note);
                Assert.Equal(new DateTime(2020, 3, 4, 5, 6, 7), expense.CreatedDate);
                Assert.Equal(employeeGUID, expense.CreatedByGUID);
                Assert.Equal((short)CollectorType.WindowsMobile, expense.CreatedDeviceTypeID);
                Assert.Equal("Phone 7", expense.CreatedDeviceName);
            }
        }
    }
}
