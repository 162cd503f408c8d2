/*
 * Repository type for Entities.FormBookmark; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormBookmarkRepository : IAuditedRepository<Entities.FormBookmark>
    {
    }
}
