/*
 * Contract for entities with insert and update dates and users plus an IsDeleted flag.
 */
using System;

namespace MitaDex.Data.IRepositories
{

    public interface IAuditedEntity
    {
        DateTimeOffset InsertDate { get; set; }

        DateTimeOffset UpdateDate { get; set; }

        string InsertUser { get; set; }

        string UpdateUser { get; set; }

        bool IsDeleted { get; set; }
    }
}
