/*
 * Repository type for Entities.ListItem_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListItem_i18nRepository : IRepository<Entities.ListItem_i18n>
    {
    }
}
