/*
 * Repository type for Entities.List_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IList_i18nRepository : IRepository<Entities.List_i18n>
    {
    }
}
