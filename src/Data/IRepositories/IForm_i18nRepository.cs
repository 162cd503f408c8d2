/*
 * Repository type for Entities.Form_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IForm_i18nRepository : IRepository<Entities.Form_i18n>
    {
    }
}
