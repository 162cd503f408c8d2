/*
 * Wraps a list of TaskDTO objects under the lowercase property tasks.
 */
using System.Collections.Generic;

namespace MitaDex.Data.DTOs
{
	public class PostSyncDTO
	{
		public List<TaskDTO> tasks { get; set; }
	}
}
