/*
 * Maps a recurrence schedule for a form, tied optionally to a user and a tenant, with audit
 * fields. Start is required while End is nullable; Cron and Option are plain strings that nothing
 * in this class parses or validates, and IsActive, Indeterminate and IsDeleted are independent
 * flags. The Form side collects these rows through FormId in its FormScheduleRecurrency list.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormScheduleRecurrency")]
    public class FormScheduleRecurrency: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        public String Cron { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public bool Indeterminate { get; set; }
        public String Option { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }

        [ForeignKey(typeof(Form))]
        public Guid? FormId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        [ForeignKey(typeof(User))]
        public Guid? UserId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual User User { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
