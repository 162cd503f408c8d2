/*
 * For types that carry both a location id and the Location object it refers to.
 */
using MitaDex.Data.Entities;

namespace MitaDex.Interfaces
{
    public interface IHasLocation
    {
        string LocationId { get; set; }
        Location Location { get; set; }
    }
}
