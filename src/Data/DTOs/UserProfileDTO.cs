/*
 * Transfer shapes for a user profile, which ties a user to a role, tenant and location, and for
 * the link records between profiles and topics.
 */
using System.Collections.Generic;

using MitaDex.Data.Entities;

namespace MitaDex.Data.DTOs
{
    public class UserProfileDTO : BaseEntityDTO
    {
        public virtual string UserId { get; set; }
        public string RoleId { get; set; }
        public string TenantId { get; set; }
        public string LocationId { get; set; }
        public string LocationCode { get; set; }
        public string LocationName { get; set; }
        /// <summary>
        /// Starts as null rather than an empty list, so check it before iterating.
        /// </summary>
        public List<UserProfileTopicDTO> Topics { get; set; } = null;
        public RoleDTO Role { get; set; }
        /// <summary>
        /// Holds plain strings, separate from the Topics link records above.
        /// </summary>
        public List<string> Topic { get; set; }
        public bool IsActive { get; set; }
    }

    public class UserProfileTopicDTO : BaseEntityDTO
    {
        public string UserProfileId { get; set; }
        public string TopicId { get; set; }
        public string TenantId { get; set; }
    }
}
