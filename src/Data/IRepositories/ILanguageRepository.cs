/*
 * Repository type for Entities.Language; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ILanguageRepository : IAuditedRepository<Entities.Language>
    {
    }
}
