/*
 * Builds the current user's list of tasks that are not done from the local database, ten at a
 * time, newest first. LoadDataAsync and PerformFilter go back to page zero, while the load-more
 * command moves on one page. Each of them skips its work while IsBusy is set, shows the loading
 * dialog and awaits getTasksList. That method applies the search, location and status filters,
 * counts the matches, fetches one page, marks overdue open or pending tasks as late, and appends
 * them to _activitiesStatic, which is then published through Activities. Changing a filter ID
 * clears both lists.
 */
using Acr.UserDialogs;
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;
using TaskStatus = MitaDex.Enumerators.TaskStatus;

namespace MitaDex.ViewModels.Pages
{
	public class ActivitiesViewModel : BaseViewModel
	{
        private List<ActivityViewModel> _activities = new List<ActivityViewModel>();
        /// <summary>
        /// Holds every page loaded since the last reset. Activities is set from it after each page.
        /// </summary>
        private List<ActivityViewModel> _activitiesStatic = new List<ActivityViewModel>();

        public Command FilterCommand { get; }
        public Command LoadMoreCommand { get; }
        public List<ActivityViewModel> Activities { get => _activities; set => SetProperty(ref _activities, value); }

        private string _helloUser;
        public string HelloUser { get => _helloUser; set => SetProperty(ref _helloUser, value); }


        private string _locationID;
        /// <summary>
        /// The lists are cleared only when the ID really changes, because SetProperty skips
        /// onChanged when the new value is equal.
        /// </summary>
        public string LocationID { get => _locationID; set => SetProperty(ref _locationID, value, onChanged: () => { _activitiesStatic.Clear(); Activities.Clear(); }); }

        private string _statusID;
        public string StatusID { get => _statusID; set => SetProperty(ref _statusID, value, onChanged: () => { _activitiesStatic.Clear(); Activities.Clear(); }); }

        private string _formID;
        public string FormID { get => _formID; set => SetProperty(ref _formID, value, onChanged: () => { _activitiesStatic.Clear(); Activities.Clear(); }); }

        private string _questionID;
        public string QuestionID { get => _questionID; set => SetProperty(ref _questionID, value, onChanged: () => { _activitiesStatic.Clear(); Activities.Clear(); }); }

        private string _answerValue;
        public string AnswerValue { get => _answerValue; set => SetProperty(ref _answerValue, value, onChanged: () => { _activitiesStatic.Clear(); Activities.Clear(); }); }
        private string _searchText = string.Empty;
        public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value); }
        public bool _canLoadMore;
        public bool CanLoadMore { get => _canLoadMore; set => SetProperty(ref _canLoadMore, value); }

        /// <summary>
        /// The offset is currentPage times pagesize. For example, page 2 skips 20 rows and takes
        /// the next 10.
        /// </summary>
        int pagesize = 10;
        int currentPage = 0;
        /// <summary>
        /// This is the count of all matches before paging, and it is compared with Activities.Count
        /// to set CanLoadMore.
        /// </summary>
        int TotalTasks = 0;

        private bool _isProd = true;
        public bool IsProd { get => _isProd; set => SetProperty(ref _isProd, value); }

        public ActivitiesViewModel()
        {
            FilterCommand = new Command(OnFilterClicked);
            LoadMoreCommand = new Command(OnLoadMoreClicked);
        }

        private void OnFilterClicked(object obj)
        {
            // Passes the current location and status IDs to FilterPage as query parameters. The
            // navigation is not awaited.
            Shell.Current.GoToAsync($"FilterPage?{nameof(Views.Pages.FilterPage.LocationID)}={LocationID}&{nameof(Views.Pages.FilterPage.StatusID)}={StatusID}", true);
        }

        private async void OnLoadMoreClicked(object obj)
        {
            if (!IsBusy)
            {
                DialogService.ShowLoading();
                IsBusy = true;
                // The page is advanced before the fetch, so the next ten rows are appended after
                // those already shown.
                currentPage++;
                await getTasksList();
                IsBusy = false;
                DialogService.HideLoading();
            }
        }

        public override async void OnFirstAppearance()
        {
            await LoadDataAsync();
        }

        public override void OnHasAppeared()
        {
            UserDialogs.Instance.HideLoading();
        }

        public override void OnHasDisappeared()
        {
        }

        public async Task LoadDataAsync(string filter = "")
        {
            if (!IsBusy)
            {
                DialogService.ShowLoading();
                IsBusy = true;
                // A reload starts again from the first page, as PerformFilter does.
                currentPage = 0;
                if (Activities.Count > 0)
                {
                    Activities.Clear();
                    _activitiesStatic.Clear();
                }
                await getTasksList();
                IsBusy = false;
                DialogService.HideLoading();
            }          
        }

        public async void PerformFilter()
        {
            if (!IsBusy)
            {
                DialogService.ShowLoading();
                IsBusy = true;
                // Only the accumulating list is cleared here. Activities is replaced when
                // getTasksList finishes.
                _activitiesStatic.Clear();
                currentPage = 0;
                await getTasksList();

                IsBusy = false;
                DialogService.HideLoading();
            }           
        }

        public async Task getTasksList()
        {
            var statusDone = TaskStatus.Done.ToString();

            SQLite.AsyncTableQuery<Data.Entities.Task> query = App.Database.Tasks.AsQueryable();
            // Statuses are stored as enum-name strings, so Done is compared by its name. Deleted
            // tasks and other users' tasks are always excluded.
            query = query.Where(t => t.UserId == AppSettingsHelper.UserId && t.Status != statusDone && !t.IsDeleted);

            // Both sides are lowered, so the search matches regardless of case.
            if (!string.IsNullOrEmpty(SearchText)) query = query.Where(a => a.Name.ToLower().Contains(SearchText.ToLower()));
            if (!string.IsNullOrEmpty(LocationID)) query = query.Where(a => a.LocationId == LocationID);
            if (!string.IsNullOrEmpty(StatusID))
            {
                // Late is derived at query time: it matches open or pending tasks whose schedule
                // date is before today.
                if (StatusID == TaskStatus.Late.ToString())
                {
                    var status = new[] {
                        TaskStatus.Open.ToString(),
                        TaskStatus.Pending.ToString()
                    };
                    DateTime today = DateTime.Now.Date;
                    query = query.Where(a => status.Contains(a.Status) && a.ScheduleDate < today);
                }
                else
                {
                    query = query.Where(a => a.Status == StatusID);
                }
            }

            // For example, with 23 matches: after page 0, 10 are shown and CanLoadMore is true.
            // After page 2, 23 are shown and it turns false.
            TotalTasks = await query.CountAsync();
            // Newest first, before the page is cut, so each page follows the one before it.
            var tasks = await query
                .OrderByDescending(t => t.InsertDate)
                .Skip(currentPage * pagesize)
                .Take(pagesize)
                .ToListAsync();

            if (_activitiesStatic == null)
            {
                _activitiesStatic = new List<ActivityViewModel>();
            }

            // Caches creator names for this call only, so each InsertUser is looked up once. A
            // null name is cached too.
            var userIDToName = new Dictionary<string, string>();

            tasks = tasks.OrderByDescending(t => t.InsertDate).ToList();
            foreach (var task in tasks)
            {
                // Late is set on the fetched entity in memory only. Only the date parts are
                // compared, so a task scheduled earlier today is not late.
                if ((task.Status == TaskStatus.Open.ToString() 
                    || task.Status == TaskStatus.Pending.ToString()) 
                    && task.ScheduleDate.Date < DateTime.Now.Date)
                {
                    task.Status = TaskStatus.Late.ToString();
                }

                var userName = string.Empty;

                if (userIDToName.ContainsKey(task.InsertUser))
                    userName = userIDToName[task.InsertUser];

                else
                {
                    // When the lookup yields null, the name stays null and the row shows no
                    // creator.
                    userName = (await App.Database.Users.GetAsync(task.InsertUser))
                        ?.Name;
                    userIDToName.Add(task.InsertUser, userName);
                }

                // Prefixes the FriendlyId to the entity's name, so 42 and "Pump check" become "42
                // Pump check".
                task.Name = task.FriendlyId.ToString() + " " +  task.Name;
                // The location is fetched once per task, without caching.
                task.Location = await App.Database.Locations.GetAsync(task.LocationId);

                

                _activitiesStatic.Add(new ActivityViewModel()
                {
                    Task = task,
                    TaskId = task.Id,
                    UserName = userName,
                });
            }
                

            Activities = Tools.Cast<List<ActivityViewModel>>(_activitiesStatic);
            CanLoadMore = Activities.Count < TotalTasks;
        }
	}
}
