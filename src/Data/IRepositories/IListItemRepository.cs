/*
 * Repository type for Entities.ListItem; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListItemRepository : IAuditedRepository<Entities.ListItem>
    {
    }
}
