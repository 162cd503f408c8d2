/*
 * Carries lists of Task and FormTaskAnswer entities rather than their DTO forms.
 */
using System.Collections.Generic;
using MitaDex.Data.Entities;

namespace MitaDex.Data.DTOs
{
	public class ReturnPostSyncDTO
	{
		public List<FormTaskAnswer> formTaskAnswers { get; set; }
		public List<Task> tasks { get; set; }
	}
}
