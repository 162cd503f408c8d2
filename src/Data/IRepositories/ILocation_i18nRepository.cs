/*
 * Repository type for Entities.Location_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ILocation_i18nRepository : IRepository<Entities.Location_i18n>
    {
    }
}
