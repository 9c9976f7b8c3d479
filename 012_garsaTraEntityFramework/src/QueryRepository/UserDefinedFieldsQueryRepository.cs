/*
 * Repository for user-defined field entities that applies a batch of adds, updates or deletes with
 * one save per batch. Each batch method turns the GarsaTraContext's AutoDetectedChangesEnabled
 * flag off while it loops and restores it in a finally block, so the flag is back on even if a
 * step throws. The context must be a GarsaTraContext, because each method casts to it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
  public class UserDefinedFieldsQueryRepository : GenericQueryRepository
  {
    public UserDefinedFieldsQueryRepository()
    {
      Context = new GarsaTraContext();
    }

    public UserDefinedFieldsQueryRepository(AgarsaTraContext context)
      : base(context) {
    }

    public void Add(List<IgarsaTraEntity> items) {
      try {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = false;

        foreach (var item in items)
          Add(item);
        Save();
      } finally {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = true;
      }
      
    }

    public void Update(List<IgarsaTraUDFEntityData> items) {
      try {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = false;

        foreach (var item in items)
        {
          // The existing row is found by the item's runtime type and its UDFGUID and EntityGUID
          // pair. Only Data and a UTC ModifiedDate are copied onto it.
          var existingItem = GetById(item.GetType(), item.UDFGUID, item.EntityGUID) as IgarsaTraUDFEntityData;
          existingItem.Data = item.Data;
          existingItem.ModifiedDate = DateTime.UtcNow;
        }
      }
      finally
      {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = true;
      }
      // Save runs after the flag is turned back on, whereas Add and Delete save inside their try
      // blocks.
      Save();
    }

    public void Delete(List<IgarsaTraUDFEntityData> items) {
      try {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = false;

        foreach (var item in items)
        {
          var existingItem = GetById(item.GetType(), item.UDFGUID, item.EntityGUID) as IgarsaTraUDFEntityData;
          Delete(existingItem);
        }
        Save();
      }
      finally {
        ((GarsaTraContext)Context).AutoDetectedChangesEnabled = true;
      }
    }
  }
}
