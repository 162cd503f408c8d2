/*
 * Repository type for Entities.FormSection; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormSectionRepository : IAuditedRepository<Entities.FormSection>
    {
    }
}
