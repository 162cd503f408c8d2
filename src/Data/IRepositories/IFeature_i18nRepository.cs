/*
 * Repository type for Entities.Feature_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFeature_i18nRepository : IRepository<Entities.Feature_i18n>
    {
    }
}
