/*
 * A plain holder for IPivotableData: an entity ID of any type plus name/value pivot entries.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Interfaces
{
  public class PivotMe : IPivotableData
  {
    public object EntityID { get; set; }

    public IEnumerable<PivotData> Data { get; set; }
  }

  public class PivotData
  {
    public string PivotName { get; set; }

    public string DataValue { get; set; }
  }
}
