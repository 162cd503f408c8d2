/*
 * Repository type for Entities.FormQuestion_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormQuestion_i18nRepository : IRepository<Entities.FormQuestion_i18n>
    {
    }
}
