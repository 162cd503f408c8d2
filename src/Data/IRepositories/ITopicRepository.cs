/*
 * Repository type for Entities.Topic; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITopicRepository : IAuditedRepository<Entities.Topic>
    {
    }
}
