/*
 * One entry point to the app's repositories, with one getter-only property per table, so consumers
 * can depend on a single IDatabase instead of many repositories. Most tables come in pairs: a base
 * repository and a Translated one over its _i18n counterpart, such as Forms with FormsTranslated
 * and Roles with RolesTranslated. Because the interface has no setters, consumers can read
 * repositories through it but cannot replace them.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IDatabase
    {
        IActionRepository Actions { get; }
        IAction_i18nRepository ActionsTranslated { get; }
        IFeatureRepository Features { get; }
        IFeature_i18nRepository FeaturesTranslated { get; }
        IFormRepository Forms { get; }
        IForm_i18nRepository FormsTranslated { get; }
        IFormBookmarkRepository FormBookmarks { get; }
        IFormQuestionRepository FormQuestions { get; }
        IFormQuestion_i18nRepository FormQuestionsTranslated { get; }
        IFormScheduleRecurrencyRepository FormScheduleRecorrencies { get; }
        IFormSectionRepository FormSections { get; }
        IFormSection_i18nRepository FormSectionsTranslated { get; }
        /// <summary>
        /// Task answers and histories sit next to the form repositories; the answers are the rows
        /// that TaskDTO.FormTaskAnswers carries.
        /// </summary>
        IFormTaskAnswerRepository FormTaskAnswers { get; }
        IFormTaskHistoryRepository FormTaskHistories { get; }
        ILanguageRepository Languages { get; }
        IListRepository Lists { get; }
        IList_i18nRepository ListsTranslated { get; }
        IListItemRepository ListItems { get; }
        IListItem_i18nRepository ListItemsTranslated { get; }
        IListTreeRepository ListTrees { get; }
        IListTree_i18nRepository ListTreesTranslated { get; }
        IListTreeItemRepository ListTreeItems { get; }
        IListTreeItem_i18nRepository ListTreeItemsTranslated { get; }
        ILocationRepository Locations { get; }
        ILocation_i18nRepository LocationsTranslated { get; }
        IQuestionTypeRepository QuestionTypes { get; }
        IQuestionType_i18nRepository QuestionTypesTranslated { get; }
        IRoleRepository Roles { get; }
        IRole_i18nRepository RolesTranslated { get; }
        IRoleFeatureActionRepository RoleFeatureActions { get; }
        /// <summary>
        /// Stores the Task entities that convert implicitly into TaskDTO.
        /// </summary>
        ITaskRepository Tasks { get; }
        ITaskTypeRepository TaskTypes { get; }
        ITaskType_i18nRepository TaskTypesTranslated { get; }
        ITenantRepository Tenants { get; }
        ITenantFeatureRepository TenantFeatures { get; }
        ITopicRepository Topics { get; }
        ITopic_i18nRepository TopicsTranslated { get; }
        /// <summary>
        /// These match the UserProfileDTO and UserProfileTopicDTO transfer shapes.
        /// </summary>
        IUserRepository Users { get; }
        IUserProfileRepository UserProfiles { get; }
        IUserProfileTopicRepository UserProfileTopics { get; }
    }
}
