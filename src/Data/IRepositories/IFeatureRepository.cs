/*
 * Repository type for Entities.Feature; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFeatureRepository : IAuditedRepository<Entities.Feature>
    {
    }
}
