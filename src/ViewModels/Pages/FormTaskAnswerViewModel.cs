/*
 * Loads one form task and its saved answers from the local database, rebuilds the form's sections
 * in display order, fills each question with its saved answer, and saves edited answers back
 * before syncing with the server when a connection exists. LoadDataAsync sets TaskId-dependent
 * state (Task, Form, FormId, LinkedSections, Sections), and SubmitCommand relies on all of it, so
 * the data must load before any submit. Each section view model gets AddSection, RemoveSection,
 * loadLinkedSection and removeLinkedSections as callbacks, and these edit Sections in place while
 * the user answers. GatherLinkedSectionIds walks the LinkedSectionId chains that those callbacks
 * and their insert positions depend on. ReopenCommand sets a finished task back to Open and then
 * runs the appearance handling again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MitaDex.Resources;
using MitaDex.Views.Pages;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using MitaDex.Data;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using MitaDex.Data.Entities;
using MitaDex.Data.DTOs;
using MitaDex.Enumerators;
using System.Runtime.InteropServices;
using MitaDex.Models;
using Task = System.Threading.Tasks.Task;
using Form = MitaDex.Data.Entities.Form;
using MitaDex.Helpers;

namespace MitaDex.ViewModels.Pages
{
    /// <summary>
    /// The Sections collection is the single list both the view and the save path read, so its
    /// order decides each answer's SectionSequence on submit.
    /// </summary>
    public class FormTaskAnswerViewModel : BaseViewModel
    {
        public bool _hasCorrelatedTask = false;
        public bool _editEnabled = false;
        public Data.Entities.Form _form;
        public string _answerLocationId;
        public bool _answerLocationIdError;
        public string _insertUserName;
        /// <summary>
        /// Replaced with the loaded form's Id in LoadDataAsync, and parsed back into a Guid when a
        /// treeview answer links a tree item to the form.
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// Must hold a Guid string before the first appearance, because LoadDataAsync parses it to
        /// find the task.
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// Chooses how the page closes: popped from the popup stack when true, shell back
        /// navigation otherwise.
        /// </summary>
        public bool IsCorrelatedTask { get; set; } = false;

        /// <summary>
        /// The loaded task with its FormTaskAnswer list filled in; submit edits this same object
        /// and that list in place.
        /// </summary>
        public Data.Entities.Task Task { get; set; }
        private ObservableCollection<RelatedTaskViewModel> _correlatedTasks = new ObservableCollection<RelatedTaskViewModel>();
        private ObservableCollection<FormSectionViewModel> _sections = new ObservableCollection<FormSectionViewModel>();
        /// <summary>
        /// Unanswered section templates for every form section that has a LinkedQuestionId, rebuilt
        /// on each load; loadLinkedSection builds the sections it shows from these.
        /// </summary>
        private List<FormSectionViewModel> LinkedSections = new List<FormSectionViewModel>();
        public ObservableCollection<RelatedTaskViewModel> CorrelatedTasks { get => _correlatedTasks; set => SetProperty(ref _correlatedTasks, value); }
        public bool HasCorrelatedTask { get => _hasCorrelatedTask; set => SetProperty(ref _hasCorrelatedTask, value); }
        public bool EditEnabled { get => _editEnabled; set => SetProperty(ref _editEnabled, value); }
        public ObservableCollection<FormSectionViewModel> Sections { get => _sections; set => SetProperty(ref _sections, value); }
        public Form Form { get => _form; set => SetProperty(ref _form, value); }
        public string AnswerLocationId { get => _answerLocationId; set => SetProperty(ref _answerLocationId, value); }
        public bool AnswerLocationIdError { get => _answerLocationIdError; set => SetProperty(ref _answerLocationIdError, value); }

        public string InsertUserName { get => _insertUserName; set => SetProperty(ref _insertUserName, value); }

        public Command CloseCommand { get; }
        public Command SubmitCommand { get; }
        public Command ReopenCommand { get; }

        /// <summary>
        /// Popups and shell pages need different navigation calls, so the flag set by whoever
        /// opened the page decides which one runs.
        /// </summary>
        private async void OnCloseClicked()
        {
            if (IsCorrelatedTask)
                await PopupNavigation.Instance.PopAsync(true);
            else
                await Xamarin.Forms.Shell.Current.GoToAsync("..", true);
        }


        /// <summary>
        /// The IsBusy check drops repeated taps while a reopen is already running.
        /// </summary>
        private async void OnReOpenClicked()
        {
            if (!IsBusy)
            {
                IsBusy = true;
                DialogService.ShowLoading(Translation.Wait + Translation.Ellipsis);
                // task refers to the same object as Task, so the bound task also shows the Open
                // status.
                Data.Entities.Task task = Task;
                // Marking the task unsynced lets the send below, or a later sync, carry the status
                // change to the server.
                task.Synced = false;
                task.Status = Enumerators.TaskStatus.Open.ToString();
                await App.Database.Tasks.UpdateAsync(task);

                DialogService.HideLoading();


                if (await HasInternetAccess())
                {
                    DialogService.ShowLoading(Translation.SyncData + Translation.Ellipsis);
                    await SyncService.SendDataToServerAsync(false);
                    DialogService.HideLoading();
                }
                IsBusy = false;
                // HasAppeared is cleared before OnAppearing runs again, so the page's appearance
                // handling runs as if on a first visit and reloads the now editable task.
                HasAppeared = false;
                OnAppearing();
            }
        }

        private async void OnSubmitClicked()
        {
            if (!IsBusy)
            {
                try
                {
                    // IsBusy blocks a second submit until the finally block clears it, whether the
                    // save worked or threw.
                    IsBusy = true;
                    // Without EditEnabled nothing is saved and the page stays.
                    if (ValidateRequiredFields() && EditEnabled)
                    {
                        DialogService.ShowLoading(Translation.Wait + Translation.Ellipsis);
                        Data.Entities.Task task = Task;
                        task.EndDate = DateTime.Now;
                        task.Synced = false;
                        task.Status = Enumerators.TaskStatus.Done.ToString();
                        task.LocationId = AnswerLocationId;
                        List<FormTaskAnswer> answersToUpdate = new List<FormTaskAnswer>();
                        List<FormTaskAnswer> answersToInsert = new List<FormTaskAnswer>();

                        // sectionIndex counts every section in the current Sections order and is
                        // saved as SectionSequence, and LoadDataAsync sorts by it to bring back
                        // the same order.
                        int sectionIndex = 0;
                        foreach (var sectionViewModel in Sections)
                        {
                            // questionIndex also counts unanswered questions, so Position is the
                            // question's index within its section, not among the answered ones.
                            // For example, answers to the first and third questions get Positions
                            // 0 and 2.
                            var questionIndex = 0;
                            foreach (var question in sectionViewModel.Questions)
                            {

                                // A question with no value produces no answer record.
                                if (!string.IsNullOrEmpty(question.Value))
                                {
                                    FormTaskAnswer formTaskAnswer = new FormTaskAnswer();
                                    // Date and datetime values come in as month-first text with
                                    // time and are stored day-first; date answers drop the time. A
                                    // value that does not match the exact input pattern throws,
                                    // the catch below shows the error, and the page stays open.
                                    if (question.Question.QuestionType.Code == "date" && question.Value != null)
                                    {
                                        formTaskAnswer.Format = "dd/MM/yyyy";
                                        formTaskAnswer.Value = System.DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString(formTaskAnswer.Format);
                                    }
                                    else if (question.Question.QuestionType.Code == "datetime" && question.Value != null)
                                    {
                                        formTaskAnswer.Format = "dd/MM/yyyy HH:mm:ss";
                                        formTaskAnswer.Value = System.DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString(formTaskAnswer.Format);
                                    }
                                    else
                                    {
                                        // Any other type keeps its value unchanged, and its file
                                        // streams are carried in Stream so the file upload after
                                        // the data sync can send them.
                                        formTaskAnswer.Value = question.Value;
                                        formTaskAnswer.Stream = question.FileStreams;
                                    }
                                    // SectionParent is the section instance this one is linked
                                    // under, or null for a section that is not linked.
                                    formTaskAnswer.SectionParent = sectionViewModel.Section.LinkedSectionId?.ToString();
                                    // The section view model's Id identifies this section
                                    // instance, so two repeats of the same form section produce
                                    // separate answers.
                                    formTaskAnswer.SectionUniqueId = sectionViewModel.Section.Id.ToString();
                                    formTaskAnswer.FormQuestionId = question.Question.Id;
                                    formTaskAnswer.Position = questionIndex;
                                    formTaskAnswer.SectionSequence = sectionIndex;
                                    formTaskAnswer.FormTaskId = task.Id;
                                    // Every answer starts with a fresh Id, and the match below
                                    // swaps it for the saved Id when one exists.
                                    formTaskAnswer.Id = Guid.NewGuid();
                                    formTaskAnswer.Synced = false;

                                    if (question.Question.QuestionType.Code == "treeview")
                                    {
                                        bool originOfInformation = false;
                                        // Properties is a JSON list of prop and value pairs; the
                                        // flag is set only when an entry named originOfInformation
                                        // has the exact string value true.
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
                                            // For a treeview marked originOfInformation, the form
                                            // link moves from the previously answered tree item to
                                            // the newly chosen one. On a first answer, or without
                                            // the old item, only the new item is linked.
                                            var oldAnswer = task.FormTaskAnswer.Where(e => e.FormQuestionId == question.Question.Id).FirstOrDefault();
                                            // Tree items are looked up by Id without regard to
                                            // letter case, comparing against the value saved
                                            // earlier for this question.
                                            var listtreeOld = oldAnswer == null ? null : await App.Database.ListTreeItems.AsQueryable().Where(e => e.Id.ToLower() == oldAnswer.Value.ToLower()).FirstOrDefaultAsync();
                                            if (listtreeOld != null)
                                            {
                                                listtreeOld.FormId = null;
                                                await App.Database.ListTreeItems.UpdateAsync(listtreeOld);
                                            }
                                            var listtree = await App.Database.ListTreeItems.AsQueryable().Where(e => e.Id.ToLower() == formTaskAnswer.Value.ToLower()).FirstOrDefaultAsync();
                                            // The new item is tied to the Id of the form loaded in
                                            // LoadDataAsync.
                                            listtree.FormId = Guid.Parse(FormId);
                                            await App.Database.ListTreeItems.UpdateAsync(listtree);
                                        }
                                    }

                                    // Answers match on question plus section instance. A matched
                                    // answer keeps its Id and InsertUser, goes to the update list,
                                    // and leaves task.FormTaskAnswer; a new one goes to the insert
                                    // list. After the loop task.FormTaskAnswer holds only the saved
                                    // answers that no question matched (cleared, or their section
                                    // removed), and they are deleted.
                                    FormTaskAnswer answer = Task.FormTaskAnswer.Find(a => a.FormQuestionId == formTaskAnswer.FormQuestionId && a.SectionUniqueId == formTaskAnswer.SectionUniqueId);
                                    if (answer != null)
                                    {
                                        formTaskAnswer.Id = answer.Id;
                                        formTaskAnswer.InsertUser = answer.InsertUser;
                                        
                                        answersToUpdate.Add(formTaskAnswer);
                                        task.FormTaskAnswer.Remove(answer);
                                    }
                                    else
                                    {
                                        answersToInsert.Add(formTaskAnswer);
                                    }
                                }
                                questionIndex++;
                            }
                            sectionIndex++;
                        }

                        // The task is written first; then matched answers are updated, leftover
                        // saved answers deleted, and new ones inserted. Empty lists skip their
                        // database call.
                        await App.Database.Tasks.UpdateAsync(task);
                        if(answersToUpdate.Count > 0)
                            await App.Database.FormTaskAnswers.UpdateAllAsync(answersToUpdate);
                        if (task.FormTaskAnswer.Count > 0)
                            await App.Database.FormTaskAnswers.DeleteAllAsync(task.FormTaskAnswer);
                        if (answersToInsert.Count > 0)
                            await App.Database.FormTaskAnswers.InsertAllAsync(answersToInsert);
                        // The in-memory task is left holding exactly the answers now stored, which
                        // is also the set the file upload below looks at.
                        task.FormTaskAnswer = answersToUpdate.Concat(answersToInsert).ToList();
                        DialogService.HideLoading();

                        if (await HasInternetAccess())
                        {
                            DialogService.ShowLoading(Translation.SyncData + Translation.Ellipsis);
                            await SyncService.SendDataToServerAsync(false);
                            // The files of the answers this submit saved, new or updated, go up
                            // after the data sync.
                            var answers = task.FormTaskAnswer.Where(a => Sections.Any(s => s.Questions.Any(q => q.Question.Id == a.FormQuestionId && Tools.isFileType(q.Question.QuestionType.Code)))).ToList();
                            if (answers.Count > 0)
                            {
                                // Each file answer is sent as its stored value together with the
                                // stream taken from the question.
                                List<FileDto> files = new List<FileDto>();
                                foreach (var answer in answers)
                                {
                                    files.Add(new FileDto() { Value = answer.Value, Stream = answer.Stream });
                                }
                                await SyncService.SyncFilesOnServerAsync(files);
                            }
                            DialogService.HideLoading();
                        }

                        // The page closes only after a successful save.
                        await Xamarin.Forms.Shell.Current.GoToAsync("..", true);
                    }
                }
                catch (Exception er)
                {
                    // Any failure while saving shows the generic error and records the stack
                    // trace; the page stays open so the user can retry.
                    DialogService.ShowError(Translation.ErrorMessage);
                    App.Trace(er.StackTrace);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// The three commands call async void handlers, so each handler deals with its own busy
        /// state and errors.
        /// </summary>
        public FormTaskAnswerViewModel()
        {

            CloseCommand = new Xamarin.Forms.Command(OnCloseClicked);
            SubmitCommand = new Xamarin.Forms.Command(OnSubmitClicked);
            ReopenCommand = new Xamarin.Forms.Command(OnReOpenClicked);
        }

        /// <summary>
        /// Data loads only on the first appearance; returning to the page leaves what is already
        /// shown, and only reopening reloads it.
        /// </summary>
        public override async void OnFirstAppearance()
        {
            await this.LoadDataAsync();
        }

        public override async void OnHasAppeared()
        {
         
        }

        public override void OnHasDisappeared()
        {
        }

        public async Task LoadDataAsync(string filter = "")
        {
            try
            {
                // An unknown or badly formed TaskId throws here and ends in the catch at the
                // bottom, leaving the page empty.
                var TaskDb = await App.Database.Tasks.GetAsync(Guid.Parse(TaskId));
                // Answers are loaded separately and attached to the task, so later steps read them
                // from Task.FormTaskAnswer.
                TaskDb.FormTaskAnswer = await App.Database.FormTaskAnswers.GetAllAsync(a => a.FormTaskId != null && a.FormTaskId == TaskDb.Id);
                Task = TaskDb;

                AnswerLocationId = TaskDb.LocationId;

                // Other tasks with the same CorrelationId are listed, not counting this task; with
                // no CorrelationId the list stays empty.
                if (!String.IsNullOrEmpty(TaskDb.CorrelationId))
                {
                    var tasks = await App.Database.Tasks.GetAllAsync(t => t.CorrelationId == TaskDb.CorrelationId && t.Id != TaskDb.Id);
                    CorrelatedTasks = new ObservableCollection<RelatedTaskViewModel>(tasks.Select(s => new RelatedTaskViewModel() { Task = s, Id = s.Id }));
                    HasCorrelatedTask = CorrelatedTasks.Count > 0;
                }

                // A task with no FormId asks for the form with an empty Guid.
                Form OriginalForm = await Helpers.FormHelper.getForm(TaskDb.FormId.GetValueOrDefault());

                OriginalForm.Version += 1;

                OriginalForm.Topic = await App.Database.Topics.GetAsync(OriginalForm.TopicId.GetValueOrDefault());
                // The name of the user who created the form is shown on the page.
                var insertUser = await App.Database.Users.GetAsync(OriginalForm.InsertUser);
                InsertUserName = insertUser.Name;
                Form = OriginalForm;
                FormId = OriginalForm.Id.ToString();

                // Clearing first stops a reload from keeping old templates.
                LinkedSections.Clear();
                foreach (var t in Form.FormSection)
                {
                    if (t.LinkedQuestionId != null)
                        LinkedSections.Add(CreateSectionViewModel(t, null, false, t.Id));
                }

                // Collapses the saved answers to one entry per SectionUniqueId, ordered by
                // SectionSequence, the section's place when it was saved. Each distinct answered
                // section instance becomes one cloned section below, so repeated sections come
                // back as separate copies.
                var taskAnswers = Task.FormTaskAnswer.Select(a => new FormTaskAnswer()
                {
                    SectionUniqueId = a.SectionUniqueId,
                    FormQuestionId = a.FormQuestionId,
                    Value = a.Value,
                    Position = a.Position,
                    SectionSequence = a.SectionSequence
                }).DistinctBy(a => a.SectionUniqueId).OrderBy(a => a.SectionSequence).ToList();

                // FormClone gathers the sections to display in order. sectionIdMapping maps each
                // original section Id to the Id of its displayed copy, and later steps use it to
                // place sections and fix link references.
                var FormClone = new Data.Entities.Form();
                FormClone.FormSection = new List<FormSection>();
                var sections = new List<FormSection>();
                var sectionIdMapping = new Dictionary<Guid, Guid>(); // to map original section IDs to new GUIDs

                // Each answered instance is copied from the original section that owns its first
                // question, and the copy takes the saved SectionUniqueId as its Id so saved
                // answers match it again. When a section has several repeats, the mapping keeps
                // the last one in SectionSequence order.
                taskAnswers.ForEach(s =>
                {
                    FormSection originalSection = Helpers.FormHelper.OriginalSectionFromQuestionId(OriginalForm, s.FormQuestionId.GetValueOrDefault());
                    // SectionUniqueId must be Guid text; anything else throws and ends the load in
                    // the catch.
                    var newSectionAnswerId = Guid.Parse(s.SectionUniqueId);
                    sectionIdMapping[originalSection.Id] = newSectionAnswerId;
                    FormClone.FormSection.Add(Helpers.FormHelper.CopySection(originalSection, newSectionAnswerId, true));
                });

                // Top-level sections with no answered instance are added next, in Position order.
                // Linked sections are left out, because they appear only through loadLinkedSection
                // when their option is chosen.
                sections = OriginalForm.FormSection.Where(s => s.LinkedQuestionId == null && !sectionIdMapping.ContainsKey(s.Id)).OrderBy(s => s.Position).ToList();
                if (sections.Count > 0)
                {
                    var sectionBefore = Guid.Empty;
                    sections.ForEach(s =>
                    {
                        // A section with a positive Position goes right after the displayed copy
                        // of the last top-level section, in the form's list order, whose Position
                        // is lower. With sections at Positions 0, 1 and 2 and only 1 answered, 0
                        // goes to the front and 2 goes right after the copy of 1.
                        if (s.Position > 0)
                        {
                            Guid newSectionId = Guid.NewGuid();
                            sectionBefore = OriginalForm.FormSection.Last(originalSection => originalSection.Position < s.Position && originalSection.LinkedQuestionId == null).Id;
                            FormClone.FormSection.Insert(FormClone.FormSection.IndexOf(FormClone.FormSection.Find(section => section.Id == sectionIdMapping[sectionBefore])) + 1, Helpers.FormHelper.CopySection(s, newSectionId, true));
                            // Recording the new copy lets later sections in this loop use it as
                            // their predecessor.
                            sectionIdMapping[s.Id] = newSectionId;
                        }
                        else
                        {
                            // Position 0 or below always goes to the front, ahead of anything
                            // inserted before it.
                            Guid newSectionId = Guid.NewGuid();
                            FormClone.FormSection.Insert(0, Helpers.FormHelper.CopySection(s, newSectionId, true));
                            sectionIdMapping[s.Id] = newSectionId;
                        }
                    });
                }

                // Tasks marked Done open read-only until they are reopened.
                EditEnabled = Task.Status != Enumerators.TaskStatus.Done.ToString();

                List<FormSectionViewModel> sectionViewModels = new List<FormSectionViewModel>();
                foreach (var s in FormClone.FormSection)
                {
                    // Each copy passes its own Id as the original section Id and takes the current
                    // edit state.
                    sectionViewModels.Add(CreateSectionViewModel(s, null, false, s.Id, EditEnabled));
                    if (s.LinkedQuestionId != null)
                    {
                        // Linked copies get the names of their parent section, question and option
                        // from the original form.
                        Guid LinkedSectionId = Guid.Parse(s.LinkedSectionId);
                        Guid LinkedQuestionId = Guid.Parse(s.LinkedQuestionId);

                        var sectionInfo = Helpers.FormHelper.getLinkedSectionInfo(OriginalForm,
                            LinkedSectionId,
                            LinkedQuestionId,
                            s.LinkedOptionId);
                        sectionViewModels.Last().LinkedOptionName = sectionInfo.LinkedOptionName;
                        sectionViewModels.Last().LinkedQuestionName = sectionInfo.LinkedQuestionName;
                        sectionViewModels.Last().LinkedSectionName = sectionInfo.LinkedSectionName;
                        // The link still points at the original parent's Id; the mapping points it
                        // at the parent's displayed copy instead, so GatherLinkedSectionIds and
                        // the remove callbacks find it under that instance.
                        sectionViewModels.Last().Section.LinkedSectionId = sectionIdMapping[Guid.Parse(sectionViewModels.Last().Section.LinkedSectionId)].ToString();
                    }
                }

                // Collects the Ids of every file-type question, so the next step can find the
                // saved file answers.
                var idsQuestionFiles = new List<Guid?>();
                List<FileSendDto> filesToSend = new List<FileSendDto>();
                foreach (var section in sectionViewModels)
                {
                    idsQuestionFiles.AddRange(section.Questions.Where(q => Tools.isFileType(q.Question.QuestionType.Code)).Select(q => (Guid?)q.Question.Id).ToList());

                }

                // Only file answers with no Stream stored locally need their contents fetched from
                // the server.
                var answersFiles = Task.FormTaskAnswer.Where(a => idsQuestionFiles.Contains(a.FormQuestionId) && string.IsNullOrEmpty(a.Stream)).ToList();

                foreach (var answer in answersFiles)
                {
                    // A value containing a bracket is read as a JSON array of file names, giving
                    // one request per name, all under the answer's Id; otherwise the whole value
                    // is one file name.
                    if (answer.Value.Contains("["))
                    {
                        string[] fileNames = JsonConvert.DeserializeObject<string[]>(answer.Value);
                        foreach (var fileName in fileNames)
                        {
                            filesToSend.Add(new FileSendDto() { Id = answer.Id.ToString(), Value = fileName });
                        }
                    }
                    else
                    {
                        filesToSend.Add(new FileSendDto() { Id = answer.Id.ToString(), Value = answer.Value });
                    }
                }

                // Files are requested only when online and when there is something to fetch.
                if (await HasInternetAccess() && answersFiles.Count > 0)
                {
                    DialogService.ShowLoading(Translation.SyncDataFiles + Translation.Ellipsis);
                    var files = await SyncService.GetFilesDataAsync(filesToSend);
                    // A failed fetch shows a warning without waiting for it, and the answers keep
                    // empty streams.
                    if (files == null)
                    {
                        DialogService.HideLoading();
                        DialogService.AlertAsync(Translation.GetFilesErrorMessage,
                                Translation.Warning,
                                Translation.Ok);
                    }
                    else
                    {
                        answersFiles.ForEach((e) =>
                        {
                            // Each fetched answer's Stream and Format are set to JSON arrays of the
                            // files returned for its Id, in the order returned. The other answers
                            // keep theirs.
                            e.Stream = JsonConvert.SerializeObject(files.Where(f => f.Id == e.Id.ToString()).Select(f => f.Stream).ToList());
                            e.Format = JsonConvert.SerializeObject(files.Where(f => f.Id == e.Id.ToString()).Select(f => f.Format).ToList());
                        });
                        DialogService.HideLoading();
                    }
                }

                // Binding runs after the fetch so file questions pick up the streams and formats
                // it set.
                foreach (var section in sectionViewModels)
                {
                    foreach (var question in section.Questions)
                    {
                        if (Tools.isFileType(question.Question.QuestionType.Code))
                        {
                            idsQuestionFiles.Add(question.Question.Id);
                        }
                        // Value, FileStreams and Format are matched by question and section instance.
                        var answer = Task.FormTaskAnswer.Find(a => a.FormQuestionId.Equals(question.Question.Id) && a.SectionUniqueId == section.Section.Id.ToString());
                        question.Value = answer?.Value;
                        question.FileStreams = answer?.Stream;
                        question.Format = answer?.Format;
                        // Done tasks lock every question.
                        question.IsEnabled = EditEnabled;
                    }
                }

                // Sections is replaced in one assignment, so the view is told about the whole
                // rebuilt list at once.
                Sections = new ObservableCollection<FormSectionViewModel>(sectionViewModels);

            }
            catch (Exception ex)
            {
                // Any load failure shows the generic error and records the stack trace, leaving
                // whatever was set before the failure.
                DialogService.ShowError(Translation.ErrorMessage);
                App.Trace(ex.StackTrace);
            }
        }

        /// <summary>
        /// Called by a section view model to repeat itself. The new copy is marked as repeated from
        /// formerSectionId and is always enabled.
        /// </summary>
        public void AddSection(FormSection section, Guid formerSectionId)
        {
            var formSectionViewModel = CreateSectionViewModel(section, formerSectionId, true, null, true);
            var origFormSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(formerSectionId));
            // When the source section is no longer in Sections, nothing is added.
            if (origFormSection != null)
            {
                // The copy goes after the source and every section linked below it. A source at
                // index 2 with two linked sections below it gives a count of 3 and an insert at
                // index 5.
                int count = GatherLinkedSectionIds(formerSectionId.ToString()).Count + 1;
                formSectionViewModel.LinkedOptionName = origFormSection.LinkedOptionName;
                formSectionViewModel.LinkedQuestionName = origFormSection.LinkedQuestionName;
                formSectionViewModel.LinkedSectionName = origFormSection.LinkedSectionName;
                Sections.Insert(Sections.IndexOf(origFormSection) + count, formSectionViewModel);
            }
        }

        /// <summary>
        /// Removes a section together with every section linked below it, and then updates the
        /// section it was repeated from.
        /// </summary>
        public void RemoveSection(Guid id, Guid? originalSectionId)
        {
            var formSectionViewModel = Sections.FirstOrDefault(s => s.Section.Id.Equals(id));
            if (formSectionViewModel is not null)
            {
                List<string> linkedSectionIds = GatherLinkedSectionIds(id.ToString());
                foreach(var sectionId in linkedSectionIds)
                {
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));
                }
                Sections.Remove(formSectionViewModel);
            }

            // When the section named by originalSectionId is itself a repeat, it becomes removable
            // again and loses its repeated mark.
            if (originalSectionId.HasValue)
            {
                var FormerSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(originalSectionId));
                if (FormerSection is not null && FormerSection.repeatedFrom.HasValue)
                {
                    FormerSection.canRemove = true;
                    FormerSection.hasRepeated = false;
                }

            }

        }


        /// <summary>
        /// Called when an option opens linked sections: a new view model is built from each
        /// matching template in LinkedSections, tied to referenceSectionId, and given the parent's
        /// names.
        /// </summary>
        public void loadLinkedSection(List<Guid> linkedSectionsIds, Guid referenceSectionId, string linkedSectionName, string linkedQuestionName, string linkedOptionName)
        {
            var linkedSections = LinkedSections.Where(s => linkedSectionsIds.Any(id => s.Section.Id.Equals(id))).ToList();

            if (linkedSections is not null && linkedSections.Count > 0)
            {
                // Inserts begin after the reference section and any sections already linked below
                // it, and count rises with each one so new sections keep their template order.
                // With one existing linked section, two new ones land one and two places after it.
                int count = GatherLinkedSectionIds(referenceSectionId.ToString()).Count;
                foreach (var linkedSection in linkedSections)
                {

                    FormSectionViewModel section = CreateSectionViewModel(linkedSection.Section, null, false, null, true);
                    count++;
                    section.LinkedSectionName = linkedSectionName;
                    section.LinkedQuestionName = linkedQuestionName;
                    section.LinkedOptionName = linkedOptionName;
                    section.Section.LinkedSectionId = referenceSectionId.ToString();
                    var FormerSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(Guid.Parse(section.Section.LinkedSectionId)));
                    // When the reference section is missing from Sections, the new section is not
                    // shown.
                    if (FormerSection is not null) Sections.Insert(Sections.IndexOf(FormerSection) + count, section);
                }
            }

        }

        /// <summary>
        /// Removes every section linked to the given section, question and option value, along with
        /// each one's own linked sections, so clearing an option closes its whole branch.
        /// </summary>
        public void removeLinkedSections(Guid referenceSectionId, Guid referenceQuestionId, string value)
        {
            var linkedSections = Sections.Where(s => s.Section.LinkedSectionId != null
            && s.Section.LinkedQuestionId != null
            && s.Section.LinkedOptionId != null
            && s.Section.LinkedSectionId.Equals(referenceSectionId.ToString())
            && s.Section.LinkedQuestionId.Equals(referenceQuestionId.ToString())
            && s.Section.LinkedOptionId.Equals(value)).ToList();
            foreach (var section in linkedSections)
            {
                List<string> linkedSectionIds = GatherLinkedSectionIds(section.Section.Id.ToString());
                foreach (var sectionId in linkedSectionIds)
                {
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));
                }
                Sections.Remove(section);
            }
        }

        /// <summary>
        /// Each section view model gets the four callbacks, so its repeat and link actions change
        /// this page's Sections.
        /// </summary>
        private FormSectionViewModel CreateSectionViewModel(FormSection section, Guid? repeatedFromSectionId = null, bool isRepeat = false, Guid? originalSectionId = null, bool isEnabled = true)
        {
            return new FormSectionViewModel(section, AddSection, RemoveSection, loadLinkedSection, removeLinkedSections, repeatedFromSectionId, isRepeat, originalSectionId, isEnabled);
        }

        /// <summary>
        /// Follows LinkedSectionId references down through Sections. All direct children come
        /// first, then each child's own descendants in turn; a null or childless Id gives an empty
        /// list.
        /// </summary>
        private List<string> GatherLinkedSectionIds(string referenceSectionId)
        {
            List<string> sectionIds = new List<string>();
            List<string> idsToReturn = new List<string>();
            if (referenceSectionId is not null)
            {
                sectionIds.AddRange(Sections.Where(s => s.Section.LinkedSectionId != null && s.Section.LinkedSectionId.Equals(referenceSectionId)).Select(s => s.Section.Id.ToString()));
                if (sectionIds.Count > 0)
                {
                    idsToReturn.AddRange(sectionIds);
                    foreach (var id in sectionIds)
                    {
                        idsToReturn.AddRange(GatherLinkedSectionIds(id));
                    }
                }
            }

            return idsToReturn;
        }

        private bool ValidateRequiredFields()
        {
            foreach (var section in Sections)
            {
                foreach (var question in section.Questions)
                {
                    // Null and empty both count as missing. Every question's Error is reset on each
                    // call.
                    question.Error = question.Required && string.IsNullOrEmpty(question.Value);
                }
            }

            // Returns true only when no required question in any section is missing a value.
            return !Sections.Any(s => s.Questions.Any(q => q.Error));
        }
    }
}
