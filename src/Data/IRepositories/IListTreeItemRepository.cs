/*
 * Repository type for Entities.ListTreeItem; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListTreeItemRepository : IAuditedRepository<Entities.ListTreeItem>
    {
    }
}
