/*
 * Opens one SQLite connection to the file at Constants.DatabasePath and gives that same connection
 * object to a repository for each entity type, exposing them as properties so callers reach every
 * table through one object. Construction does no schema work. CreateTablesAsync must have
 * completed, in this run or an earlier one, before the repositories are used, since their reads
 * and writes need the tables to exist. DeleteTablesAsync empties those same tables and then closes
 * the connection and opens a new one on the same file. Every schema and purge step is awaited one
 * at a time on the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using MitaDex.Resources;
using SQLite;
using System.Threading.Tasks;

namespace MitaDex.Data.Repositories
{
    /// <summary>
    /// Implements IDatabase as the single entry point to the local store; an instance owns the
    /// connection it opens in its constructor.
    /// </summary>
    public class Database : IDatabase
    {
        /// <summary>
        /// Shared by every repository property below and used directly by CreateTablesAsync and
        /// DeleteTablesAsync; it is public, and DeleteTablesAsync assigns a new connection to it
        /// after closing the old one.
        /// </summary>
        public SQLiteAsyncConnection _database;

        #region Commands

        /// <summary>
        /// Each get-only property can only be assigned in the constructor, so all repositories are
        /// built eagerly, one per entity type, whether or not a caller ever uses them.
        /// </summary>
        public IActionRepository Actions { get; }
        public IAction_i18nRepository ActionsTranslated { get; }
        public IFeatureRepository Features { get; }
        public IFeature_i18nRepository FeaturesTranslated { get; }
        public IFormRepository Forms { get; }
        public IForm_i18nRepository FormsTranslated { get; }
        public IFormBookmarkRepository FormBookmarks { get; }
        public IFormQuestionRepository FormQuestions { get; }
        public IFormQuestion_i18nRepository FormQuestionsTranslated { get; }
        public IFormScheduleRecurrencyRepository FormScheduleRecorrencies { get; }
        public IFormSectionRepository FormSections { get; }
        public IFormSection_i18nRepository FormSectionsTranslated { get; }
        public IFormTaskAnswerRepository FormTaskAnswers { get; }
        public IFormTaskHistoryRepository FormTaskHistories { get; }
        public ILanguageRepository Languages { get; }
        public IListRepository Lists { get; }
        public IList_i18nRepository ListsTranslated { get; }
        public IListItemRepository ListItems { get; }
        public IListItem_i18nRepository ListItemsTranslated { get; }
        public IListTreeRepository ListTrees { get; }
        public IListTree_i18nRepository ListTreesTranslated { get; }
        public IListTreeItemRepository ListTreeItems { get; }
        public IListTreeItemUserRepository ListTreeItemsUser { get; }
        public IListTreeItem_i18nRepository ListTreeItemsTranslated { get; }
        public ILocationRepository Locations { get; }
        public ILocation_i18nRepository LocationsTranslated { get; }
        public IQuestionTypeRepository QuestionTypes { get; }
        public IQuestionType_i18nRepository QuestionTypesTranslated { get; }
        public IRoleRepository Roles { get; }
        public IRole_i18nRepository RolesTranslated { get; }
        public IRoleFeatureActionRepository RoleFeatureActions { get; }
        public ITaskRepository Tasks { get; }
        public ITaskTypeRepository TaskTypes { get; }
        public ITaskType_i18nRepository TaskTypesTranslated { get; }
        public ITenantRepository Tenants { get; }
        public ITenantFeatureRepository TenantFeatures { get; }
        public ITopicRepository Topics { get; }
        public ITopic_i18nRepository TopicsTranslated { get; }
        public IUserRepository Users { get; }
        public IUserProfileRepository UserProfiles { get; }
        public IUserProfileTopicRepository UserProfileTopics { get; }
        public IQuestionTypePropertyRepository QuestionTypeProperties { get; }

        #endregion Commands

        /// <summary>
        /// Only opens the connection and wires up the repositories; no table is created here, so a
        /// brand-new database file has no schema until CreateTablesAsync runs.
        /// </summary>
        public Database()
        {
            // ReadWrite with Create opens the file for writing and creates it when it is missing;
            // SharedCache turns on SQLite's shared cache mode for connections to the same file in
            // this process.
            _database = new SQLiteAsyncConnection(Constants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);

            // Every repository receives this same connection object rather than opening its own,
            // so they all read and write through one SQLite connection.
            Actions = new ActionRepository(_database);
            ActionsTranslated = new Action_i18nRepository(_database);
            Features = new FeatureRepository(_database);
            FeaturesTranslated = new Feature_i18nRepository(_database);
            Forms = new FormRepository(_database);
            FormsTranslated = new Form_i18nRepository(_database);
            FormBookmarks = new FormBookmarkRepository(_database);
            FormQuestions = new FormQuestionRepository(_database);
            FormQuestionsTranslated = new FormQuestion_i18nRepository(_database);
            FormScheduleRecorrencies = new FormScheduleRecurrencyRepository(_database);
            FormSections = new FormSectionRepository(_database);
            FormSectionsTranslated = new FormSection_i18nRepository(_database);
            FormTaskAnswers = new FormTaskAnswerRepository(_database);
            FormTaskHistories = new FormTaskHistoryRepository(_database);
            Languages = new LanguageRepository(_database);
            Lists = new ListRepository(_database);
            ListsTranslated = new List_i18nRepository(_database);
            ListItems = new ListItemRepository(_database);
            ListItemsTranslated = new ListItem_i18nRepository(_database);
            ListTrees = new ListTreeRepository(_database);
            ListTreesTranslated = new ListTree_i18nRepository(_database);
            ListTreeItems = new ListTreeItemRepository(_database);
            ListTreeItemsUser = new ListTreeItemUserRepository(_database);
            ListTreeItemsTranslated = new ListTreeItem_i18nRepository(_database);
            Locations = new LocationRepository(_database);
            LocationsTranslated = new Location_i18nRepository(_database);
            QuestionTypes = new QuestionTypeRepository(_database);
            // The order of these assignments has no effect, because each line only stores a new
            // repository built around the already open connection.
            QuestionTypeProperties = new QuestionTypePropertyRepository(_database);
            QuestionTypesTranslated = new QuestionType_i18nRepository(_database);
            Roles = new RoleRepository(_database);
            RolesTranslated = new Role_i18nRepository(_database);
            RoleFeatureActions = new RoleFeatureActionRepository(_database);
            Tasks = new TaskRepository(_database);
            TaskTypes = new TaskTypeRepository(_database);
            TaskTypesTranslated = new TaskType_i18nRepository(_database);
            Tenants = new TenantRepository(_database);
            TenantFeatures = new TenantFeatureRepository(_database);
            Topics = new TopicRepository(_database);
            TopicsTranslated = new Topic_i18nRepository(_database);
            Users = new UserRepository(_database);
            UserProfiles = new UserProfileRepository(_database);
            UserProfileTopics = new UserProfileTopicRepository(_database);
        }

        #region Persistence Commands

        /// <summary>
        /// The return type is written as System.Threading.Tasks.Task because the imported
        /// MitaDex.Data.Entities namespace also has a Task type. In sqlite-net, CreateTableAsync
        /// creates the table for a mapped type when it is absent and otherwise adds any columns the
        /// type has gained, so running this on every start keeps existing rows.
        /// </summary>
        public async System.Threading.Tasks.Task CreateTablesAsync()
        {
            // Calls are awaited strictly in sequence; if one throws, the tables after it are not
            // created and the exception reaches the caller.
            await _database.CreateTableAsync<User>();
            await _database.CreateTableAsync<UserProfile>();
            await _database.CreateTableAsync<UserProfileTopic>();
            await _database.CreateTableAsync<Tenant>();
            await _database.CreateTableAsync<TenantFeature>();
            // The Action entity is written fully qualified, in the same way as the Task entity
            // further down.
            await _database.CreateTableAsync<MitaDex.Data.Entities.Action>();
            await _database.CreateTableAsync<Topic>();
            await _database.CreateTableAsync<Topic_i18n>();
            await _database.CreateTableAsync<Action_i18n>();
            await _database.CreateTableAsync<Feature>();
            await _database.CreateTableAsync<Feature_i18n>();
            await _database.CreateTableAsync<Form>();
            await _database.CreateTableAsync<Form_i18n>();
            await _database.CreateTableAsync<FormBookmark>();
            await _database.CreateTableAsync<FormQuestion>();
            await _database.CreateTableAsync<FormQuestion_i18n>();
            await _database.CreateTableAsync<FormScheduleRecurrency>();
            await _database.CreateTableAsync<FormSection>();
            await _database.CreateTableAsync<FormSection_i18n>();
            await _database.CreateTableAsync<FormTaskAnswer>();
            await _database.CreateTableAsync<FormTaskHistory>();
            await _database.CreateTableAsync<Language>();
            await _database.CreateTableAsync<List>();
            await _database.CreateTableAsync<List_i18n>();
            await _database.CreateTableAsync<ListItem>();
            await _database.CreateTableAsync<ListItem_i18n>();
            await _database.CreateTableAsync<ListTree>();
            await _database.CreateTableAsync<ListTree_i18n>();
            await _database.CreateTableAsync<ListTreeItem>();
            await _database.CreateTableAsync<ListTreeItemUser>();
            await _database.CreateTableAsync<ListTreeItem_i18n>();
            await _database.CreateTableAsync<Location>();
            await _database.CreateTableAsync<Location_i18n>();
            await _database.CreateTableAsync<QuestionType>();
            await _database.CreateTableAsync<QuestionTypeProperty>();
            await _database.CreateTableAsync<QuestionType_i18n>();
            await _database.CreateTableAsync<Role>();
            await _database.CreateTableAsync<Role_i18n>();
            await _database.CreateTableAsync<RoleFeatureAction>();
            // Qualified because this file imports System.Threading.Tasks, whose Task would
            // otherwise make the bare name ambiguous.
            await _database.CreateTableAsync<MitaDex.Data.Entities.Task>();
            await _database.CreateTableAsync<TaskType>();
            await _database.CreateTableAsync<TaskType_i18n>();
        }

        /// <summary>
        /// Empties each listed table but keeps the tables and their columns, so the schema survives
        /// and CreateTablesAsync is not needed again afterwards. Each table must already exist,
        /// because deleting from a missing table makes SQLite report an error. Calls run one after
        /// another, so an exception stops the remaining deletes and also skips the close and reopen
        /// at the end.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteTablesAsync()
        {
            // Delete all
            await _database.DeleteAllAsync<User>();
            // Tables are emptied in the same order they are created; nothing here depends on that
            // order, because each call is a plain delete of all rows of one table.
            await _database.DeleteAllAsync<UserProfile>();
            await _database.DeleteAllAsync<UserProfileTopic>();
            await _database.DeleteAllAsync<Tenant>();
            await _database.DeleteAllAsync<TenantFeature>();
            await _database.DeleteAllAsync<MitaDex.Data.Entities.Action>();
            await _database.DeleteAllAsync<Topic>();
            await _database.DeleteAllAsync<Topic_i18n>();
            await _database.DeleteAllAsync<Action_i18n>();
            await _database.DeleteAllAsync<Feature>();
            await _database.DeleteAllAsync<Feature_i18n>();
            await _database.DeleteAllAsync<Form>();
            await _database.DeleteAllAsync<Form_i18n>();
            await _database.DeleteAllAsync<FormBookmark>();
            await _database.DeleteAllAsync<FormQuestion>();
            await _database.DeleteAllAsync<FormQuestion_i18n>();
            await _database.DeleteAllAsync<FormScheduleRecurrency>();
            await _database.DeleteAllAsync<FormSection>();
            await _database.DeleteAllAsync<FormSection_i18n>();
            await _database.DeleteAllAsync<FormTaskAnswer>();
            await _database.DeleteAllAsync<FormTaskHistory>();
            await _database.DeleteAllAsync<Language>();
            await _database.DeleteAllAsync<List>();
            await _database.DeleteAllAsync<List_i18n>();
            await _database.DeleteAllAsync<ListItem>();
            await _database.DeleteAllAsync<ListItem_i18n>();
            await _database.DeleteAllAsync<ListTree>();
            await _database.DeleteAllAsync<ListTree_i18n>();
            await _database.DeleteAllAsync<ListTreeItem>();
            await _database.DeleteAllAsync<ListTreeItemUser>();
            await _database.DeleteAllAsync<ListTreeItem_i18n>();
            await _database.DeleteAllAsync<Location>();
            await _database.DeleteAllAsync<Location_i18n>();
            await _database.DeleteAllAsync<QuestionType>();
            await _database.DeleteAllAsync<QuestionTypeProperty>();
            await _database.DeleteAllAsync<QuestionType_i18n>();
            await _database.DeleteAllAsync<Role>();
            await _database.DeleteAllAsync<Role_i18n>();
            await _database.DeleteAllAsync<RoleFeatureAction>();
            await _database.DeleteAllAsync<MitaDex.Data.Entities.Task>();
            await _database.DeleteAllAsync<TaskType>();
            await _database.DeleteAllAsync<TaskType_i18n>();

            // Closing only after the last delete has finished makes sure all of the purges above
            // have run on the old connection before its handle to the file is released.
            await _database.CloseAsync();

            // Opens the same path with the same flags as the constructor; after this line
            // _database refers to the new connection object and the file holds empty tables.
            _database = new SQLiteAsyncConnection(Constants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);
        }

        #endregion Persistence Commands
    }
}
