/*
 * Repository type for Entities.ListTree_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListTree_i18nRepository : IRepository<Entities.ListTree_i18n>
    {
    }
}
