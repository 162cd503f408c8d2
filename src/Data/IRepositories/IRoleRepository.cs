/*
 * Repository type for Entities.Role; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IRoleRepository : IAuditedRepository<Entities.Role>
    {
    }
}
