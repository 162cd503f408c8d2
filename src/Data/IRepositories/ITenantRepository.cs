/*
 * Repository type for Entities.Tenant; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITenantRepository : IAuditedRepository<Entities.Tenant>
    {
    }
}
