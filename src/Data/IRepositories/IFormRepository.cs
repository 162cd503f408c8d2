/*
 * Repository type for Entities.Form; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormRepository : IAuditedRepository<Entities.Form>
    {
    }
}
