/*
 * Repository type for Entities.ListTreeItem_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListTreeItem_i18nRepository : IRepository<Entities.ListTreeItem_i18n>
    {
    }
}
