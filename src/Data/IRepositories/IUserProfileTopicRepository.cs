/*
 * Repository type for Entities.UserProfileTopic; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IUserProfileTopicRepository : IAuditedRepository<Entities.UserProfileTopic>
    {
    }
}
