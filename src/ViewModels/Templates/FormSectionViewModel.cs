/*
 * Shows one form section with its questions and lets the user repeat or remove it through
 * callbacks owned by the form. The constructor builds Section with FormHelper.CopySection, sorts
 * its questions by Position and wraps each one with the section's name, its Id and the link
 * callbacks. Repeating hands a new CopySection of this section and its Id to the add callback.
 * Removal works only for sections created as repeats that have not been repeated themselves.
 */
using MitaDex.Data.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using MitaDex.Services;
using MitaDex.Helpers;

namespace MitaDex.ViewModels.Templates
{
    public class FormSectionViewModel : ObservableObject
    {
        public FormSection Section { get; set; }
        public ObservableCollection<FormQuestionViewModel> Questions { get; set; }
        private bool _hasRepeated;
        public bool hasRepeated { get => _hasRepeated; set => SetProperty(ref _hasRepeated, value); }
        /// <summary>
        /// The id of the section this one was repeated from, passed back to the remove callback.
        /// </summary>
        public Guid? repeatedFrom { get; set; }
        private bool _canRemove;
        public bool canRemove { get => _canRemove; set => SetProperty(ref _canRemove, value); }

        private Action<FormSection, Guid> RepeatAction { get; set; }
        private Action<Guid, Guid?> RemoveAction { get; set; }

        public string LinkedQuestionName { get; set; }
        public string LinkedSectionName { get; set; }
        public string LinkedOptionName { get; set; }


        public Command RepeatCommand { get; }
        public Command RemoveCommand { get; }

        /// <summary>
        /// Leaves Questions and both commands null.
        /// </summary>
        public FormSectionViewModel()
        {
        }

        public FormSectionViewModel(FormSection section, Action<FormSection, Guid> addSection, Action<Guid, Guid?> removeSection, Action<List<Guid>, Guid, string,string,string> addLinkSection, Action<Guid, Guid, string> removeLinkSection, Guid? repeatedFromSectionId = null, bool isRepeat = false, Guid? originalSectionId = null, bool isEnabled = true)
        {
            Questions = new ObservableCollection<FormQuestionViewModel>();
            Section = FormHelper.CopySection(section, originalSectionId, isEnabled);
            RepeatAction = addSection;
            RemoveAction = removeSection;
            // Only sections created as repeats start out removable.
            canRemove = isRepeat;
            repeatedFrom = repeatedFromSectionId;
            
            // Sorting by Position fixes the order in which questions are added to Questions.
            Section.FormQuestion = Section.FormQuestion.OrderBy(q => q.Position).ToList();

            foreach (var q in Section.FormQuestion)
            {
                Questions.Add(new FormQuestionViewModel(q, addLinkSection, removeLinkSection, Section.Name, Section.Id));
            }

            RepeatCommand = new Command(OnRepeatClicked);
            RemoveCommand = new Command(OnRemoveClicked);
        }

        private void OnRepeatClicked()
        {
            if (RepeatAction != null)
            {
                var sec = FormHelper.CopySection(Section, isEnabled: true);
                RepeatAction(sec, Section.Id);

                // Once a section has been repeated, its own remove command does nothing.
                canRemove = false;
                hasRepeated = true;
            }
        }

        private void OnRemoveClicked()
        {
            // Both the callback and the canRemove flag are required.
            if (RemoveAction != null && canRemove)
                RemoveAction(Section.Id, repeatedFrom);
        }
    }
}
