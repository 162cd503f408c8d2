/*
 * Repository type for Entities.ListTree; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListTreeRepository : IAuditedRepository<Entities.ListTree>
    {
    }
}
