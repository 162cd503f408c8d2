/*
 * Repository type for Entities.Topic_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITopic_i18nRepository : IRepository<Entities.Topic_i18n>
    {
    }
}
