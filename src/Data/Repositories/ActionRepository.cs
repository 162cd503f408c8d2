/*
 * Gives Action entities the audited repository behaviour, stamping insert and update audit fields,
 * over a shared SQLite connection, adding no members of its own.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;
using System;
using SQLiteNetExtensionsAsync.Extensions;

namespace MitaDex.Data.Repositories
{
    class ActionRepository : AuditedRepository<Entities.Action>, IActionRepository
    {
        public ActionRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
