/*
 * Backs the task filter page: on each appearance it rebuilds the status list from the TaskStatus
 * enum and the three fixed filter-history options, then reselects those matching StatusID and
 * FilterHistoryID. Advanced mode adds a chain of choices: turning it on loads the active forms,
 * choosing a form loads its questions, and choosing a question shows an editor for its answer.
 * Each choice is written to FilterHelper as it is made. Applying or clearing navigates back one
 * level with LocationID, StatusID and FilterHistoryID as query parameters. FormID, QuestionID and
 * AnswerValue call their handlers through SetProperty's onChanged, so setting them starts database
 * loads.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.Repositories;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.ViewModels.Templates;
using MitaDex.Views.Pages;
using MitaDex.Views.Templates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.ViewModels.Pages
{
    public class FilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for ids kept as strings; FormID and QuestionID hold GUID text taken from
        /// the pickers.
        /// </summary>
        public string _locationID,
            _filterHistoryID,
            _formID,
            _questionID,
            _answerValue;

        public string LocationID { get => _locationID; set { SetProperty(ref _locationID, value); } }

        private PickerItem _selectedLocation,
            _selectedStatus,
            _selectedFilterHistory;

        public bool AdvancedMode { get => _advancedMode; set { SetProperty(ref _advancedMode, value); } }

        //Diz se o formulario foi selecionado ou nao

        public bool FormSelected { get => _formSelected; set { SetProperty(ref _formSelected, value); } }

        public bool QuestionSelected { get => _questionSelected; set { SetProperty(ref _questionSelected, value); } }

        public string FilterHistoryID { get => _filterHistoryID; set { SetProperty(ref _filterHistoryID, value); } }

        /// <summary>
        /// Setting FormID runs OnFormSelected, which loads that form's questions.
        /// </summary>
        public string FormID { get => _formID; set { SetProperty(ref _formID, value, onChanged: OnFormSelected); } }

        public string QuestionID { get => _questionID; set { SetProperty(ref _questionID, value, onChanged: OnQuestionSelected); } }

        /// <summary>
        /// AnswerValue shares OnQuestionSelected with QuestionID, so changing the answer also runs
        /// the question lookup again.
        /// </summary>
        public string AnswerValue { get => _answerValue; set { SetProperty(ref _answerValue, value, onChanged: OnQuestionSelected); } }

        public string StatusID { get; set; }
        public string AdvancedFilterText { get => _advancedFilterText; set => SetProperty(ref _advancedFilterText, value); }
        /// <summary>
        /// A null selection leaves LocationID unchanged; SelectedStatus and SelectedFilterHistory
        /// treat their ids the same way.
        /// </summary>
        public PickerItem SelectedLocation
        {
            get => _selectedLocation;
            set
            {
                SetProperty(ref _selectedLocation, value);
                LocationID = value != null ? value.Id : LocationID;
            }
        }

        public PickerItem SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                SetProperty(ref _selectedStatus, value);
                StatusID = value != null ? value.Id : StatusID;
            }
        }

        public PickerItem SelectedFilterHistory
        {
            get => _selectedFilterHistory;
            set
            {
                SetProperty(ref _selectedFilterHistory, value);
                FilterHistoryID = value != null ? value.Id : FilterHistoryID;
            }
        }

        private ICollection<PickerItem> _forms;
        public ICollection<PickerItem> Forms { get => _forms; set => SetProperty(ref _forms, value); }

        private ICollection<PickerItem> _questions;
        public ICollection<PickerItem> Questions { get => _questions; set => SetProperty(ref _questions, value); }

        private ICollection<PickerItem> _statuses;
        public ICollection<PickerItem> Statuses { get => _statuses; set => SetProperty(ref _statuses, value); }

        private ICollection<PickerItem> _filterHistories;
        public ICollection<PickerItem> FilterHistories { get => _filterHistories; set => SetProperty(ref _filterHistories, value); }

        public Command ApplyFiltersCommand { get; }
        public Command ClearFiltersCommand { get; }
        public Command CloseCommand { get; }
        public Command AdvancedModeCommand { get; }

        public bool _advancedMode = false;
        public bool _formSelected = false;
        public bool _questionSelected = false;
        public string _advancedFilterText = Translation.AdvancedFilter;

        /// <summary>
        /// Holds at most one question view model, the one whose answer editor is shown;
        /// OnApplyFiltersClicked reads the answer from its first item.
        /// </summary>
        private ObservableCollection<FormQuestionViewModel> _selectedquestion = new ObservableCollection<FormQuestionViewModel>();
        public ObservableCollection<FormQuestionViewModel> SelectedQuestion { get => _selectedquestion; set => SetProperty(ref _selectedquestion, value); }

        public FilterViewModel()
        {
            ApplyFiltersCommand = new Command(OnApplyFiltersClicked);
            ClearFiltersCommand = new Command(OnClearFiltersClicked);
            CloseCommand = new Command(OnCloseClicked);
            AdvancedModeCommand = new Command(OnAdvancedModeClicked);
        }

        /// <summary>
        /// New collections are created on every call, so repeated appearances do not duplicate
        /// entries. A status's id and name are both the enum member's name, so StatusID must match
        /// that text for the status to be reselected.
        /// </summary>
        private async Task LoadDataAsync()
        {
            Statuses = new ObservableCollection<PickerItem>();
            FilterHistories = new ObservableCollection<PickerItem>();

            foreach (Enumerators.TaskStatus status in Enum.GetValues(typeof(Enumerators.TaskStatus)))
            {
                Statuses.Add(new PickerItem { Id = status.ToString(), Name = status.ToString() });
            }

            setFilters();

            SelectedStatus = Statuses.FirstOrDefault(x => x.Id.Equals(StatusID));
        }

        private void setFilters()
        {
            // The filter-history ids are the fixed strings "1" to "3".
            FilterHistories.Add(new PickerItem { Id = "1", Name = Translation.MyTasks });
            FilterHistories.Add(new PickerItem { Id = "2", Name = Translation.TasksFromMyLocation });
            FilterHistories.Add(new PickerItem { Id = "3", Name = Translation.TasksFromMySubordinates });

            SelectedFilterHistory = FilterHistories.FirstOrDefault(x => x.Id.Equals(FilterHistoryID));
            // With no FilterHistoryID the first option, "1", is selected, and through its setter
            // FilterHistoryID also becomes "1".
            if (string.IsNullOrEmpty(FilterHistoryID)) SelectedFilterHistory = FilterHistories.FirstOrDefault(x => x.Id.Equals("1"));


        }

        private void OnApplyFiltersClicked()
        {
            // The answer is copied from the editor to AnswerValue and FilterHelper only when it
            // has a value; otherwise the earlier AnswerValue is kept.
            if (SelectedQuestion.FirstOrDefault()?.Value != null)
            {
                AnswerValue = SelectedQuestion.FirstOrDefault()?.Value;
                FilterHelper.AnswerValue = AnswerValue;
            }

            // ".." returns to the previous page and carries the three ids as query parameters.
            FilterHelper.IsFiltered = true;
            Shell.Current.GoToAsync($"..?{nameof(LocationID)}={LocationID}&{nameof(StatusID)}={StatusID}&{nameof(FilterHistoryID)}={FilterHistoryID}", true);
        }

        private void OnClearFiltersClicked()
        {
            FilterHelper.AdvancedFilter = false;
            FilterHelper.FormID = null;
            FilterHelper.QuestionID = null;
            FilterHelper.AnswerValue = null;
            FilterHelper.IsFiltered = false;
            // Every FilterHelper value is reset, and the previous page receives the three ids as
            // empty values.
            Shell.Current.GoToAsync($"..?{nameof(LocationID)}=&{nameof(StatusID)}=&{nameof(FilterHistoryID)}=", true);
        }

        private void OnCloseClicked()
        {
            Shell.Current.GoToAsync($"..", true);
        }

        private async void OnAdvancedModeClicked()
        {
            if (!AdvancedMode) {
                // Only forms that are active and not deleted are offered; the list is loaded
                // before the mode flag flips.
                var forms = await App.Database.Forms.GetAllAsync(f => f.Status == DocumentStatus.Active && !f.IsDeleted);
                Forms = forms.Select(f => new PickerItem { Id = f.Id.ToString(), Name = f.Name, Value = f.Id.ToString() }).ToList();

                AdvancedMode = !AdvancedMode;
                FilterHelper.AdvancedFilter = AdvancedMode;
                AdvancedFilterText = Translation.NormalFilter;
            } 
            else
            {
                AdvancedMode = !AdvancedMode;
                FilterHelper.AdvancedFilter = AdvancedMode;
                AdvancedFilterText = Translation.AdvancedFilter;

                // Switching the mode off resets the form, question and answer; the change handlers
                // clear the form and question in FilterHelper, and the answer is cleared here.
                FormID = null;
                QuestionID = null;
                AnswerValue = null;
                FilterHelper.AnswerValue = null;
                Forms = null;
                Questions = null;
                SelectedQuestion.Clear();
            }
        }

        private async void OnFormSelected()
        {
            if (FormID != null)
            {
                // FormID must be GUID text; Guid.Parse throws on anything else.
                Guid? formIDGuid = Guid.Parse(FormID);
                FilterHelper.FormID = FormID;
                FormSelected = true;

                // Questions are gathered from every section of the chosen form.
                var sections = await App.Database.FormSections.GetAllAsync(s => s.FormId ==  formIDGuid );
                var sectionsIds = sections.Select(s => (Guid?)s.Id);            

                if (sectionsIds != null)
                {
                    List<FormQuestion> questions = await App.Database.FormQuestions.GetAllAsync(q => sectionsIds.Contains(q.FormSectionId));
                    Questions = questions.Select(f => new PickerItem { Id = f.Id.ToString(), Name = f.Label, Value = f.Id.ToString() }).ToList();                
                    // A question of the form chosen before is dropped, here and in FilterHelper.
                    QuestionID = null;
                    SelectedQuestion.Clear();
                }
            }
            else
                FilterHelper.FormID = null;
        }

        private async void OnQuestionSelected()
        {
            // When no question matches QuestionID, the editor is emptied and
            // FilterHelper.QuestionID is reset.
            var question = await App.Database.FormQuestions.GetAsync(QuestionID);
            if(question != null)
            {
                FilterHelper.QuestionID = QuestionID;

                // The question type is loaded onto the question because its Code decides whether
                // an editor is shown.
                question.QuestionType = await App.Database.QuestionTypes.GetAsync(question.QuestionTypeId);


                QuestionSelected = true;

                // Paragraph questions, compared case-insensitively, get no answer editor; any
                // other type replaces the editor with one for this question.
                if (question.QuestionType.Code.ToLower() != "paragraph")
                {
                    if (SelectedQuestion.Count > 0) SelectedQuestion.Clear();

                    SelectedQuestion.Add(new FormQuestionViewModel(question, true));
                }
            }
            else
            {
                SelectedQuestion.Clear();
                FilterHelper.QuestionID = null;

            }
        }

        public override void OnFirstAppearance()
        {
        }

        public override async void OnHasAppeared()
        {
            // Data is reloaded on every appearance, so returning to the page rebuilds the lists
            // and reselects items from the current ids.
            await LoadDataAsync();
        }

        public override void OnHasDisappeared()
        {
        }
    }
}
