/*
 * Repository type for Entities.TenantFeature; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITenantFeatureRepository : IAuditedRepository<Entities.TenantFeature>
    {
    }
}
