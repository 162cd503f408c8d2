/*
 * View model for a form-filling page: it shows a form's sections, lets the user repeat or remove
 * sections, and shows or hides sections that depend on an answer. On submit it stores one
 * completed task with its answers in the local database, then syncs if the device is online.
 * LoadDataAsync, run on first appearance, splits the form's sections into the displayed Sections
 * list and the LinkedSections templates. Each FormSectionViewModel gets this class's add, remove,
 * load-linked and remove-linked methods as callbacks. Those callbacks keep each section's linked
 * descendants directly after it in Sections.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.ViewModels.Pages
{
    public class FormViewModel : BaseViewModel
    {
        /// <summary>
        /// Parsed as a Guid by both LoadDataAsync and submit, so it must be set before the page
        /// first appears; a bad value throws, and the catch there shows the error dialog.
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// Display order of sections. The insert logic keeps each section's linked descendants as a
        /// contiguous block right after it, and submit records each section's index here as
        /// SectionSequence.
        /// </summary>
        private ObservableCollection<FormSectionViewModel> _sections = new ObservableCollection<FormSectionViewModel>();
        public ObservableCollection<FormSectionViewModel> Sections { get { return _sections; } set { SetProperty(ref _sections, value); } }
        public Form _form;
        public Form Form { get { return _form; } set { SetProperty(ref _form, value); } }

        public string _answerLocationId;
        public string AnswerLocationId { get { return _answerLocationId; } set { SetProperty(ref _answerLocationId, value); } }
        public bool _answerLocationIdError;
        public bool AnswerLocationIdError { get { return _answerLocationIdError; } set { SetProperty(ref _answerLocationIdError, value); } }
        public string _insertUserName;
        public string InsertUserName { get { return _insertUserName; } set { SetProperty(ref _insertUserName, value); } }
        /// <summary>
        /// Sections that depend on a question's answer. They are never shown directly;
        /// loadLinkedSection builds new view models from their FormSection entities when needed.
        /// </summary>
        private List<FormSectionViewModel> LinkedSections = new List<FormSectionViewModel>();

        public Command CloseCommand { get; }
        public Command SubmitCommand { get; }

        public FormViewModel()
        {
            CloseCommand = new Command(OnCloseClicked);
            SubmitCommand = new Command(OnSubmitClicked);
        }

        /// <summary>
        /// async void: LoadDataAsync catches its own exceptions, so none escape this handler.
        /// </summary>
        public override async void OnFirstAppearance()
        {
            await LoadDataAsync();
        }
        public override async void OnHasAppeared()
        { }
        public override void OnHasDisappeared()
        { }

        /// <summary>
        /// Closes a modal page if one is open, otherwise navigates back one level.
        /// </summary>
        private async void OnCloseClicked()
        {
            if (Shell.Current.Navigation.ModalStack.Count > 0)
                await Shell.Current.Navigation.PopModalAsync();
            else
                await Shell.Current.GoToAsync("..");
        }

        private async void OnSubmitClicked()
        {
            // IsBusy blocks a second submit while one is still running; the finally block clears
            // it on every path.
            if (!IsBusy)
            {
                try
                {
                    IsBusy = true;

                    // Validation also sets the error flag on each question, so the page can mark
                    // missing fields; if it fails, nothing is written.
                    if (ValidateRequiredFields())
                    {
                        DialogService.ShowLoading(Resources.Translation.Wait + Resources.Translation.Ellipsis);
                        // Every task created here gets the same fixed TaskTypeId, all three dates
                        // set to now and the status Done, since it records a form that was already
                        // filled in.
                        var task = new Data.Entities.Task();
                        task.Id = Guid.NewGuid();
                        task.FormTaskAnswer = new List<FormTaskAnswer>();
                        task.Name = Form.Name;
                        task.Description = "";
                        task.ScheduleDate = DateTime.Now;
                        task.StartDate = DateTime.Now;
                        task.EndDate = DateTime.Now;
                        task.TaskTypeId = Guid.Parse("ad89b18a-802e-4a51-94ae-bf73e7329a68");
                        task.UserId = AppSettingsHelper.UserId;
                        task.LocationId = AnswerLocationId;
                        task.Synced = false;
                        task.FormId = Guid.Parse(FormId);
                        task.Status = Enumerators.TaskStatus.Done.ToString();

                        // sectionIndex and questionIndex advance even for sections or questions
                        // with no answer. Stored positions therefore match places in Sections: the
                        // third question stays Position 2 even when the first is blank.
                        var sectionIndex = 0;
                        foreach (var sectionViewModel in Sections)
                        {
                            var questionIndex = 0;
                            foreach (var question in sectionViewModel.Questions)
                            {
                                // Blank answers produce no FormTaskAnswer row at all.
                                if (!String.IsNullOrEmpty(question.Value))
                                {
                                    var formTaskAnswer = new FormTaskAnswer();

                                    // Date and datetime values are reparsed from month-first to
                                    // day-first text using the current culture. A value that
                                    // doesn't match the format throws FormatException, which the
                                    // outer catch reports before anything is inserted. These two
                                    // types store no Stream.
                                    if (question.Question.QuestionType.Code == nameof(Enumerators.QuestionType.date) && question.Value != null)
                                        formTaskAnswer.Value = DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString("dd/MM/yyyy");
                                    else if (question.Question.QuestionType.Code == nameof(Enumerators.QuestionType.datetime) && question.Value != null)
                                        formTaskAnswer.Value = DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString("dd/MM/yyyy HH:mm:ss");
                                    else
                                    {
                                        // Answers of any other type copy both the raw value and
                                        // the question's file streams.
                                        formTaskAnswer.Value = question.Value;
                                        formTaskAnswer.Stream = question.FileStreams;
                                    }

                                    // For a treeview question whose Properties JSON has an
                                    // originOfInformation entry equal to "true", the chosen
                                    // list-tree item is found by a case-insensitive Id match. That
                                    // item is stamped with this form's Id. FirstOrDefaultAsync
                                    // gives null when no Id matches, and the next line then throws
                                    // into the outer catch.
                                    if (question.Question.QuestionType.Code == nameof(Enumerators.QuestionType.treeview))
                                    {
                                        var originOfInformation = false;
                                        var properties = JsonConvert.DeserializeObject<List<PropertiesDto>>(question.Question.Properties);
                                        foreach (var property in properties)
                                        {
                                            if (property.Prop == "originOfInformation" && property.Value == "true")
                                            {
                                                originOfInformation = true;
                                            }
                                        }

                                        if (originOfInformation)
                                        {
                                            var listtree = await App.Database.ListTreeItems.AsQueryable().Where(e => e.Id.ToLower() == formTaskAnswer.Value.ToLower()).FirstOrDefaultAsync();
                                            listtree.FormId = Guid.Parse(FormId);
                                            await App.Database.ListTreeItems.UpdateAsync(listtree);
                                        }
                                    }

                                    formTaskAnswer.SectionParent = sectionViewModel.Section.LinkedSectionId?.ToString();
                                    formTaskAnswer.SectionUniqueId = sectionViewModel.Section.Id.ToString();//to differentiate questions from sections
                                    formTaskAnswer.FormQuestionId = question.Question.Id;
                                    formTaskAnswer.FormQuestion = question.Question;
                                    formTaskAnswer.Position = questionIndex;
                                    formTaskAnswer.SectionSequence = sectionIndex;
                                    formTaskAnswer.FormTaskId = task.Id;
                                    formTaskAnswer.Id = Guid.NewGuid();
                                    formTaskAnswer.Synced = false;
                                    task.FormTaskAnswer.Add(formTaskAnswer);
                                }
                                questionIndex++;
                            }
                            sectionIndex++;
                        }

                        // The task and its answers go in as two inserts; each answer already
                        // carries the task's Id in FormTaskId.
                        await App.Database.Tasks.InsertAsync(task);
                        await App.Database.FormTaskAnswers.InsertAllAsync(task.FormTaskAnswer);

                        DialogService.HideLoading();

                        // Offline, the task stays only in the local database and the page still
                        // closes.
                        if (await HasInternetAccess())
                        {
                            DialogService.ShowLoading(Resources.Translation.SyncData + Resources.Translation.Ellipsis);
                            await SyncService.SendDataToServerAsync();

                            //Send files to upload on the server after the sync proccess
                            var answers = task.FormTaskAnswer.Where(a => Sections.Any(s => s.Questions.Any(q => q.Question.Id == a.FormQuestionId && Tools.isFileType(q.Question.QuestionType.Code)))).ToList();

                            if (answers.Count > 0)
                            {
                                var files = new List<FileDto>();
                                foreach (var answer in answers)
                                {
                                    // Signature answers are wrapped as one-element JSON arrays for
                                    // both Value and Stream; other file answers are passed through
                                    // as stored.
                                    if (answer.FormQuestion.QuestionType.Code == nameof(Enumerators.QuestionType.signature))
                                        files.Add(new FileDto { Value = JsonConvert.SerializeObject(new List<string>() { answer.Value }), Stream = JsonConvert.SerializeObject(new List<string>() { answer.Stream }) });
                                    else
                                        files.Add(new FileDto { Value = answer.Value, Stream = answer.Stream });
                                }
                                await SyncService.SyncFilesOnServerAsync(files);
                            }

                            DialogService.HideLoading();
                        }

                        // Reached after a successful save, whether or not a sync ran.
                        OnCloseClicked();
                    }
                }
                catch (Exception ex)
                {
                    DialogService.ShowError(Resources.Translation.ErrorMessage);
                    // Only the stack trace is logged; the user sees the generic error message.
                    App.Trace(ex.StackTrace);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Loads the form, its topic and the inserting user's name, then sorts sections.
        /// HideLoading runs after the try/catch on both success and failure.
        /// </summary>
        public async Task LoadDataAsync(string filter = "")
        {
            try
            {
                var form = await FormHelper.getForm(Guid.Parse(FormId));
                form.Version += 1;
                form.Topic = await App.Database.Topics.GetAsync(form.TopicId.GetValueOrDefault());
                InsertUserName = (await App.Database.Users.GetAsync(form.InsertUser)).Name;
                Form = form;

                // Sections are appended without clearing, so each call adds them again. Linked
                // templates get their own Id as originalSectionId.
                foreach (var section in form.FormSection)
                {
                    if (section.LinkedQuestionId == null)
                        Sections.Add(CreateSectionViewModel(section));
                    else
                        LinkedSections.Add(CreateSectionViewModel(section, null, false, section.Id));
                }
            }
            catch (Exception ex)
            {
                DialogService.ShowError(Resources.Translation.ErrorMessage);
                App.Trace(ex.StackTrace);
            }
            DialogService.HideLoading();
        }

        /// <summary>
        /// Inserts a repeated copy after the former section and its whole linked block. Example:
        /// former at index 1 with two linked descendants inserts at 1 + 2 + 1 = 4. If the former
        /// section isn't displayed, the copy is dropped.
        /// </summary>
        public void AddSection(FormSection section, Guid formerSectionId)
        {
            var newSection = CreateSectionViewModel(section, formerSectionId, true);
            var formerSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(formerSectionId));

            if (formerSection != null)
            {
                var linkedSectionCount = GatherLinkedSectionIds(formerSectionId.ToString()).Count();
                Sections.Insert(Sections.IndexOf(formerSection) + linkedSectionCount + 1, newSection);
            }
        }

        /// <summary>
        /// Removes a section together with all its linked descendants, descendants first. If a
        /// repeat is removed, the section named by originalSectionId becomes removable again and is
        /// marked as not repeated, but only when its repeatedFrom is set.
        /// </summary>
        public void RemoveSection(Guid id, Guid? originalSectionId)
        {
            var sectionToRemove = Sections.FirstOrDefault(s => s.Section.Id.Equals(id));
            if (sectionToRemove != null)
            {
                var linkedSectionIds = GatherLinkedSectionIds(id.ToString());
                foreach (var sectionId in linkedSectionIds)
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));

                Sections.Remove(sectionToRemove);
            }

            if (originalSectionId != null)
            {
                var originalSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(originalSectionId));
                if (originalSection != null && originalSection.repeatedFrom != null)
                {
                    originalSection.canRemove = true;
                    originalSection.hasRepeated = false;
                }
            }
        }

        /// <summary>
        /// Shows the chosen linked templates under the reference section, after any linked
        /// descendants it already has. startingIndex starts at that block's size and is increased
        /// before each insert. Example: reference at index 3 with two descendants places new
        /// sections at 6, then 7.
        /// </summary>
        public void loadLinkedSection(List<Guid> linkedSectionsIds, Guid referenceSectionId, string linkedSectionName, string linkedQuestionName, string linkedOptionName)
        {
            var sectionsForInserting = LinkedSections.Where(s => linkedSectionsIds.Any(id => s.Section.Id.Equals(id))).ToList();

            if (sectionsForInserting != null && sectionsForInserting.Count > 0)
            {
                var startingIndex = GatherLinkedSectionIds(referenceSectionId.ToString()).Count();
                foreach (var section in sectionsForInserting)
                {
                    var newSection = CreateSectionViewModel(section.Section);
                    startingIndex++;

                    // Writes the reference id onto the template's FormSection entity, which the
                    // new view model shares. GatherLinkedSectionIds and submit then treat it as a
                    // child of the reference.
                    newSection.Section.LinkedSectionId = referenceSectionId.ToString();
                    var referenceSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(Guid.Parse(newSection.Section.LinkedSectionId)));
                    if (referenceSection != null)
                        Sections.Insert(Sections.IndexOf(referenceSection) + startingIndex, newSection);
                }
            }
        }

        public void removeLinkedSections(Guid referenceSectionId, Guid referenceQuestionId, string value)
        {
            // Matches on all three links as strings: section, question, and option value equal to
            // value. Sections lacking any link are never removed here.
            var sectionsToBeRemoved = Sections.Where(s => s.Section.LinkedSectionId != null && s.Section.LinkedQuestionId != null && s.Section.LinkedOptionId != null && s.Section.LinkedSectionId.Equals(referenceSectionId.ToString()) && s.Section.LinkedQuestionId.Equals(referenceQuestionId.ToString()) && s.Section.LinkedOptionId.Equals(value)).ToList();
            foreach (var sectionToBeRemoved in sectionsToBeRemoved)
            {
                var linkedSectionIds = GatherLinkedSectionIds(sectionToBeRemoved.Section.Id.ToString());
                foreach (var sectionId in linkedSectionIds)
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));

                // Each match leaves with its own linked descendants, so nested dependent sections
                // don't stay orphaned on screen.
                Sections.Remove(sectionToBeRemoved);
            }
        }

        /// <summary>
        /// Wires the four callbacks so each section view model can change this page's Sections
        /// list.
        /// </summary>
        private FormSectionViewModel CreateSectionViewModel(FormSection section, Guid? repeatedFromSectionId = null, bool isRepeat = false, Guid? originalSectionId = null)
        {
            return new FormSectionViewModel(section, AddSection, RemoveSection, loadLinkedSection, removeLinkedSections, repeatedFromSectionId, isRepeat, originalSectionId);
        }

        /// <summary>
        /// Returns ids of every displayed section linked under the given one, recursively. Direct
        /// children come first, then each child's descendants: if A has children B and C, and B has
        /// D, the result is B, C, D. A null id or no children gives an empty list.
        /// </summary>
        private List<string> GatherLinkedSectionIds(string referenceSectionId)
        {
            var sectionIds = new List<string>();
            var allLinkedIds = new List<string>();

            if (referenceSectionId != null)
            {
                sectionIds.AddRange(Sections.Where(s => s.Section.LinkedSectionId != null && s.Section.LinkedSectionId.Equals(referenceSectionId)).Select(s => s.Section.Id.ToString()));
                if (sectionIds.Count > 0)
                {
                    allLinkedIds.AddRange(sectionIds);
                    foreach (var childSectionId in sectionIds)
                    {
                        allLinkedIds.AddRange(GatherLinkedSectionIds(childSectionId));
                    }
                }
            }

            return allLinkedIds;
        }

        private bool ValidateRequiredFields()
        {
            // Every question's Error is recomputed, so flags from an earlier failed submit are
            // cleared once fixed.
            foreach (var section in Sections)
            {
                foreach (var question in section.Questions)
                {
                    // A null or empty value counts as missing, as submit stores no answer for it.
                    question.Error = question.Required && string.IsNullOrEmpty(question.Value);
                }
            }
            // A location is required for every submission.
            AnswerLocationIdError = String.IsNullOrEmpty(AnswerLocationId);

            // True only when no question is flagged and a location is set.
            return !Sections.Any(s => s.Questions.Any(q => q.Error == true)) && !AnswerLocationIdError;
        }
    }
}
