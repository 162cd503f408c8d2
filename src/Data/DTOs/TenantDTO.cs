/*
 * Tenant data for transfer, adding naming, concurrency stamp, task sequence name and a nullable
 * flag.
 */
using MitaDex.Data.Entities;

namespace MitaDex.Data.DTOs
{
    public class TenantDTO : BaseEntityDTO
    {
        public string Name { get; set; }
        public string CanonicalName { get; set; }
        public string NormalizedCanonicalName { get; set; }
        public string ConcurrencyStamp { get; set; }
        public string TaskSequenceName { get; set; }
        public bool? EnableFormExternalID { get; set; }
    }
}
