/*
 * Topic data for transfer, with code, default language, optional parent and tenant.
 */
using MitaDex.Data.Entities;

namespace MitaDex.Data.DTOs
{
    public class TopicDTO : BaseEntityDTO
    {
        public string Name { get; set; }
        public string DefaultLanguageId { get; set; }
        public string Code { get; set; }
        public string ParentId { get; set; }
        public string TenantId { get; set; }
    }
}
