/*
 * Drives the task answer form. LoadDataAsync reads a task and its stored answers from the local
 * database. It rebuilds the form's sections in the order and under the section ids the answers
 * were saved with, adds unanswered sections, and fills each question view model, fetching missing
 * file contents from the server when online. Section view models call back into AddSection,
 * RemoveSection, loadLinkedSection and removeLinkedSections, which keep repeated and linked
 * sections next to the section they hang from in Sections. OnSubmitClicked validates, turns
 * question values into answer rows matched against Task.FormTaskAnswer, writes them, syncs when
 * online and closes, so loading must have set Task and Sections first.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.DTOs;
using MitaDex.Enumerators;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using MitaDex.Helpers;

namespace MitaDex.ViewModels.Pages
{
    public class FormTaskAnswerPopupViewModel : BaseViewModel
    {

        /// <summary>
        /// Set by LoadDataAsync from the loaded form's id.
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// Must hold a Guid string before the first appearance; LoadDataAsync parses it, and a bad
        /// value ends in the catch that shows the error message.
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// Chooses how OnCloseClicked leaves: true pops the popup, false goes back one Shell route.
        /// </summary>
        public bool IsCorrelatedTask { get; set; }
        /// <summary>
        /// The task loaded by LoadDataAsync; its FormTaskAnswer list is the stored answers, which
        /// OnSubmitClicked consumes while matching and then replaces with the saved set.
        /// </summary>
        public Data.Entities.Task Task { get; set; }
        public ObservableCollection<RelatedTaskViewModel> CorrelatedTasks { get => _correlatedTasks; set => SetProperty(ref _correlatedTasks, value); }
        public bool _hasCorrelatedTask;
        /// <summary>
        /// True when LoadDataAsync found other tasks sharing this task's CorrelationId; it stays
        /// false when CorrelationId is empty.
        /// </summary>
        public bool HasCorrelatedTask { get => _hasCorrelatedTask; set => SetProperty(ref _hasCorrelatedTask, value); }
        public bool _editEnabled;
        /// <summary>
        /// False when the loaded task's status is Done; it locks the question inputs, and submit
        /// then saves nothing after validating.
        /// </summary>
        public bool EditEnabled { get => _editEnabled; set => SetProperty(ref _editEnabled, value); }
        /// <summary>
        /// The section view models on screen, in display order; linked and repeated sections sit
        /// right after the section they come from, which AddSection and loadLinkedSection rely on
        /// for their insert index.
        /// </summary>
        public ObservableCollection<FormSectionViewModel> Sections { get => _sections; set => SetProperty(ref _sections, value); }
        public Form _form;
        /// <summary>
        /// Form loaded through FormHelper, with Topic filled and Version raised by one on this
        /// loaded object.
        /// </summary>
        public Form Form { get => _form; set => SetProperty(ref _form, value); }
        public string _answerLocationId;
        /// <summary>
        /// Loaded from the task's LocationId and written back to it on submit.
        /// </summary>
        public string AnswerLocationId { get => _answerLocationId; set => SetProperty(ref _answerLocationId, value); }
        public bool _answerLocationIdError;
        public bool AnswerLocationIdError { get => _answerLocationIdError; set => SetProperty(ref _answerLocationIdError, value); }
        public string _insertUserName;
        /// <summary>
        /// Name of the user stored as the form's InsertUser.
        /// </summary>
        public string InsertUserName { get => _insertUserName; set => SetProperty(ref _insertUserName, value); }

        public Command CloseCommand { get; }
        public Command SubmitCommand { get; }
        public Command RelatedTaskCommand { get; }

        ObservableCollection<RelatedTaskViewModel> _correlatedTasks = new ObservableCollection<RelatedTaskViewModel>();
        /// <summary>
        /// Starts empty, so validation and the submit loop see no sections before loading ends.
        /// </summary>
        ObservableCollection<FormSectionViewModel> _sections = new ObservableCollection<FormSectionViewModel>();
        public FormTaskAnswerPopupViewModel()
        {
            CloseCommand = new Command(OnCloseClicked);
            SubmitCommand = new Command(OnSubmitClicked);
        }

        /// <summary>
        /// async void, so callers can't await it; submit calls it last and returns before
        /// navigation ends.
        /// </summary>
        async void OnCloseClicked()
        {
            if (IsCorrelatedTask)
                await PopupNavigation.Instance.PopAsync();
            else
                await Shell.Current.GoToAsync("..");
        }

        async void OnSubmitClicked()
        {

            try
            {
                // ValidateRequiredFields runs first so error flags are refreshed even on a
                // read-only task; with a failing check or EditEnabled false nothing is saved and
                // the page stays open.
                if (ValidateRequiredFields() && EditEnabled)
                {
                    DialogService.ShowLoading($"{Resources.Translation.Wait}{Resources.Translation.Ellipsis}");

                    // task is the same object as Task, so the end date, Done status, unsynced flag
                    // and location are set on the loaded entity itself before the write.
                    var task = Task;
                    task.EndDate = DateTime.Now;
                    task.Synced = false;
                    task.Status = TaskStatus.Done.ToString();
                    task.LocationId = AnswerLocationId;

                    List<FormTaskAnswer> answersToUpdate = new List<FormTaskAnswer>();
                    List<FormTaskAnswer> answersToInsert = new List<FormTaskAnswer>();


                    // sectionIndex and questionIndex count every section and question, answered or
                    // not, so Position and SectionSequence are places in the rebuilt form; a blank
                    // third question still gives the next answer Position 3.
                    int sectionIndex = 0;
                    foreach (FormSectionViewModel sectionViewModel in Sections)
                    {

                        int questionIndex = 0;
                        foreach (var question in sectionViewModel.Questions)
                        {
                            // Empty values make no answer row; a previously saved answer for that
                            // question then stays in task.FormTaskAnswer and is deleted below.
                            if (!string.IsNullOrEmpty(question.Value))
                            {
                                FormTaskAnswer formTaskAnswer = new FormTaskAnswer();

                                // Month-first text with time is parsed exactly with the current
                                // culture and stored day-first, with the format kept in Format. A
                                // value in another shape throws before any database write, so the
                                // catch shows the error and nothing is saved.
                                if (question.Question.QuestionType.Code == "date" && question.Value != null)
                                {
                                    formTaskAnswer.Format = "dd/MM/yyyy";
                                    formTaskAnswer.Value = DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString(formTaskAnswer.Format);
                                }
                                else if (question.Question.QuestionType.Code == "datetime" && question.Value != null)
                                {
                                    // Same conversion as for dates, but the time is kept in the
                                    // stored text.
                                    formTaskAnswer.Format = "dd/MM/yyyy HH:mm:ss";
                                    formTaskAnswer.Value = DateTime.ParseExact(question.Value, "MM/dd/yyyy HH:mm:ss", null).ToString(formTaskAnswer.Format);
                                }
                                else
                                {
                                    // Other types keep the raw text; file questions also carry the
                                    // content held in FileStreams on the row.
                                    formTaskAnswer.Value = question.Value;
                                    formTaskAnswer.Stream = question.FileStreams;
                                }

                                // SectionParent keeps the id of the section this one is linked
                                // under, and is null for unlinked sections.
                                formTaskAnswer.SectionParent = sectionViewModel.Section.LinkedSectionId?.ToString();
                                formTaskAnswer.SectionUniqueId = sectionViewModel.Section.Id.ToString();
                                formTaskAnswer.FormQuestionId = question.Question.Id;
                                formTaskAnswer.Position = questionIndex;
                                formTaskAnswer.SectionSequence = sectionIndex;
                                formTaskAnswer.FormTaskId = task.Id;
                                // A fresh Id is the default; a match below overwrites it so the
                                // update hits the stored row.
                                formTaskAnswer.Id = Guid.NewGuid();

                                formTaskAnswer.Synced = false;

                                // Answers are matched on question and section unique id, so the
                                // same question in a repeated section is a separate answer. A
                                // match keeps its stored Id and InsertUser, goes to the update
                                // list, and leaves task.FormTaskAnswer; a new one goes to the
                                // insert list. The saved answers still in task.FormTaskAnswer
                                // after the loops were cleared or lost their section, and are
                                // deleted.
                                FormTaskAnswer answer = Task.FormTaskAnswer.Find(a =>
                                        a.FormQuestionId == formTaskAnswer.FormQuestionId &&
                                            a.SectionUniqueId == formTaskAnswer.SectionUniqueId);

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

                    // The task row is written first, then matched answers are updated, the
                    // unmatched saved ones deleted and the new ones inserted.
                    await App.Database.Tasks.UpdateAsync(task);

                    if (answersToUpdate.Count > 0)
                        await App.Database.FormTaskAnswers.UpdateAllAsync(answersToUpdate);

                    if (task.FormTaskAnswer.Count > 0)
                        await App.Database.FormTaskAnswers.DeleteAllAsync(task.FormTaskAnswer);

                    if (answersToInsert.Count > 0)
                        await App.Database.FormTaskAnswers.InsertAllAsync(answersToInsert);

                    // After the writes the in-memory list holds just the saved answers, updates
                    // first, so the file filter below works on the current state.
                    task.FormTaskAnswer = answersToUpdate.Concat(answersToInsert).ToList();

                    DialogService.HideLoading();

                    // Sync runs only when online; offline the rows stay with Synced false.
                    if (await HasInternetAccess())
                    {

                        DialogService.ShowLoading($"{Resources.Translation.SyncData}{Resources.Translation.Ellipsis}");
                        // Answers go to the server before the files. The file list is taken from
                        // the answers this submit saved whose question is a file type.
                        await SyncService.SendDataToServerAsync();

                        var answers = task.FormTaskAnswer
                                                .Where(a =>
                                                        Sections.Any(s =>
                                                            s.Questions.Any(q => q.Question.Id.Equals(a.FormQuestionId) && Tools.isFileType(q.Question.QuestionType.Code)))).ToList();

                        if (answers.Count() > 0)
                        {
                            // Each file answer becomes one FileDto carrying its stored text and
                            // stream as they are.
                            List<FileDto> files = new List<FileDto>();
                            foreach (var answer in answers)
                            {
                                files.Add(new FileDto() { Value = answer.Value, Stream = answer.Stream });
                            }
                            await SyncService.SyncFilesOnServerAsync(files);
                        }


                        DialogService.HideLoading();
                    }

                    // Closes only after a successful save, the way Close does.
                    OnCloseClicked();
                }

            }
            catch (Exception e)
            {
                // Any failure in parsing, saving or syncing lands here; the page stays open and
                // writes already made stay in the database.
                DialogService.ShowError(Resources.Translation.ErrorMessage);
                App.Trace(e.StackTrace);
            }
        }

        /// <summary>
        /// Pool of view models for the original form's linked sections, filled by each load;
        /// loadLinkedSection picks from it.
        /// </summary>
        List<FormSectionViewModel> LinkedSections = new List<FormSectionViewModel>();

        /// <summary>
        /// Loads once when the page first appears; LoadDataAsync handles its own errors.
        /// </summary>
        public override async void OnFirstAppearance()
        {
            await LoadDataAsync();

        }

        public override async void OnHasAppeared()
        {

        }

        public override void OnHasDisappeared()
        {

        }

        /// <summary>
        /// Reads everything from the local database, then builds Sections; an error at any step
        /// shows the error message and leaves Sections as it was, since the collection is only
        /// assigned at the end.
        /// </summary>
        public async System.Threading.Tasks.Task LoadDataAsync(string filter = "")
        {
            try
            {

                var task = await App.Database.Tasks.GetAsync(Guid.Parse(TaskId));
                // The answers are fetched separately and attached, so Task.FormTaskAnswer is the
                // full stored set for this task.
                task.FormTaskAnswer = await App.Database.FormTaskAnswers.GetAllAsync(t => t.FormTaskId != null && t.FormTaskId == task.Id);

                Task = task;
                AnswerLocationId = task.LocationId;

                // Correlated tasks are the others sharing a non-empty CorrelationId, this task
                // excluded.
                if (!string.IsNullOrEmpty(task.CorrelationId))
                {
                    var tasks = await App.Database.Tasks.GetAllAsync(t =>
                        t.CorrelationId == task.CorrelationId && t.Id != task.Id);

                    CorrelatedTasks = new ObservableCollection<RelatedTaskViewModel>(tasks
                    .Select(s => new RelatedTaskViewModel
                    {
                        Task = s,
                        Id = s.Id
                    }));

                    HasCorrelatedTask = CorrelatedTasks.Count > 0;
                }

                // A missing FormId is passed to FormHelper as Guid.Empty.
                var form = await FormHelper.getForm(task.FormId ?? Guid.Empty);
                form.Version += 1;
                var topic = await App.Database.Topics.GetAsync(form.TopicId ?? Guid.Empty);
                form.Topic = topic;
                var user = await App.Database.Users.GetAsync(form.InsertUser);
                InsertUserName = user.Name;

                Form = form;
                FormId = form.Id.ToString();

                // Every linked section of the original form gets a view model in LinkedSections,
                // so loadLinkedSection can show it later.
                foreach (var section in form.FormSection)
                {
                    if (section.LinkedQuestionId != null)
                        LinkedSections.Add(CreateSectionViewModel(section, isRepeat: false, originalSectionId: section.Id));
                }


                // This keeps one answer per stored section unique id, ordered by that answer's
                // SectionSequence, the section's place when it was saved. Each entry becomes one
                // section of the rebuilt form, so a repeated section appears once for each unique
                // id it was saved under.
                var formTaskAnswers = task.FormTaskAnswer
                                            .Select(a => new FormTaskAnswer { SectionUniqueId = a.SectionUniqueId, FormQuestionId = a.FormQuestionId, Value = a.Value, Position = a.Position, SectionSequence = a.SectionSequence })
                                            .DistinctBy(a => a.SectionUniqueId).OrderBy(a => a.SectionSequence).ToList();

                // formClone receives section copies in saved order, and sectionIdMapping maps an
                // original section id to its copy's id. A repeated section overwrites the entry
                // with each copy, so saved ids A at sequence 1 and B at sequence 4 from original S
                // leave S mapped to B.
                Form formClone = new Form();
                formClone.FormSection = new List<FormSection>();
                List<FormSection> special = new List<FormSection>();
                var sectionIdMapping = new Dictionary<Guid, Guid>();

                formTaskAnswers.ForEach(a => ///A seção que está no JSON não é baseada no Form original, e sim de como está atrelada as outras respostas.
                {
                    var referenceSection = FormHelper.OriginalSectionFromQuestionId(Form, a.FormQuestionId.GetValueOrDefault());
                    var referenceSectionID = Guid.Parse(a.SectionUniqueId);
                    sectionIdMapping[referenceSection.Id] = referenceSectionID;
                    formClone.FormSection.Add(FormHelper.CopySection(referenceSection, referenceSectionID, isEnabled: true));

                });

                // Special sections are unlinked form sections with no copy, that is with no saved
                // answer; linked sections without answers are left out and only come back through
                // loadLinkedSection.
                special = form.FormSection.Where(s => s.LinkedQuestionId == null && !sectionIdMapping.ContainsKey(s.Id)).OrderBy(s => s.Position).ToList(); ///Encontrar sessões especiais

                if (special.Count > 0) ///Encaixar sessões especiais na ordem certa em formClone
                {
                    Guid newSectionId;
                    Guid sectionBefore = Guid.Empty;

                    special.ForEach(s =>
                    {
                        // A special section is placed right after the copy of the nearest earlier
                        // unlinked form section, which sectionIdMapping always holds (linked
                        // sections may have no copy). Working in Position order lets a run of
                        // unanswered sections chain one after another.
                        if (s.Position > 0)
                        {
                            newSectionId = Guid.NewGuid();
                            // Example: with copies of the sections at Position 0 and 2 and
                            // Position 1 unanswered, section 1 goes right after the copy of
                            // section 0.
                            sectionBefore = Form.FormSection.Last(originalSection => originalSection.Position < s.Position && originalSection.LinkedQuestionId == null).Id; ///Encontra a seção do Form original onde a special deveria ser posicionada
                            formClone.FormSection.Insert(formClone.FormSection.IndexOf(formClone.FormSection.Find(section => section.Id == sectionIdMapping[sectionBefore])) + 1, FormHelper.CopySection(s, newSectionId, isEnabled: true)); ///Encontra a seção onde deveria inserir a special (usa o mapeamento para encontrar o correspondente no formClone) e insere
                            // Recording the new id lets a later special section, or a linked
                            // section below, find this copy.
                            sectionIdMapping[s.Id] = newSectionId;
                        }
                        else
                        {
                            // Position 0 or less goes to the top; several such sections end in
                            // reverse order, since each is inserted at index 0.
                            newSectionId = Guid.NewGuid();
                            formClone.FormSection.Insert(0, FormHelper.CopySection(s, newSectionId, isEnabled: true)); ///Posiciona special no topo do formClone
                            sectionIdMapping[s.Id] = newSectionId;
                        }

                    });

                }


                // Done tasks open read-only; every section and question below takes this flag.
                EditEnabled = task.Status != TaskStatus.Done.ToString();

                List<FormSectionViewModel> sections = new List<FormSectionViewModel>();
                foreach (var section in formClone.FormSection)
                {

                    // Each copy becomes a view model, with its Id as both section and original id.
                    sections.Add(CreateSectionViewModel(section, isRepeat: false, originalSectionId: section.Id, isEnabled: EditEnabled));

                    // Linked copies get their parent section, question and option names from the
                    // original form, then have LinkedSectionId moved from the original parent id
                    // to the parent's copy, so GatherLinkedSectionIds finds them under the copy. A
                    // parent missing from sectionIdMapping throws and ends in the catch.
                    if (section.LinkedQuestionId != null)
                    {
                        var referenceSection = Guid.Parse(section.LinkedSectionId);
                        var referenceQuestion = Guid.Parse(section.LinkedQuestionId);
                        var linkedSectionInfo = FormHelper.getLinkedSectionInfo(Form, referenceSection, referenceQuestion, section.LinkedOptionId); ///Isso é para pegar as informações de uma sessão relacionada (LinkedSection) com base nos ids armazenados na propriedade da sessão referenciada.

                        sections.Last().LinkedOptionName = linkedSectionInfo.LinkedOptionName;
                        sections.Last().LinkedQuestionName = linkedSectionInfo.LinkedQuestionName;
                        sections.Last().LinkedSectionName = linkedSectionInfo.LinkedSectionName;

                        sections.Last().Section.LinkedSectionId = sectionIdMapping[Guid.Parse(sections.Last().Section.LinkedSectionId)].ToString(); ///Isso é para atrelar a sessão do form baixado, e não a do form original
                    }

                }

                // File questions are collected across all sections; only their answers with no
                // Stream yet need fetching.
                var idsQuestionFiles = new List<Guid?>();
                var files = new List<FileSendDto>();
                foreach (var section in sections)
                {
                    idsQuestionFiles.AddRange(section.Questions.Where(q => Tools.isFileType(q.Question.QuestionType.Code)).Select(q => (Guid?)q.Question.Id).ToList());
                }

                var answers = task.FormTaskAnswer.Where(a => idsQuestionFiles.Contains(a.FormQuestionId) && string.IsNullOrEmpty(a.Stream)).ToList();




                foreach (var fileAnswer in answers)
                {

                    // A Value containing '[' is read as a JSON string array, giving one
                    // FileSendDto per entry under the same answer Id, so a two-entry array makes
                    // two requests with that Id; any other Value is one file.
                    if (fileAnswer.Value.Contains("["))
                    {
                        string[] fileValues = JsonConvert.DeserializeObject<string[]>(fileAnswer.Value);

                        foreach (string value in fileValues)
                        {
                            files.Add(new FileSendDto() { Id = fileAnswer.Id.ToString(), Value = value });
                        }
                    }
                    else
                    {
                        files.Add(new FileSendDto() { Id = fileAnswer.Id.ToString(), Value = fileAnswer.Value });
                    }
                }

                // Fetching happens only online and when some answer lacks a stream; otherwise
                // those answers keep an empty Stream.
                if (await HasInternetAccess() && answers.Count > 0)
                {
                    DialogService.ShowLoading($"{Resources.Translation.SyncDataFiles}{Resources.Translation.Ellipsis}");
                    var filesData = await SyncService.GetFilesDataAsync(files);

                    // A null result only shows a warning, which is not awaited, and loading goes
                    // on with the streams still empty.
                    if (filesData == null)
                    {
                        DialogService.HideLoading();
                        DialogService.AlertAsync(Resources.Translation.GetFilesErrorMessage, Resources.Translation.Warning, Resources.Translation.Ok);
                    }
                    else
                    {
                        answers.ForEach(e =>
                        {

                            // Each fetched answer gets JSON arrays of the streams and formats
                            // returned for its Id, in the order of the server response. The other
                            // answers keep theirs.
                            e.Stream = JsonConvert.SerializeObject(filesData.Where(f => f.Id == e.Id.ToString()).Select(f => f.Stream).ToList());
                            e.Format = JsonConvert.SerializeObject(filesData.Where(f => f.Id == e.Id.ToString()).Select(f => f.Format).ToList());
                        });
                        DialogService.HideLoading();
                    }

                }


                // Questions are filled last, after any fetched streams are on the answers; a
                // question with no matching answer gets null values.
                foreach (var sectionViewModel in sections)
                {
                    foreach (var question in sectionViewModel.Questions)
                    {
                        if (Tools.isFileType(question.Question.QuestionType.Code))
                            idsQuestionFiles.Add(question.Question.Id);

                        // Value, the stream and Format come from the answer of this question in this section.
                        var answer = task.FormTaskAnswer.Find(a => a.FormQuestionId.Equals(question.Question.Id) && a.SectionUniqueId == sectionViewModel.Section.Id.ToString());
                        question.Value = answer?.Value;
                        question.FileStreams = answer?.Stream;
                        question.Format = answer?.Format;
                        question.IsEnabled = EditEnabled;
                    }
                }

                // Replacing the collection as a whole raises one property change for the view.
                Sections = new ObservableCollection<FormSectionViewModel>(sections);

            }
            catch (Exception e)
            {
                DialogService.ShowError(Resources.Translation.ErrorMessage);
                App.Trace(e.StackTrace);
            }

        }

        /// <summary>
        /// Called by a section view model to repeat section formerSectionId. The copy goes after
        /// the former section and all sections linked below it: a former section at index 2 with
        /// two linked descendants puts the copy at 2 + 2 + 1 = 5. If the former section is not in
        /// Sections, the copy is dropped.
        /// </summary>
        public void AddSection(FormSection section, Guid formerSectionId)
        {


            FormSectionViewModel newSection = CreateSectionViewModel(section, repeatedFromSectionId: formerSectionId, isRepeat: true);


            var formerSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(formerSectionId));

            if (formerSection != null)
            {
                int startingIndex = GatherLinkedSectionIds(formerSectionId.ToString()).Count + 1;
                newSection.LinkedOptionName = formerSection.LinkedOptionName;
                newSection.LinkedQuestionName = formerSection.LinkedQuestionName;
                newSection.LinkedSectionName = formerSection.LinkedSectionName;

                Sections.Insert(Sections.IndexOf(formerSection) + startingIndex, newSection);
            }


        }

        /// <summary>
        /// Removes the section and every section linked below it at any depth, gathered from
        /// Sections before any removal. An id not in Sections skips the removal, but the view model
        /// for originalSectionId still has its flags reset when its repeatedFrom is set.
        /// </summary>
        public void RemoveSection(Guid id, Guid? originalSectionId)
        {

            var section = Sections.FirstOrDefault(s => s.Section.Id.Equals(id));

            if (section != null)
            {

                var linkedSectionsIds = GatherLinkedSectionIds(id.ToString());

                foreach (var sectionId in linkedSectionsIds)
                {
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));
                }

                Sections.Remove(section);

            }

            if (originalSectionId != null)
            {
                var originalSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(originalSectionId));

                if (originalSection != null)
                {
                    if (originalSection.repeatedFrom != null)
                    {
                        originalSection.canRemove = true;
                        originalSection.hasRepeated = false;
                    }
                }
            }
        }


        /// <summary>
        /// Shows sections from the LinkedSections pool whose ids are in linkedSectionsIds, in pool
        /// order, after the reference section's existing descendants: a reference at index 4 with
        /// one descendant gives indexes 6 and 7 for two new sections.
        /// </summary>
        public void loadLinkedSection(List<Guid> linkedSectionsIds, Guid referenceSectionId, string linkedSectionName, string linkedQuestionName, string linkedOptionName)
        {

            var linkedSections = LinkedSections.Where(s => linkedSectionsIds.Any(id => s.Section.Id.Equals(id))).ToList();

            if (linkedSections != null && linkedSections.Count > 0)
            {
                var startingIndex = GatherLinkedSectionIds(referenceSectionId.ToString()).Count;

                foreach (var linkedSection in linkedSections)
                {
                    FormSectionViewModel newSection = CreateSectionViewModel(linkedSection.Section, isEnabled: true);
                    startingIndex++;

                    newSection.LinkedSectionName = linkedSectionName;
                    newSection.LinkedQuestionName = linkedQuestionName;
                    newSection.LinkedOptionName = linkedOptionName;

                    newSection.Section.LinkedSectionId = referenceSectionId.ToString(); ///Importante para a identificação de seções relacionadas a referência


                    // The reference is looked up by id; if it is not in Sections, the new view
                    // model is dropped.
                    var formerSection = Sections.FirstOrDefault(s => s.Section.Id.Equals(Guid.Parse(newSection.Section.LinkedSectionId)));

                    if (formerSection != null)
                        Sections.Insert(Sections.IndexOf(formerSection) + startingIndex, newSection);
                }
            }

        }

        /// <summary>
        /// Hides the sections linked to one option value of one question in the reference section,
        /// together with everything linked below them; sections missing any of the three link ids
        /// never match.
        /// </summary>
        public void removeLinkedSections(Guid referenceSectionId, Guid referenceQuestionId, string value)
        {

            var linkedSections = Sections.Where(s => s.Section.LinkedSectionId != null && s.Section.LinkedQuestionId != null && s.Section.LinkedOptionId != null
            && s.Section.LinkedSectionId.Equals(referenceSectionId.ToString()) && s.Section.LinkedQuestionId.Equals(referenceQuestionId.ToString()) && s.Section.LinkedOptionId.Equals(value)).ToList();

            foreach (var linkedSection in linkedSections)
            {
                var linkedSectionsIds = GatherLinkedSectionIds(linkedSection.Section.Id.ToString());

                foreach (var sectionId in linkedSectionsIds)
                {
                    Sections.Remove(Sections.First(s => s.Section.Id.Equals(Guid.Parse(sectionId))));
                }

                Sections.Remove(linkedSection);
            }
        }


        /// <summary>
        /// Every section view model gets the four callbacks, so its own actions change this view
        /// model's Sections.
        /// </summary>
        FormSectionViewModel CreateSectionViewModel(FormSection section, Guid? repeatedFromSectionId = null, bool isRepeat = false, Guid? originalSectionId = null, bool isEnabled = true)
        {

            return new FormSectionViewModel(section, AddSection, RemoveSection, loadLinkedSection, removeLinkedSections, repeatedFromSectionId, isRepeat, originalSectionId, isEnabled);

        }

        /// <summary>
        /// Walks LinkedSectionId links in Sections depth-first and returns the ids of all
        /// descendants, direct children first and then each child's subtree: R with children A and
        /// B, and C under A, gives A, B, C. A null id or a section with no children gives an empty
        /// list.
        /// </summary>
        List<string> GatherLinkedSectionIds(string referenceSectionId)
        {
            var linkedSectionIds = new List<string>(); // Lista dos IDs das seções linkadas diretamente a referenceSectionId

            var allLinkedIds = new List<string>(); // Lista dos IDs das seções linkadas a referenceSectionId

            if (referenceSectionId != null)
            {
                // Exclui o SectionId do parâmetro da pesquisa recursiva, pois já temos ele como referência.
                linkedSectionIds.AddRange(Sections.Where(s => s.Section.LinkedSectionId != null && s.Section.LinkedSectionId.Equals(referenceSectionId)).Select(s => s.Section.Id.ToString()));

                if (linkedSectionIds.Count > 0)
                {
                    allLinkedIds.AddRange(linkedSectionIds);

                    foreach (var id in linkedSectionIds)
                    {
                        allLinkedIds.AddRange(GatherLinkedSectionIds(id));
                    }
                }
            }

            return allLinkedIds;
        }

        /// <summary>
        /// Marks every question, clearing earlier marks, and returns true only when none fails; no
        /// sections at all means true.
        /// </summary>
        bool ValidateRequiredFields()
        {
            foreach (var section in Sections)
            {
                foreach (var question in section.Questions)
                {
                    // A required question fails when Value is null or empty, which the save would
                    // skip.
                    question.Error = question.Required && string.IsNullOrEmpty(question.Value);
                }
            }

            var hasError = Sections.Any(s => s.Questions.Any(q => q.Error));

            return !hasError;
        }
    }
}
