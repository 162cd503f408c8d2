/*
 * Repository type for Entities.UserProfile; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IUserProfileRepository : IAuditedRepository<Entities.UserProfile>
    {
    }
}
