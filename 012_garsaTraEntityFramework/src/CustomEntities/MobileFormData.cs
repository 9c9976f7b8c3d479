/*
 * Plain data holder pairing a data type field and its description with an answer GUID and value
 * and a timer record GUID.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class MobileFormData
    {
        public Guid DataTypeFieldGuid { get; set; }

        public string Description { get; set; }

        public Guid AnswerGuid { get; set; }

        public string AnswerValue { get; set; }

        public Guid TimerRecordGuid { get; set; }
    }
}
