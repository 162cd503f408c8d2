/*
 * Shows a paged, newest-first list of non-deleted tasks from the local database. The list is
 * filtered by search text, location, status and optional form-answer criteria held in
 * FilterHelper. LoadDataAsync and PerformFilter restart at page 0, while LoadMoreCommand moves on
 * one page. All three call getTasksList, which appends the page to _activitiesStatic and publishes
 * it through Activities. IsBusy stops these entry points from overlapping, and the filter and back
 * commands reset the shared FilterHelper fields before they navigate.
 */
using MitaDex.Data.Entities;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using TaskStatus = MitaDex.Enumerators.TaskStatus;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.ViewModels.Pages
{
    public class HistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// _activitiesStatic holds every page loaded since the last reset; _activities is the bound
        /// list that getTasksList replaces after each page.
        /// </summary>
        private List<HistoryItemViewModel> _activities = new List<HistoryItemViewModel>();
        private List<HistoryItemViewModel> _activitiesStatic = new List<HistoryItemViewModel>();
        private string _helloUser;

        /// <summary>
        /// The page size and the zero-based page index drive Skip and Take, so page 2 skips 20
        /// tasks and takes the next 10. TotalTasks is the filtered count before paging.
        /// </summary>
        private int pagesize = 10;
        private int currentPage = 0;
        private int TotalTasks = 0;

        private string _locationID;
        private string _statusID;
        private string _filterHistoryID;
        private string _formID;
        private string _questionID;
        private string _answerValue;
        private bool _isFiltered;

        public bool _canLoadMore = false;

        public string LocationID
        {
            get => _locationID;
            // Each filter setter clears both lists when its value changes. currentPage is not
            // reset here; LoadDataAsync or PerformFilter does that.
            set => SetProperty(ref _locationID, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public string StatusID
        {
            get => _statusID;
            set => SetProperty(ref _statusID, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public string FilterHistoryID
        {
            get => _filterHistoryID;
            set => SetProperty(ref _filterHistoryID, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public string FormID
        {
            get => _formID;
            set => SetProperty(ref _formID, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public string QuestionID
        {
            get => _questionID;
            set => SetProperty(ref _questionID, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public string AnswerValue
        {
            get => _answerValue;
            set => SetProperty(ref _answerValue, value, onChanged: () =>
            {
                _activitiesStatic.Clear();
                Activities.Clear();
            });
        }

        public bool IsFiltered { get => _isFiltered; set => SetProperty(ref _isFiltered, value); }


        public List<HistoryItemViewModel> Activities
        {
            get => _activities;
            set => SetProperty(ref _activities, value);
        }

        private bool _isProd = true;

        public bool IsProd
        {
            get => _isProd;
            set { SetProperty(ref _isProd, value, nameof(IsProd)); }
        }

        public string HelloUser
        {
            get => _helloUser;
            set => SetProperty(ref _helloUser, value);
        }

        public string SearchText
        {
            get => _searchText;
            set { SetProperty(ref _searchText, value); }
        }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            set => SetProperty(ref _canLoadMore, value);
        }

        private string _searchText = String.Empty;

        public Command FilterCommand { get; }
        public Command LoadMoreCommand { get; }
        public Command BackButtonCommand { get; }
        public HistoryViewModel()
        {

            FilterCommand = new Command(OnFilterClicked);
            LoadMoreCommand = new Command(OnLoadMoreClicked);
            BackButtonCommand = new Command(OnBackButtonCommandClicked);

            // A new instance starts with the form, question and answer last stored in
            // FilterHelper, and these setters also clear the lists.
            FormID = FilterHelper.FormID;
            QuestionID = FilterHelper.QuestionID;
            AnswerValue = FilterHelper.AnswerValue;
            IsFiltered = FilterHelper.IsFiltered;
        }

        private void OnFilterClicked(object obj)
        {
            // The advanced form filter is cleared before the filter page opens. The current
            // location, status and history filters go to that page as query parameters.
            FilterHelper.AdvancedFilter = false;

            FilterHelper.FormID = null;
            FilterHelper.QuestionID = null;
            FilterHelper.AnswerValue = null;

            Shell.Current.GoToAsync($"FilterPage?LocationID={LocationID}&StatusID={StatusID}&FilterHistoryID={FilterHistoryID}", true);
        }

        private void OnBackButtonCommandClicked(object obj)
        {
            // Leaving the page resets all shared filter state, including IsFiltered, so the
            // history page next opens unfiltered.
            FilterHelper.AdvancedFilter = false;

            FilterHelper.FormID = null;
            FilterHelper.QuestionID = null;
            FilterHelper.AnswerValue = null;
            FilterHelper.IsFiltered = false;

            Shell.Current.GoToAsync($"..");
        }

        private async void OnLoadMoreClicked(object obj)
        {
            // A tap during a load is ignored. The page index rises before the fetch, so
            // getTasksList skips the pages already shown and appends the next one.
            if (!IsBusy)
            {
                DialogService.ShowLoading();
                IsBusy = true;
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
            IsFiltered = FilterHelper.IsFiltered;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        public override void OnHasDisappeared()
        {
        }

        /// <summary>
        /// Reloads the first view of the list, from page 0 as PerformFilter does.
        /// </summary>
        public async Task LoadDataAsync()
        {
            if (!IsBusy)
            {
                DialogService.ShowLoading();
                IsBusy = true;
                currentPage = 0;
                // Both lists are emptied and the page is reset, so the reload replaces the list
                // instead of appending to it.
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
                _activitiesStatic.Clear();
                Activities.Clear();
                currentPage = 0;
                await getTasksList();
                IsBusy = false;
                DialogService.HideLoading();
            }
        }

        public async Task getTasksList()
        {


            // Filters are added onto one query, and each one applies only when its value is
            // non-empty; the count and the page below both run on this query.
            var query = App.Database.Tasks.AsQueryable();
            query = query.Where(t => t.IsDeleted == false);

            if (!String.IsNullOrEmpty(SearchText))
                query = query.Where(a => a.Name.ToLower().Contains(SearchText.ToLower()));

            if (!string.IsNullOrEmpty(LocationID))
                query = query.Where(t => t.LocationId == LocationID);

            if (!string.IsNullOrEmpty(StatusID))
            {
                // Late is not a stored status: it means Open or Pending with a schedule date
                // before today's midnight. An Open task scheduled yesterday at 15:00 matches, and
                // one scheduled today does not.
                if (StatusID == TaskStatus.Late.ToString())
                {
                    string[] status = { TaskStatus.Open.ToString(), TaskStatus.Pending.ToString() };
                    DateTime today = DateTime.Now.Date;
                    query = query.Where(t => status.Contains(t.Status) && t.ScheduleDate < today);
                }
                else
                    query = query.Where(t => t.Status == StatusID);
            }


            // The advanced filter reads FilterHelper directly, not the FormID, QuestionID and
            // AnswerValue properties, and Guid.Parse throws on a malformed ID string.
            if(FilterHelper.AdvancedFilter)
            {
                var subquery = App.Database.FormTaskAnswers.AsQueryable();

                if (!string.IsNullOrEmpty(FilterHelper.FormID))
                {
                    Guid? formIdGuid = Guid.Parse(FilterHelper.FormID);
                    query = query.Where(q => q.FormId == formIdGuid);
                }


                if (!string.IsNullOrEmpty(FilterHelper.QuestionID))
                {
                    Guid? questionIdGuid = Guid.Parse(FilterHelper.QuestionID);
                    // Answers are matched on question and exact value and loaded into memory, and
                    // their task IDs become a Contains filter on the task query. If no answer
                    // matches, no tasks are returned.
                    var list = await subquery.Where(a=>a.FormQuestionId == questionIdGuid && a.Value==FilterHelper.AnswerValue).ToListAsync();

                    var taskIds = list.Select(a => a.FormTaskId).ToList();
                    query = query.Where(t => taskIds.Contains(t.Id));
                }
            }

            TotalTasks = await query.CountAsync();

            // Sorted newest first before the page is cut, so each page follows the one before it.
            List<Data.Entities.Task> tasks = await query
                .OrderByDescending(t => t.InsertDate)
                .Skip(currentPage * pagesize)
                .Take(pagesize).ToListAsync();

            if (_activitiesStatic == null)
            {
                _activitiesStatic = new List<HistoryItemViewModel>();
            }

            // User names are cached for this page only, so tasks that share an insert user cost
            // one lookup: 10 tasks by 2 users make 2 lookups. A user that is not found stores a
            // null name.
            Dictionary<string, string> userIDToName = new Dictionary<string, string>();

            tasks = tasks.OrderByDescending(t => t.InsertDate).ToList();
            foreach (Data.Entities.Task task in tasks)
            {
                // A task is shown as Late by the same rule as the query's Late filter. Only the
                // loaded object changes; this method does not save it.
                if((task.Status== TaskStatus.Open.ToString() || task.Status == TaskStatus.Pending.ToString())
                    && task.ScheduleDate.Date < DateTime.Now.Date)
                {
                    task.Status = TaskStatus.Late.ToString();
                }

                string insertUserName = string.Empty;
                if (userIDToName.ContainsKey(task.InsertUser)) insertUserName = userIDToName[task.InsertUser];
                else
                {
                    insertUserName = (await App.Database.Users.GetAsync(task.InsertUser))?.Name;
                    userIDToName.Add(task.InsertUser, insertUserName);
                }

                task.User = await App.Database.Users.GetAsync(task.UserId);
                task.Location = await App.Database.Locations.GetAsync(task.LocationId);
                // The display name gets the FriendlyId prefix, so FriendlyId 42 with the name
                // "Pump check" gives "42 Pump check".
                task.Name = task.FriendlyId.ToString() + " " + task.Name;
                _activitiesStatic.Add(new HistoryItemViewModel()
                {
                    Task = task,
                    TaskId = task.Id,
                    InsertUserName = insertUserName
                });
            }

            Activities = _activitiesStatic.Cast<List<HistoryItemViewModel>>();
            // Load more stays on while Activities holds fewer items than TotalTasks. With 25
            // tasks, pages 0 and 1 give 20 items and true, and page 2 gives 25 items and false.
            CanLoadMore = Activities.Count < TotalTasks;
        }
    }
}
