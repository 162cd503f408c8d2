/*
 * Repository type for Entities.RoleFeatureAction; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IRoleFeatureActionRepository : IAuditedRepository<Entities.RoleFeatureAction>
    {
    }
}
