/*
 * Repository type for Entities.ListTreeItemUser; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IListTreeItemUserRepository : IAuditedRepository<Entities.ListTreeItemUser>
    {
    }
}
