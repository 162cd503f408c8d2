/*
 * Repository type for Entities.Location, not Xamarin.Essentials.Location; adds nothing to
 * IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ILocationRepository : IAuditedRepository<Entities.Location>
    {
    }
}
