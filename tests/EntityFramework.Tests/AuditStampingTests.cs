/*
 * Checks the audit stamps GarsaTraContext applies when saving, using OfflineContext so that no SQL
 * Server is needed. Added entities get created stamps and changed entities get modified stamps
 * from UserContext, and both are set before validation runs. A required Name left null therefore
 * stops the save with DbEntityValidationException while the stamps can still be read. UserContext
 * is set before the context is created.
 */
using System;
using System.Data.Entity.Validation;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using Xunit;
using CollectorType = garsaTra.Common.CollectorType;

namespace EntityFramework.Tests
{
    public class AuditStampingTests
    {
        private static Site NewSite(string name)
        {
            // Every required field except Name is filled, and CreatedDate is fixed so that a
            // changed entity's untouched created date can be recognised.
            return new Site { SiteGUID = Guid.NewGuid(), HolderType = "S", Name = name, SiteNumber = "1", ContactName = "", Notes = "", CreatedDate = new DateTime(2019, 1, 1) };
        }

        [Fact]
        public void SaveStampsCreatedOnAddedAndModifiedOnChangedEntities()
        {
            Guid user = Guid.NewGuid();
            UserContext.LoggedInUser = user;
            UserContext.DeviceType = CollectorType.PC;

            using (GarsaTraContext context = OfflineContext.Create())
            {
                // The added site lacks its required Name, so the save stops at validation, before any SQL.
                Site added = NewSite(null);
                context.Sites.Add(added);
                Site changed = NewSite("Yard");
                // Attach puts the site in the Unchanged state; setting Name afterwards marks it
                // Modified, so it gets modified stamps and no created ones.
                context.Sites.Attach(changed);
                changed.Name = "Main yard";

                Assert.Throws<DbEntityValidationException>(() => context.SaveChanges(true, true));

                Assert.Equal(user, added.CreatedByGUID);
                Assert.Equal((short)CollectorType.PC, added.CreatedDeviceTypeID);
                Assert.Equal(UserContext.DeviceName, added.CreatedDeviceName);
                // The created date is checked against UTC now, within one minute either way.
                Assert.InRange(added.CreatedDate, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
                Assert.Null(added.ModifiedByGUID);

                Assert.Equal(user, changed.ModifiedByGUID);
                Assert.Equal(UserContext.DeviceName, changed.ModifiedDeviceName);
                Assert.NotNull(changed.ModifiedDate);
                Assert.Equal(new DateTime(2019, 1, 1), changed.CreatedDate);
                Assert.Null(changed.CreatedByGUID);
            }
        }

        [Fact]
        public void SaveWithAnEmptyRequiredFieldThrowsItsValidationMessage()
        {
            using (GarsaTraContext context = OfflineContext.Create())
            {
                context.Sites.Add(NewSite(null));

                var error = Assert.Throws<DbEntityValidationException>(() => context.SaveChanges());

                // The validation message names the property that failed.
                Assert.Contains("Name", error.Message);
            }
        }
    }
}
