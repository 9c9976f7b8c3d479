using System;

namespace garsaTra.DataLayer.WebService
{
    #pragma warning disable 1591

    /// <summary>
    /// Shape of a cost code as carried by the web service.
    /// </summary>
    class CostCodeResponse
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public short Type { get; set; }
        public string DisplayId { get; set; }
        public int Color { get; set; }
        public short Status { get; set; }
        public string Notes { get; set; }
        public decimal Cost { get; set; }
    }
}
