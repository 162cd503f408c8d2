/*
 * Repository type for Entities.List; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListRepository : IAuditedRepository<Entities.List>
    {
    }
}
