/*
 * Repository type for Entities.Role_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IRole_i18nRepository : IRepository<Entities.Role_i18n>
    {
    }
}
