/*
 * Gathers a whole sync payload in one object, with one list per entity type. The lists hold entity
 * classes such as Topic, User and Task directly, not DTOs. Any property change on those entities
 * therefore changes the shape of this payload too.
 */
#region

using System.Collections.Generic;
using MitaDex.Data.Entities;

#endregion

namespace MitaDex.Data.DTOs
{
	/// <summary>
	/// Sync Model For App
	/// </summary>
	public class SyncDTO
	{
		public List<Tenant> tenants { get; set; }
		public List<User> users { get; set; }
		public List<Location> locations { get; set; }
		public List<Location_i18n> locationsI18n { get; set; }
		public List<Language> languages { get; set; }
		public List<UserProfile> userProfiles { get; set; }
		public List<UserProfileTopic> userProfilesTopics { get; set; }
		public List<Topic> topics { get; set; }
		public List<QuestionType> questionTypes { get; set; }
		public List<Form> forms { get; set; }
		public List<Form_i18n> formsI18n { get; set; }
		public List<FormSection> formSections { get; set; }
		public List<FormSection_i18n> formsSectionsI18n { get; set; }
		public List<FormQuestion> formQuestions { get; set; }
		public List<FormQuestion_i18n> formsQuestionsI18n { get; set; }
		public List<FormBookmark> formBookmarks { get; set; }
		/// <summary>
		/// properties holds QuestionTypeProperty entities, despite its generic name.
		/// </summary>
		public List<QuestionTypeProperty> properties { get; set; }
		public List<Task> tasks { get; set; }
		public List<FormTaskAnswer> formTaskAnswers { get; set; }
		/// <summary>
		/// List is an entity type here, so List&lt;List&gt; is a list of those entities, not nested
		/// lists.
		/// </summary>
		public List<List> lists { get; set; }
		public List<List_i18n> listsI18n { get; set; }
		public List<ListItem> listsItens { get; set; }
		public List<ListItem_i18n> listItensI18n { get; set; }
		public List<ListTree> listsTree { get; set; }
		public List<ListTree_i18n> listTreeI18n { get; set; }
		public List<ListTreeItem> listsTreeItens { get; set; }
		public List<ListTreeItemUser> listsTreeItemUser { get; set; }
		public List<ListTreeItem_i18n> listTreeItensI18n { get; set; }
	}
}
