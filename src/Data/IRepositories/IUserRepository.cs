/*
 * Repository type for Entities.User; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IUserRepository : IAuditedRepository<Entities.User>
    {
    }
}
