/*
 * Repository type for Entities.FormSection_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormSection_i18nRepository : IRepository<Entities.FormSection_i18n>
    {
    }
}
