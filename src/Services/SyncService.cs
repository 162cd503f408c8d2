/*
 * Keeps the app's local SQLite tables and the web server in step in both directions. On download,
 * SyncLocalTablesAsync asks GetSyncDataAsync for one SyncDTO holding the changes since
 * LastSyncDownload. It hands each list to its SyncLocal...TableAsync method, which updates ids
 * already stored, inserts new ids, and in most tables purges rows flagged deleted. On upload,
 * SendDataToServerAsync gathers the current user's tasks with their answers, posts them, and marks
 * the tasks the server sends back as synced. The shared state lives in App.Database and in
 * AppSettingsHelper's timestamps and user id, so the download stamp is written only after every
 * table has been applied.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.Resources;
using MitaDex.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.Services
{
    /// <summary>
    /// Keeps no state of its own. Everything that calls share lives in App.Database and in
    /// AppSettingsHelper's LastSyncDownload, LastSyncUpload and UserId.
    /// </summary>
    public static class SyncService
    {
        #region Local MobileDb data

        /// <summary>
        /// Sync all actors information from web server to local SQLite in MobileDb directory
        /// </summary>
        public static async Task SyncLocalTablesAsync()
        {
            // With no connection the whole download is skipped quietly: no request is made, no
            // alert is shown, and LastSyncDownload keeps its old value.
            if (await ApiHelper.CheckConnectivity())
            {
                var errorMessageShown = false;
                try
                {
                    // Taken before the request, so rows the server changes while the tables sync
                    // come in the next run.
                    var syncStart = DateTime.UtcNow;
                    // On a request failure GetSyncDataAsync returns null after its alert, and the
                    // run ends here with LastSyncDownload unchanged.
                    var syncDto = await GetSyncDataAsync();
                    if (syncDto == null)
                        return;

                    // The tables are applied one at a time in this fixed order, and each is
                    // awaited before the next starts. A throw in any of them jumps to the catch,
                    // so the earlier tables stay written and the later ones are untouched. A list
                    // the DTO leaves null is passed on as null, and that method then writes
                    // nothing and returns 0.
                    await SyncLocalTenantTableAsync(syncDto.tenants);
                    await SyncLocalUserTableAsync(syncDto.users);
                    await SyncLocalLocationTableAsync(syncDto.locations);
                    await SyncLocalLanguageTableAsync(syncDto.languages);

                    await SyncLocalUserProfileTableAsync(syncDto.userProfiles);
                    await SyncLocalUserProfileTopicTableAsync(syncDto.userProfilesTopics);
                    await SyncLocalTopicTableAsync(syncDto.topics);
                    await SyncLocalQuestionTypeTableAsync(syncDto.questionTypes);

                    await SyncLocalFormTableAsync(syncDto.forms);
                    await SyncLocalFormBookmarksTableAsync(syncDto.formBookmarks);
                    await SyncLocalFormSectionTableAsync(syncDto.formSections);
                    await SyncLocalFormQuestionTableAsync(syncDto.formQuestions);

                    await SyncLocalTaskTableAsync(syncDto.tasks);
                    await SyncLocalFormTaskAnswerTableAsync(syncDto.formTaskAnswers);

                    await SyncLocalListTableAsync(syncDto.lists);
                    await SyncLocalListItemTableAsync(syncDto.listsItens);
                    await SyncLocalListTreeTableAsync(syncDto.listsTree);
                    await SyncLocalListTreeItemTableAsync(syncDto.listsTreeItens);

                    await SyncLocalListTreeItemUserTableAsync(syncDto.listsTreeItemUser);

                    // This line is reached only when every table call above returned without
                    // throwing. Any failure leaves the old stamp in place, so the next run
                    // requests the same span again and re-applies it over the tables that did
                    // succeed.
                    AppSettingsHelper.LastSyncDownload = syncStart;
                }
                catch (Exception ex)
                {
                    if (!errorMessageShown)
                    {
                        errorMessageShown = true;
                        // The alert is started without await, so the method returns while it may
                        // still be on screen. The user sees only the generic sync message, not the
                        // text of ex.
                        DialogService.AlertAsync(Translation.SyncErrorMessage, Translation.Warning, Translation.Ok);
                    }
                }
            }
        }

        #endregion

        #region Local MobileDb Send Sync data

        /// <summary>
        /// Send all actors information from local SQLite in MobileDb directory to web server.
        /// </summary>
        /// <param name="force">Force to send all itens?</param>
        public static async Task SendDataToServerAsync(bool force = false)
        {
            // CreateSyncOnServerAsync catches its own exceptions and returns a DTO instead. The
            // upload time is therefore stamped after every attempt, including attempts with
            // nothing to send and posts that failed.
            await CreateSyncOnServerAsync(force);
            AppSettingsHelper.LastSyncUpload = DateTime.UtcNow;
        }

        /// <summary>
        /// Creates the tasks sync on the web server.
        /// </summary>
        /// <param name="force">Force to send all itens?</param>
        /// <returns>The result of the sync up.</returns>
        private static async Task<ReturnPostSyncDTO> CreateSyncOnServerAsync(bool force = false)
        {
            try
            {
                PostSyncDTO toSync = new PostSyncDTO();
                // With force set, every non-deleted task of the current user is collected.
                // Otherwise only the tasks not yet marked Synced are collected, so a normal upload
                // resends nothing the server has already acknowledged.
                toSync.tasks = await GetTasksToSend(force);


                // An empty batch makes no request. The caller then gets an empty
                // ReturnPostSyncDTO, exactly as after an exception, so the two cases look the same
                // from the returned value.
                if (toSync.tasks.Count > 0)
                {
                    // The syncs key is sent with an empty value. The tasks travel as the toSync
                    // body, whose only field set here is tasks.
                    Dictionary<string, string> parameters = new Dictionary<string, string>() { { "syncs", "" } };
                    var result = await ApiHelper.PostAsync<ReturnPostSyncDTO>("Sync", parameters, toSync);

                    // When PostAsync yields null, no task is marked synced, so the next non-forced
                    // upload selects the same tasks again. That null is also what this method
                    // returns.
                    if (result != null)
                    {
                        await UpdateLocalSync(result);
                    }

                    return result;
                }
                return new ReturnPostSyncDTO();
            }
            catch (Exception x)
            {
                // Any exception thrown while collecting the tasks or posting them ends here: its
                // message is shown and an empty result comes back. UpdateLocalSync handles its own
                // exceptions separately.
                DialogService.AlertAsync(x.Message);
                return new ReturnPostSyncDTO();
            }
        }

        /// <summary>
        /// Updates the local sync entities.
        /// </summary>
        /// <param name="sync">The sync dto.</param>
        /// <returns>The result of this operation.</returns>
        private static async Task<bool> UpdateLocalSync(ReturnPostSyncDTO sync)
        {
            try
            {
                // The objects flagged and written are the ones the server returned, not the
                // locally loaded tasks. Whatever values the server sent for them are what
                // UpdateAllAsync receives, along with Synced set to true.
                if (sync.tasks.Count > 0)
                {
                    sync.tasks.ForEach(e => e.Synced = true);
                    await App.Database.Tasks.UpdateAllAsync(sync.tasks);
                }
                // Returns true even when the server returned no tasks. It returns false only after
                // an exception, whose message has already been shown.
                return true;
            }
            catch (Exception x)
            {
                DialogService.AlertAsync(x.Message);
                return false;
            }
        }

        /// <summary>
        /// Gets the pending tasks (with their answers) to send to web server.
        /// </summary>
        /// <returns>The result of data be send.</returns>
        private static async Task<List<TaskDTO>> GetTasksToSend(bool force = false)
        {
            List<Data.Entities.Task> toSync = new List<Data.Entities.Task>();
            if (force)
            {
                // Both queries read AppSettingsHelper.UserId at the moment they run. Tasks stored
                // under a different user id on this device are not selected, whether force is set
                // or not.
                toSync = await App.Database.Tasks.GetAllAsync(e => !e.IsDeleted && e.UserId == AppSettingsHelper.UserId);
            }
            else
            {
                toSync = await App.Database.Tasks.GetAllAsync(e => !e.IsDeleted && !e.Synced && e.UserId == AppSettingsHelper.UserId);
            }

            // The ids are cast to Guid? to match the type of FormTaskId in the Contains test. An
            // empty task list gives an empty id list, and the answer query then matches nothing.
            var idsTasks = toSync.Select(e => (Guid?)e.Id).ToList();
            var toSyncAnswers = await App.Database.FormTaskAnswers.GetAllAsync(e => idsTasks.Contains(e.FormTaskId));

            // Each task's FormTaskAnswer list is replaced rather than appended to, so only the
            // stored answers whose FormTaskId equals that task's id are sent. Example: tasks A and
            // B with stored answers a1 and a2 for A and b1 for B give A two answers and B one.
            foreach (var item in toSync)
            {
                item.FormTaskAnswer = new List<FormTaskAnswer>();
                item.FormTaskAnswer.AddRange(toSyncAnswers.FindAll(a => a.FormTaskId == item.Id));
            }

            var toSyncDTO = new List<TaskDTO>();
            // With no tasks the empty list is returned. CreateSyncOnServerAsync reads that as
            // nothing to send and skips the post.
            if (toSync.Count > 0)
            {
               toSync.ForEach(e => toSyncDTO.Add(MapperHelper.ReturnTaskDTO(e)));
            }
            return toSyncDTO;
        }

        /// <summary>
        /// Gets the pending form task answers to send to web server.
        /// </summary>
        /// <returns>The result of data be send.</returns>
        private static async Task<List<FormTaskAnswerDTO>> GetFormTaskAnswersToSend()
        {
            // Unlike the task path, this query has no user filter, and it loads children so that
            // each answer's FormQuestion is present. The loop below dereferences FormQuestion, so
            // it must be loaded for every answer.
            var toSync = await App.Database.FormTaskAnswers.GetAllWithChildrenAsync(e => !e.IsDeleted && !e.Synced);

            var toSyncDTO = new List<FormTaskAnswerDTO>();
            if (toSync.Count > 0)
            {
                foreach (var answer in toSync)
                {
                    // One QuestionType lookup is made per answer. The Code of the type found is
                    // what the filter below uses to tell file answers from the rest.
                    answer.FormQuestion.QuestionType = await App.Database.QuestionTypes.GetAsync(answer.FormQuestion.QuestionTypeId);
                }
                
                //save files after....
                toSync = toSync.Where(a => !Tools.isFileType(a.FormQuestion.QuestionType.Code)).ToList();
                


                // Only non-file answers reach the mapper. If every pending answer has a file type,
                // the returned list is empty.
                toSync.ForEach(e => toSyncDTO.Add(MapperHelper.ReturnFormTaskAnswerDTO(e)));
            }
            return toSyncDTO;
        }
        #endregion

        #region Api Get Sync data
        /// <summary>
        /// Builds a new dictionary with the single key lastSyncDateTicks, taken from the later of
        /// the two dates. A null date is ignored, and when both are null the value is the empty
        /// string. Example: inserted 10:00 and updated 10:05 give the ticks of 10:05; inserted
        /// 10:00 with updated null gives the ticks of 10:00.
        /// </summary>
        private static Dictionary<string, string> SetLastSyncDateTicksParameter(DateTimeOffset? lastInsertedDate, DateTimeOffset? lastUpdatedDate)
        {
            var parameters = new Dictionary<string, string>();
            DateTimeOffset? lastSyncDate = null;

            // These two lines cover the one-sided cases. When both dates are present the second
            // assignment wins only by its position, and the comparison below replaces it with the
            // later date.
            if (lastInsertedDate != null) lastSyncDate = lastInsertedDate;
            if (lastUpdatedDate != null) lastSyncDate = lastUpdatedDate;

            if (lastInsertedDate != null && lastUpdatedDate != null)
            {
                // Both values are non-null here, so > compares their instants. On a tie
                // lastUpdatedDate is kept, which yields the same ticks only when the two offsets
                // are equal as well.
                lastSyncDate = lastInsertedDate > lastUpdatedDate ? lastInsertedDate : lastUpdatedDate;
            }

            // Ticks counts 100-nanosecond intervals of the offset's own clock time, meaning its
            // DateTime part, not its UTC instant. The value goes to the server as a decimal string
            // of that long.
            parameters.Add("lastSyncDateTicks", lastSyncDate != null ? ((DateTimeOffset)lastSyncDate).Ticks.ToString() : string.Empty);
            return parameters;
        }

        /// <summary>
        /// Adds idsTrees as a JSON array string, such as ["a","b"] for two ids, to the dictionary
        /// passed in and returns that same instance. Dictionary.Add throws if the key already
        /// exists, so this can be applied only once per dictionary.
        /// </summary>
        private static Dictionary<string, string> SetListTreeIdsParameter(Dictionary<string, string> parameters, List<string> idsTrees)
        {
            parameters.Add("idsTrees", Newtonsoft.Json.JsonConvert.SerializeObject(idsTrees));
            return parameters;
        }

        /// <summary>
        /// Builds the download request for the combined SyncDTO. The cutoff comes from
        /// LastSyncDownload, and the ids of every locally stored ListTree are added when there are
        /// any.
        /// </summary>
        public static async Task<SyncDTO> GetSyncDataAsync()
        {
            try
            {
                // Both arguments are the same stored value, so the helper's choice reduces to it.
                // The result is the ticks of LastSyncDownload, or the empty string while that
                // value is null.
                var parameters = SetLastSyncDateTicksParameter(AppSettingsHelper.LastSyncDownload, AppSettingsHelper.LastSyncDownload);

                // Every local ListTree id goes along with the request. With none stored, the
                // idsTrees key is left out entirely rather than sent as an empty array.
                var trees = await App.Database.ListTrees.GetAllAsync();
                var idsTrees = trees.Select(e => e.Id).ToList();
                if (idsTrees.Count > 0)
                {
                    parameters = SetListTreeIdsParameter(parameters, idsTrees);
                }

                // Errors in this request are caught below and become null after an alert, so the
                // caller can tell a failure from a response with no data.
                return await ApiHelper.GetAsync<SyncDTO>("Sync", parameters);
            }
            catch (Exception)
            {
                // The alert is started without await, and null is returned below.
                // SyncLocalTablesAsync checks for that null and stops before touching any table.
                DialogService.AlertAsync(Translation.ErrorMessage, Translation.Warning, Translation.Ok);
            }

            return null;
        }

        /// <summary>
        /// Posts the file descriptors to FormTaskAnswer/Files with no query parameters and returns
        /// the server's FileDto list. On exception the generic error alert is shown and an empty
        /// list comes back instead of null.
        /// </summary>
        public static async Task<List<FileDto>> GetFilesDataAsync(List<FileSendDto> files)
        {
            try
            {
                var parameters = new Dictionary<string, string>();
       
                return await ApiHelper.PostAsync<List<FileDto>>("FormTaskAnswer/Files", parameters, files);
            }
            catch (Exception)
            {
                DialogService.AlertAsync(Translation.ErrorMessage, Translation.Warning, Translation.Ok);
            }

            return new List<FileDto>();
        }
        #endregion

        #region Sync entity tables with server
        /// <summary>
        /// Syncs the local User tables with server data.
        /// </summary>
        /// <param name="users">The User entity list.</param>
        /// <returns>The result of the Users sync.</returns>
        public static async Task<int> SyncLocalUserTableAsync(List<User> users)
        {
            // Null or empty input writes nothing and returns 0. Otherwise the return value is the
            // number of users received, not the number of rows written.
            if (users != null && users.Count > 0)
            {

                // entityIDs stays a lazy projection over users, so each Skip/Take and the Count
                // below re-enumerate it from the start. The same holds for the later Where that
                // picks the ids to insert.
                var entityIDs = users.Select(e => e.Id);

                int skip = 0;
                int take = 500;
                // sub + 1 batches of at most 500 ids each are queried, which keeps every Contains
                // list to 500 ids. Example: 1,200 users give sub = 2 and batches of 500, 500 and
                // 200. Exactly 1,000 also gives sub = 2, and the third batch is empty and finds
                // nothing.
                int sub = entityIDs.Count() / take;
               
                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<string> idsSubs = entityIDs.Skip(skip).Take(take);
                    // Finds which ids of this batch already have a local row. Those rows are kept
                    // in localUsers so their stored passwords can be copied below.
                    var localUsers = App.Database.Users.GetAllAsync(e => idsSubs.Contains(e.Id)).Result;
                    IEnumerable<string> entityIDsToUpdate = localUsers.Select(e => e.Id);
                    // Picks the server's objects, not the local rows, for the ids found locally.
                    // Each of them has an entry with the same id in localUsers, so the First call
                    // below always finds one.
                    var entityListToUpdate = users.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    // The server sends no passwords: an updated user keeps the one stored for offline sign-in.
                    entityListToUpdate.ForEach(e => e.Password = localUsers.First(l => l.Id == e.Id).Password);
                    // entityToUpdate gathers every id found locally across all batches. After the
                    // loop it is the only thing that separates inserts from updates.
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Users.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                // Ids never found locally become inserts, except users the server marks IsDeleted,
                // which are not stored at all. A duplicated id in the payload appears twice in
                // this list.
                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = users.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Users.InsertAllAsync(entityListToInsert);

                // The purge covers the whole local table, not just this payload, and it runs after
                // the update. A known user that arrives with IsDeleted true is therefore first
                // written with the flag and then removed here.
                var toDelete = await App.Database.Users.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Users.DeleteAllAsync(toDelete);

                return users.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local List tables with server data.
        /// </summary>
        /// <param name="lists">The List entity list.</param>
        /// <returns>The result of the Lists sync.</returns>
        public static async Task<int> SyncLocalListTableAsync(List<Data.Entities.List> lists)
        {
            if (lists != null && lists.Count > 0)
            {

                // The ids are copied to an array, so each batch's Skip/Take pages over a fixed
                // snapshot instead of re-running the projection over lists.
                var entityIDs = lists.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    // Only the ids are kept from the local rows. For those ids, the server's List
                    // objects are the ones passed to UpdateAllAsync.
                    var entityIDsToUpdate = App.Database.Lists.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = lists.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Lists.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // A List that is new to this device but already flagged IsDeleted is never
                // inserted. A flagged List that is already stored is updated above and then
                // removed by the purge below.
                var entityListToInsert = lists.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Lists.InsertAllAsync(entityListToInsert);

                // Removes every local List with IsDeleted true, including rows flagged just now by
                // this payload's updates.
                var toDelete = await App.Database.Lists.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Lists.DeleteAllAsync(toDelete);

                return lists.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local List tables with server data.
        /// </summary>
        /// <param name="lists">The List entity list.</param>
        /// <returns>The result of the Lists sync.</returns>
        public static async Task<int> SyncLocalListTranslateTableAsync(List<Data.Entities.List_i18n> lists)
        {
            if (lists != null && lists.Count > 0)
            {

                // Same batched split into updates and inserts as the List table, but keyed on the
                // Guid Id of List_i18n rows.
                var entityIDs = lists.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.ListsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = lists.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // Translated rows have no IsDeleted filter on insert and no purge step. Every new
                // id is inserted and every known id is overwritten with what the server sent.
                var entityListToInsert = lists.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.ListsTranslated.InsertAllAsync(entityListToInsert);

                return lists.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListItem tables with server data.
        /// </summary>
        /// <param name="listItens">The ListItem entity list.</param>
        /// <returns>The result of the ListItem sync.</returns>
        public static async Task<int> SyncLocalListItemTableAsync(List<Data.Entities.ListItem> listItens)
        {
            if (listItens != null && listItens.Count > 0)
            {

                var entityIDs = listItens.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                // Same paging as the other tables: for example 501 items give sub = 1 and batches
                // of 500 and 1.
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<string> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.ListItems.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listItens.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListItems.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // Flagged new items are skipped on insert. The purge below then clears every
                // stored ListItem whose IsDeleted is true.
                var entityListToInsert = listItens.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.ListItems.InsertAllAsync(entityListToInsert);

                var toDelete = await App.Database.ListItems.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.ListItems.DeleteAllAsync(toDelete);

                return listItens.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListItem tables with server data.
        /// </summary>
        /// <param name="listItens">The ListItem entity list.</param>
        /// <returns>The result of the ListItem sync.</returns>
        public static async Task<int> SyncLocalListItemTranslateTableAsync(List<Data.Entities.ListItem_i18n> listItens)
        {
            if (listItens != null && listItens.Count > 0)
            {

                // ListItem_i18n rows go through the same update-or-insert pass with no deletion
                // handling. The count returned is the size of the input.
                var entityIDs = listItens.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.ListItemsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listItens.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListItemsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = listItens.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.ListItemsTranslated.InsertAllAsync(entityListToInsert);

                return listItens.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListTree tables with server data.
        /// </summary>
        /// <param name="listsTree">The ListTree entity list.</param>
        /// <returns>The result of the ListTrees sync.</returns>
        public static async Task<int> SyncLocalListTreeTableAsync(List<Data.Entities.ListTree> listsTree)
        {
            if (listsTree != null && listsTree.Count > 0)
            {

                var entityIDs = listsTree.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    // ToArray fixes this batch before the query lambda captures it, so Contains
                    // tests a plain array of at most 500 ids.
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    var entityIDsToUpdate = App.Database.ListTrees.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listsTree.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListTrees.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = listsTree.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                // The ListTree ids stored here are what GetSyncDataAsync sends as idsTrees on the
                // next download. Inserting or purging trees therefore changes that later request.
                if (entityListToInsert.Any()) await App.Database.ListTrees.InsertAllAsync(entityListToInsert);

                // Trees flagged deleted, whether updated by this payload or left from earlier, are
                // removed. Once removed, their ids stop being sent as idsTrees.
                var toDelete = await App.Database.ListTrees.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.ListTrees.DeleteAllAsync(toDelete);

                return listsTree.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListTree tables with server data.
        /// </summary>
        /// <param name="listsTree">The ListTree entity list.</param>
        /// <returns>The result of the ListTrees sync.</returns>
        public static async Task<int> SyncLocalListTreeTranslateTableAsync(List<Data.Entities.ListTree_i18n> listsTree)
        {
            if (listsTree != null && listsTree.Count > 0)
            {

                var entityIDs = listsTree.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    // ListTree_i18n rows are matched by their Guid Id. Unlike the ListTree table,
                    // nothing is filtered or purged by IsDeleted.
                    var entityIDsToUpdate = App.Database.ListTreesTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listsTree.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListTreesTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = listsTree.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.ListTreesTranslated.InsertAllAsync(entityListToInsert);

                return listsTree.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListTreeItem tables with server data.
        /// </summary>
        /// <param name="listTreeItens">The ListTreeItem entity list.</param>
        /// <returns>The result of the ListTreeItens sync.</returns>
        public static async Task<int> SyncLocalListTreeItemTableAsync(List<Data.Entities.ListTreeItem> listTreeItens)
        {
            if (listTreeItens != null && listTreeItens.Count > 0)
            {

                var entityIDs = listTreeItens.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    var entityIDsToUpdate = App.Database.ListTreeItems.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listTreeItens.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListTreeItems.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // New ListTreeItems flagged IsDeleted are not inserted. The purge below removes
                // the flagged ones already stored.
                var entityListToInsert = listTreeItens.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.ListTreeItems.InsertAllAsync(entityListToInsert);

                var toDelete = await App.Database.ListTreeItems.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.ListTreeItems.DeleteAllAsync(toDelete);

                return listTreeItens.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListTreeItemUser tables with server data.
        /// </summary>
        /// <param name="listTreeItensUser">The ListTreeItemUser entity list.</param>
        /// <returns>The result of the ListTreeItensUser sync.</returns>
        public static async Task<int> SyncLocalListTreeItemUserTableAsync(List<Data.Entities.ListTreeItemUser> listTreeItensUser)
        {
            if (listTreeItensUser != null && listTreeItensUser.Count > 0)
            {
                // The two arrays are parallel, so index k of both comes from the same payload row.
                // That is why they are paged with the same skip below, keeping each pair inside
                // one batch.
                var entityIDUser = listTreeItensUser.Select(e => e.UserId).ToArray();
                var entityIDItem = listTreeItensUser.Select(e => e.ListTreeItemId).ToArray();

                int skip = 0;
                // Batches here hold 300 pairs rather than 500, and sub works as in the other
                // tables. Example: 650 rows give sub = 2 and batches of 300, 300 and 50.
                int take = 300;
                int sub = entityIDUser.Count() / take;

                var entityToUpdate = new List<(string, string)>();

                for (int i = 0; i <= sub; i++)
                {
                    var idsSubsUser = entityIDUser.Skip(skip).Take(take).ToArray();
                    var idsSubsItem = entityIDItem.Skip(skip).Take(take).ToArray();
                    // The local rows whose user is in the batch's user ids and whose item is in the
                    // batch's item ids; each is kept as its (UserId, ListTreeItemId) pair.
                    var entityIDsToUpdate = App.Database.ListTreeItemsUser.GetAllAsync(e => idsSubsUser.Contains(e.UserId) && idsSubsItem.Contains(e.ListTreeItemId)).Result.Select(e => (e.UserId, e.ListTreeItemId)).ToArray();
                    var entityListToUpdate = listTreeItensUser.Where(e => entityIDsToUpdate.Contains((e.UserId, e.ListTreeItemId))).ToList();
                    // entityToUpdate can also receive local pairs that match a user from one
                    // payload row and an item from another within the batch. Those extra pairs are
                    // harmless, since entityToUpdate is only tested against the payload's own
                    // pairs below.
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    skip = skip + take;
                }

                // Existence is tracked by the pair, so an item already held by one user is still
                // inserted for another user in the payload.
                var entityIDsToInsert = listTreeItensUser.Select(e => (e.UserId, e.ListTreeItemId)).Where(e => !entityToUpdate.Contains(e)).ToArray();
                // Pairs already stored are neither inserted nor rewritten. Only new pairs without
                // IsDeleted go on to the insert.
                var entityListToInsert = listTreeItensUser.Where(e => entityIDsToInsert.Contains((e.UserId, e.ListTreeItemId)) && !e.IsDeleted).ToList();

                if (entityListToInsert.Any())
                {
                    // Each new row gets a fresh GUID string as its Id, replacing whatever Id the
                    // payload carried. The local ids of these rows therefore differ from the
                    // server's.
                    foreach (Data.Entities.ListTreeItemUser entity in entityListToInsert)
                    {
                        entity.Id = Guid.NewGuid().ToString();
                    }
                }

                // This is called even when the list is empty because every pair was already known.
                await App.Database.ListTreeItemsUser.InsertAllAsync(entityListToInsert);

                // The cleanup keys on the item id alone. A local row survives if its
                // ListTreeItemId appears anywhere in this payload, whatever its user, and is
                // deleted otherwise. Example: payload items i1 and i2 keep all rows for i1 and i2
                // and delete a local row for i3.
                var deleted = App.Database.ListTreeItemsUser.AsQueryable();
                var toSetDeleted = await deleted.Where(d => !entityIDItem.Contains(d.ListTreeItemId)).ToListAsync();
                await App.Database.ListTreeItemsUser.DeleteAllAsync(toSetDeleted);
                
                return listTreeItensUser.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local ListTreeItem tables with server data.
        /// </summary>
        /// <param name="listTreeItens">The ListTreeItem entity list.</param>
        /// <returns>The result of the ListTreeItens sync.</returns>
        public static async Task<int> SyncLocalListTreeItemTranslateTableAsync(List<Data.Entities.ListTreeItem_i18n> listTreeItens)
        {
            if (listTreeItens != null && listTreeItens.Count > 0)
            {

                var entityIDs = listTreeItens.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    // ListTreeItem_i18n rows are batched by Guid Id the same way. Inserts take
                    // every new id, with no IsDeleted test.
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    var entityIDsToUpdate = App.Database.ListTreeItemsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = listTreeItens.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.ListTreeItemsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = listTreeItens.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.ListTreeItemsTranslated.InsertAllAsync(entityListToInsert);

                return listTreeItens.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local Task tables with server data.
        /// </summary>
        /// <param name="tasks">The Task entity list.</param>
        /// <returns>The result of the Tasks sync.</returns>
        public static async Task<int> SyncLocalTaskTableAsync(List<Data.Entities.Task> tasks)
        {
            if (tasks != null && tasks.Count > 0)
            {
                var entityIDs = tasks.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    // The update does not look at Synced. A task edited on this device but not yet
                    // uploaded is overwritten by the server's copy when both share an id, so an
                    // upload must happen before this runs if local edits are to survive.
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    var entityIDsToUpdate = App.Database.Tasks.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = tasks.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Tasks.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // New tasks flagged IsDeleted are not inserted. Tasks already stored that arrive
                // flagged are updated and then removed by the purge below.
                var entityListToInsert = tasks.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Tasks.InsertAllAsync(entityListToInsert);

                // The purge also removes local tasks flagged deleted on this device.
                // GetTasksToSend skips flagged tasks, so those are never uploaded once removed.
                var toDelete = await App.Database.Tasks.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Tasks.DeleteAllAsync(toDelete);

                return tasks.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local FormAnswer tables with server data.
        /// </summary>
        /// <param name="formTaskAnswers">The FormAnswer entity list.</param>
        /// <returns>The result of the FormAnswer sync.</returns>
        public static async Task<int> SyncLocalFormTaskAnswerTableAsync(List<Data.Entities.FormTaskAnswer> formTaskAnswers)
        {
            if (formTaskAnswers != null && formTaskAnswers.Count > 0)
            {
                var entityIDs = formTaskAnswers.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    var entityIDsToUpdate = App.Database.FormTaskAnswers.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formTaskAnswers.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormTaskAnswers.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                // entityIDsToInsert is a lazy query over entityToUpdate. The Where below evaluates
                // it once per answer, by which time the loop has finished filling entityToUpdate.
                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formTaskAnswers.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.FormTaskAnswers.InsertAllAsync(entityListToInsert);

                // Answers flagged deleted are cleared from the whole table. That includes answers
                // flagged locally but never selected for upload.
                var toDelete = await App.Database.FormTaskAnswers.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.FormTaskAnswers.DeleteAllAsync(toDelete);

                return formTaskAnswers.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local FormQuestion tables with server data.
        /// </summary>
        /// <returns>The result of the FormQuestions sync.</returns>
        public static async Task<int> SyncLocalFormQuestionTableAsync()
        {
            // This overload fetches its own data instead of taking a list. The later of the
            // table's last inserted and last updated dates becomes the cutoff sent to the
            // FormQuestion endpoint, and an empty table sends an empty cutoff.
            var lastInsertedDate = await App.Database.FormQuestions.GetLastInsertedDate();
            var lastUpdatedDate = await App.Database.FormQuestions.GetLastUpdatedDate();
            var parameters = SetLastSyncDateTicksParameter(lastInsertedDate, lastUpdatedDate);
            var entityList = await ApiHelper.GetAsync<List<Data.Entities.FormQuestion>>("FormQuestion", parameters);
            if (entityList != null && entityList.Count > 0)
            {
                var entityIDs = entityList.Select(e => e.Id);
                // A single query carries every received id, with no batching. The projection is
                // lazy over the already loaded result list, so that list is re-scanned for each
                // Contains test.
                var entityIDsToUpdate = App.Database.FormQuestions.GetAllAsync(e => entityIDs.Contains(e.Id)).Result.Select(e => e.Id);
                var entityListToUpdate = entityList.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                if (entityListToUpdate.Any()) await App.Database.FormQuestions.UpdateAllAsync(entityListToUpdate);
                var entityIDsToInsert = entityIDs.Where(e => !entityIDsToUpdate.Contains(e));
                // This path has no IsDeleted filter and no purge. Every new question is inserted
                // exactly as received.
                var entityListToInsert = entityList.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.FormQuestions.InsertAllAsync(entityListToInsert);

                return entityList.Count;
            }
            return 0;
        }

        


        /// <summary>
        /// Syncs the local FormSection tables with server data.
        /// </summary>
        /// <returns>The result of the FormSections sync.</returns>
        public static async Task<int> SyncLocalFormSectionTableAsync()
        {
            var lastInsertedDate = await App.Database.FormSections.GetLastInsertedDate();
            var lastUpdatedDate = await App.Database.FormSections.GetLastUpdatedDate();
            var parameters = SetLastSyncDateTicksParameter(lastInsertedDate, lastUpdatedDate);
            // When GetAsync yields null or an empty list, 0 is returned and the FormSections table
            // is left as it was.
            var entityList = await ApiHelper.GetAsync<List<Data.Entities.FormSection>>("FormSection", parameters);
            if (entityList != null && entityList.Count > 0)
            {
                var entityIDs = entityList.Select(e => e.Id);
                var entityIDsToUpdate = App.Database.FormSections.GetAllAsync(e => entityIDs.Contains(e.Id)).Result.Select(e => e.Id);
                var entityListToUpdate = entityList.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                if (entityListToUpdate.Any()) await App.Database.FormSections.UpdateAllAsync(entityListToUpdate);
                // The insert ids are the received ids not found locally, computed after the update
                // has already been written.
                var entityIDsToInsert = entityIDs.Where(e => !entityIDsToUpdate.Contains(e));
                var entityListToInsert = entityList.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.FormSections.InsertAllAsync(entityListToInsert);

                return entityList.Count;
            }
            return 0;
        }



        /// <summary>
        /// Syncs the local Form tables with server data.
        /// </summary>
        /// <param name="forms">The Form entity list.</param>
        /// <returns>The result of the Forms sync.</returns>
        public static async Task<int> SyncLocalFormTableAsync(List<Data.Entities.Form> forms)
        {
            if (forms != null && forms.Count > 0)
            {
                var entityIDs = forms.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    // idsSubs is left lazy. Skip reads skip's value at the moment of this call, so
                    // each pass still covers its own 500 ids after skip moves on.
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.Forms.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = forms.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Forms.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                // Forms new to this device are inserted only when not flagged deleted. The purge
                // below then removes every stored Form whose IsDeleted is true.
                var entityListToInsert = forms.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) { 
                    await App.Database.Forms.InsertAllAsync(entityListToInsert); 
                }
                    
                var toDelete = await App.Database.Forms.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Forms.DeleteAllAsync(toDelete);

                return forms.Count;
            }
            return 0;
        }

        /// <summary>
        /// Applies Form_i18n rows in 500-id batches: ids already stored are updated, the rest are
        /// inserted, and nothing is filtered or purged by IsDeleted.
        /// </summary>
        public static async Task<int> SyncLocalFormTranslateTableAsync(List<Data.Entities.Form_i18n> forms)
        {
            if (forms != null && forms.Count > 0)
            {
                var entityIDs = forms.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = forms.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = forms.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any())
                {
                    await App.Database.FormsTranslated.InsertAllAsync(entityListToInsert);
                }

                return forms.Count;
            }
            return 0;
        }
        /// <summary>
        /// Syncs the local FormBookmark tables with server data.
        /// </summary>
        /// <param name="formBookmarks">The FormBookmark entity list.</param>
        /// <returns>The result of the FormBookmarks sync.</returns>
        public static async Task<int> SyncLocalFormBookmarksTableAsync(List<Data.Entities.FormBookmark> formBookmarks)
        {
            if (formBookmarks != null && formBookmarks.Count > 0)
            {
                var entityIDs = formBookmarks.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    // Bookmarks are paged in 500-id batches. Skip and Take are evaluated when the
                    // query's Contains runs, within the same pass.
                    var idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormBookmarks.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formBookmarks.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormBookmarks.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formBookmarks.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) {
                    await App.Database.FormBookmarks.InsertAllAsync(entityListToInsert); 
                }

                // Removes every stored bookmark flagged deleted, which lets the server retract a
                // bookmark by sending it with IsDeleted true.
                var toDelete = await App.Database.FormBookmarks.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.FormBookmarks.DeleteAllAsync(toDelete);

                return formBookmarks.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local FormSection tables with server data.
        /// </summary>
        /// <param name="formSections">The FormSection entity list.</param>
        /// <returns>The result of the FormSections sync.</returns>
        public static async Task<int> SyncLocalFormSectionTableAsync(List<Data.Entities.FormSection> formSections)
        {
            if (formSections != null && formSections.Count > 0)
            {
                // This overload takes the sections from the combined download, unlike the
                // parameterless one that calls the FormSection endpoint itself. This one also
                // skips flagged inserts and purges flagged rows.
                var entityIDs = formSections.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormSections.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formSections.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormSections.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formSections.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) {
                    await App.Database.FormSections.InsertAllAsync(entityListToInsert); 
                }
                    

                // The purge runs even when nothing was inserted or updated, so leftover flagged
                // sections are cleared on every non-empty download.
                var toDelete = await App.Database.FormSections.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.FormSections.DeleteAllAsync(toDelete);

                return formSections.Count;
            }
            return 0;
        }

        /// <summary>
        /// Applies FormSection_i18n rows in 500-id batches: ids already stored are updated, the
        /// rest are inserted, and nothing is purged.
        /// </summary>
        public static async Task<int> SyncLocalFormSectionTranslateTableAsync(List<Data.Entities.FormSection_i18n> formSections)
        {
            if (formSections != null && formSections.Count > 0)
            {
                var entityIDs = formSections.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormSectionsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formSections.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormSectionsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formSections.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any())
                {
                    await App.Database.FormSectionsTranslated.InsertAllAsync(entityListToInsert);
                }


                return formSections.Count;
            }
            return 0;
        }
        /// <summary>
        /// Syncs the local FormQuestion tables with server data.
        /// </summary>
        /// <param name="formQuestions">The FormQuestion entity list.</param>
        /// <returns>The result of the FormQuestions sync.</returns>
        public static async Task<int> SyncLocalFormQuestionTableAsync(List<Data.Entities.FormQuestion> formQuestions)
        {
            if (formQuestions != null && formQuestions.Count > 0)
            {
                // This overload takes the questions from the combined download. It batches,
                // filters flagged inserts and purges, which the parameterless overload does not.
                var entityIDs = formQuestions.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormQuestions.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formQuestions.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormQuestions.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formQuestions.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) {

                    await App.Database.FormQuestions.InsertAllAsync(entityListToInsert);
                }

                // Questions flagged deleted are removed from the whole table. The parameterless
                // overload keeps such rows.
                var toDelete = await App.Database.FormQuestions.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.FormQuestions.DeleteAllAsync(toDelete);

                return formQuestions.Count;
            }
            return 0;
        }

        /// <summary>
        /// Applies FormQuestion_i18n rows in 500-id batches, inserting new ids regardless of any
        /// IsDeleted value.
        /// </summary>
        public static async Task<int> SyncLocalFormQuestionTranslateTableAsync(List<Data.Entities.FormQuestion_i18n> formQuestions)
        {
            if (formQuestions != null && formQuestions.Count > 0)
            {
                var entityIDs = formQuestions.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.FormQuestionsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = formQuestions.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.FormQuestionsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));
                var entityListToInsert = formQuestions.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any())
                {
                    await App.Database.FormQuestionsTranslated.InsertAllAsync(entityListToInsert);
                }

                return formQuestions.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local QuestionTypesProperties tables with server data.
        /// </summary>
        /// <param name="questionTypeProperties">The QuestionTypesProperties entity list.</param>
        /// <returns>The result of the QuestionTypesProperties sync.</returns>
        public static async Task<int> SyncLocalPropertiesTableAsync(List<Data.Entities.QuestionTypeProperty> questionTypeProperties)
        {
            if (questionTypeProperties != null && questionTypeProperties.Count > 0)
            {
                var entityIDs = questionTypeProperties.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.QuestionTypeProperties.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = questionTypeProperties.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.QuestionTypeProperties.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                // The collected ids are copied to an array once, so the lazy insert filter below
                // tests membership against that fixed array.
                var entityToUpdateArray = entityToUpdate.ToArray();
                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdateArray.Contains(e));
                // Question type properties are inserted with no IsDeleted check, and this method
                // has no purge step.
                var entityListToInsert = questionTypeProperties.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any())
                {
                    await App.Database.QuestionTypeProperties.InsertAllAsync(entityListToInsert);
                }


                return questionTypeProperties.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local Language tables with server data.
        /// </summary>
        /// <param name="languages">The Language entity list.</param>
        /// <returns>The result of the Languages sync.</returns>
        public static async Task<int> SyncLocalLanguageTableAsync(List<Data.Entities.Language> languages)
        {
            if (languages != null && languages.Count > 0)
            {

                var entityIDs = languages.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<string> idsSubs = entityIDs.Skip(skip).Take(take);
                    // Kept as a lazy projection over the loaded rows, so AddRange and the Where
                    // below each walk those rows again.
                    IEnumerable<string> entityIDsToUpdate = App.Database.Languages.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id);
                    var entityListToUpdate = languages.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Languages.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = languages.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Languages.InsertAllAsync(entityListToInsert);

                // Languages flagged deleted are removed after the update, including ones the
                // server flagged in this payload.
                var toDelete = await App.Database.Languages.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Languages.DeleteAllAsync(toDelete);

                return languages.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local Location tables with server data.
        /// </summary>
        /// <param name="locations">The Location entity list.</param>
        /// <returns>The result of the Locations sync.</returns>
        public static async Task<int> SyncLocalLocationTableAsync(List<Data.Entities.Location> locations)
        {
            if (locations != null && locations.Count > 0)
            {

                var entityIDs = locations.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<string> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.Locations.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = locations.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Locations.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                // Locations new to this device are inserted unless flagged deleted. Flagged
                // locations already stored are updated above and purged below.
                var entityListToInsert = locations.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Locations.InsertAllAsync(entityListToInsert);

                var toDelete = await App.Database.Locations.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Locations.DeleteAllAsync(toDelete);

                return locations.Count;
            }
            return 0;
        }

        /// <summary>
        /// Applies Location_i18n rows in 500-id batches: ids already stored are updated, the rest
        /// are inserted, and nothing is purged.
        /// </summary>
        public static async Task<int> SyncLocalLocationTranslateTableAsync(List<Data.Entities.Location_i18n> locations)
        {
            if (locations != null && locations.Count > 0)
            {
                var entityIDs = locations.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.LocationsTranslated.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = locations.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.LocationsTranslated.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = locations.Where(e => entityIDsToInsert.Contains(e.Id)).ToList();
                if (entityListToInsert.Any()) await App.Database.LocationsTranslated.InsertAllAsync(entityListToInsert);

                return locations.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local Tenant tables with server data.
        /// </summary>
        /// <param name="tenants">The Tenant entity list.</param>
        /// <returns>The result of the Tenants sync.</returns>
        public static async Task<int> SyncLocalTenantTableAsync(List<Data.Entities.Tenant> tenants)
        {
            if (tenants != null && tenants.Count > 0)
            {

                // Like the user ids, this projection is lazy over tenants and is re-enumerated for
                // Count, for every batch and for the insert filter.
                var entityIDs = tenants.Select(e => e.Id);

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    var entityIDsToUpdate = App.Database.Tenants.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = tenants.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Tenants.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = tenants.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Tenants.InsertAllAsync(entityListToInsert);

                // Tenants flagged deleted are purged from the whole table once the update and
                // insert are done.
                var toDelete = await App.Database.Tenants.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Tenants.DeleteAllAsync(toDelete);

                return tenants.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local Topic tables with server data.
        /// </summary>
        /// <param name="topics">The Topic entity list.</param>
        /// <returns>The result of the Topics sync.</returns>
        public static async Task<int> SyncLocalTopicTableAsync(List<Data.Entities.Topic> topics)
        {
            if (topics != null && topics.Count > 0)
            {

                var entityIDs = topics.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<Guid>();

                for (int i = 0; i <= sub; i++)
                {
                    IEnumerable<Guid> idsSubs = entityIDs.Skip(skip).Take(take);
                    // The local Topic ids are kept lazily and enumerated twice, once by the Where
                    // and once by AddRange.
                    IEnumerable<Guid> entityIDsToUpdate = App.Database.Topics.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id);
                    var entityListToUpdate = topics.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.Topics.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e)).ToArray();
                var entityListToInsert = topics.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.Topics.InsertAllAsync(entityListToInsert);

                var toDelete = await App.Database.Topics.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.Topics.DeleteAllAsync(toDelete);

                return topics.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local UserProfile tables with server data.
        /// </summary>
        /// <param name="userProfiles">The UserProfile entity list.</param>
        /// <returns>The result of the UserProfiles sync.</returns>
        public static async Task<int> SyncLocalUserProfileTableAsync(List<Data.Entities.UserProfile> userProfiles)
        {
            if (userProfiles != null && userProfiles.Count > 0)
            {
                // No batching here: the whole id array goes into a single query, however many
                // profiles arrive.
                var entityIDs = userProfiles.Select(e => e.Id).ToArray();
                var entityIDsToUpdate = App.Database.UserProfiles.GetAllAsync(e => entityIDs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                var entityListToUpdate = userProfiles.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                if (entityListToUpdate.Any()) await App.Database.UserProfiles.UpdateAllAsync(entityListToUpdate);
                var entityIDsToInsert = entityIDs.Where(e => !entityIDsToUpdate.Contains(e));
                var entityListToInsert = userProfiles.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.UserProfiles.InsertAllAsync(entityListToInsert);

                // Profiles flagged deleted are removed after the update, so a profile the server
                // marks deleted is written once and then dropped.
                var toDelete = await App.Database.UserProfiles.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.UserProfiles.DeleteAllAsync(toDelete);

                return userProfiles.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local UserProfileTopic tables with server data.
        /// </summary>
        /// <param name="userProfileTopics">The UserProfileTopic entity list.</param>
        /// <returns>The result of the UserProfileTopics sync.</returns>
        public static async Task<int> SyncLocalUserProfileTopicTableAsync(List<Data.Entities.UserProfileTopic> userProfileTopics)
        {
            if (userProfileTopics != null && userProfileTopics.Count > 0)
            {
                var entityIDs = userProfileTopics.Select(e => e.Id).ToArray();
                // One query covers all the received ids, and only the ids of the local rows found
                // are kept.
                var entityIDsToUpdate = App.Database.UserProfileTopics.GetAllAsync(e => entityIDs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                var entityListToUpdate = userProfileTopics.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                if (entityListToUpdate.Any()) await App.Database.UserProfileTopics.UpdateAllAsync(entityListToUpdate);
                var entityIDsToInsert = entityIDs.Where(e => !entityIDsToUpdate.Contains(e));
                var entityListToInsert = userProfileTopics.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.UserProfileTopics.InsertAllAsync(entityListToInsert);

                // The purge removes every local profile-topic link flagged deleted, so a link the
                // server retracts by flag is gone after this call.
                var toDelete = await App.Database.UserProfileTopics.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.UserProfileTopics.DeleteAllAsync(toDelete);

                return userProfileTopics.Count;
            }
            return 0;
        }

        /// <summary>
        /// Syncs the local QuestionTypes tables with server data.
        /// </summary>
        /// <param name="questionTypes">The QuestionType entity list.</param>
        /// <returns>The result of the QuestionTypes sync.</returns>
        public static async Task<int> SyncLocalQuestionTypeTableAsync(List<Data.Entities.QuestionType> questionTypes)
        {
            if (questionTypes != null && questionTypes.Count > 0)
            {

                var entityIDs = questionTypes.Select(e => e.Id).ToArray();

                int skip = 0;
                int take = 500;
                int sub = entityIDs.Count() / take;

                var entityToUpdate = new List<string>();

                for (int i = 0; i <= sub; i++)
                {
                    var idsSubs = entityIDs.Skip(skip).Take(take).ToArray();
                    // Question type ids are strings. GetFormTaskAnswersToSend later reads these
                    // rows by QuestionTypeId to decide which answers are files.
                    var entityIDsToUpdate = App.Database.QuestionTypes.GetAllAsync(e => idsSubs.Contains(e.Id)).Result.Select(e => e.Id).ToArray();
                    var entityListToUpdate = questionTypes.Where(e => entityIDsToUpdate.Contains(e.Id)).ToList();
                    entityToUpdate.AddRange(entityIDsToUpdate);
                    if (entityListToUpdate.Any()) await App.Database.QuestionTypes.UpdateAllAsync(entityListToUpdate);
                    skip = skip + take;
                }

                var entityIDsToInsert = entityIDs.Where(e => !entityToUpdate.Contains(e));

                var entityListToInsert = questionTypes.Where(e => entityIDsToInsert.Contains(e.Id) && !e.IsDeleted).ToList();
                if (entityListToInsert.Any()) await App.Database.QuestionTypes.InsertAllAsync(entityListToInsert);

                // A question type flagged deleted is purged. An answer whose QuestionTypeId
                // pointed to it then gets no type from the lookup in GetFormTaskAnswersToSend.
                var toDelete = await App.Database.QuestionTypes.GetAllAsync(e => e.IsDeleted == true);
                await App.Database.QuestionTypes.DeleteAllAsync(toDelete);

                return questionTypes.Count;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Sync the informed files with server.
        /// </summary>
        /// <param name="files">Files to be Synced in server.</param>
        /// <returns>The result of the sync up.</returns>
        public static async Task<ReturnPostSyncDTO> SyncFilesOnServerAsync(List<FileDto> files)
        {
            try
            {
                // An empty list makes no request and returns an empty ReturnPostSyncDTO.
                if (files.Count > 0)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>() { { "syncs", "" } };
                    // Posts to Sync/Files with the same empty syncs key as the task upload. The
                    // files travel as the request body.
                    var result = await ApiHelper.PostAsync<ReturnPostSyncDTO>("Sync/Files", parameters, files);

                    if (result != null)
                    {
                        // The returned DTO goes through the same UpdateLocalSync as the task
                        // upload, so any tasks it lists are marked synced and rewritten. Nothing
                        // here marks the files themselves locally.
                        await UpdateLocalSync(result);
                    }

                    return result;
                }
                return new ReturnPostSyncDTO();
            }
            catch (Exception x)
            {
                // The exception message is shown, and an empty result is returned in place of the
                // server's reply.
                DialogService.AlertAsync(x.Message);
                return new ReturnPostSyncDTO();
            }
        }
    }
}
