/*
 * Repository type for Entities.Action_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IAction_i18nRepository : IRepository<Entities.Action_i18n>
    {
    }
}
