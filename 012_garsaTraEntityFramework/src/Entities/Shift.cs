/*
 * Defines a work shift by start and end times, integer start and end tolerances, lunch duration,
 * an optional pay code and a status, and lists the employees and time records on it. The
 * constructor starts both lists empty, so new shifts can take links before saving.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public class Shift
    {
        /// <summary>
        /// NotMapped keeps Included out of the database, so it holds its flag only for the life of
        /// the object.
        /// </summary>
        [NotMapped]
        public bool Included { get; set; }
        public System.Guid ShiftGuid { get; set; }
        public string Description { get; set; }
        public System.DateTime StartTime { get; set; }
        public System.DateTime EndTime { get; set; }
        public int StartTolerance { get; set; }
        public int EndTolerance { get; set; }
        public int LunchDuration { get; set; }
        public Guid? PayCodeGuid { get; set; }
        public short Status { get; set; }
        public virtual ICollection<Employee> Employees { get; set; }
        public virtual ICollection<TimeRecord> TimeRecords { get; set; }
        public Shift()
        {
            this.Employees = new List<Employee>();
            this.TimeRecords = new List<TimeRecord>();
        }
    }
}
