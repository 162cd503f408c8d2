/*
 * Binds one form question to its input control, with value, required, enabled, error, label and
 * filter flags that all notify the view. The first constructor ties the question to a section: it
 * writes the section id onto the question and keeps the section-link callbacks. The second is used
 * without a section: it clears FormSectionId, hides the label and marks the question as a filter
 * unless told otherwise. The focus handlers clear the error on focus and set it on leaving the
 * field when Value is empty.
 */
using MitaDex.Data.Entities;
using MitaDex.Enumerators;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MitaDex.ViewModels.Templates
{
    public class FormQuestionViewModel : ObservableObject
    {
        private FormQuestion _question;
        public FormQuestion Question
        {
            get => _question;
            set => SetProperty(ref _question, value);
        }

        private string _value;
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private bool _required = false;
        public bool Required
        {
            get => _required;
            set => SetProperty(ref _required, value);
        }

        private bool _isenabled = true;
        public bool IsEnabled
        {
            get => _isenabled;
            set => SetProperty(ref _isenabled, value);
        }

        private bool _error = false;
        public bool Error
        {
            get => _error;
            set => SetProperty(ref _error, value);
        }

        private bool _showlabel = true;
        public bool ShowLabel
        {
            get => _showlabel;
            set => SetProperty(ref _showlabel, value);
        }

        private bool _isFilter = false;
        public bool IsFilter
        {
            get => _isFilter;
            set => SetProperty(ref _isFilter, value);
        }

        /// <summary>
        /// Each constructor appends the label and "!" once, so the label "Email" gives "Por favor
        /// preencha o Email!".
        /// </summary>
        private string _errormessage = "Por favor preencha o ";
        public string ErrorMessage
        {
            get => _errormessage;
            set => SetProperty(ref _errormessage, value);
        }

        /// <summary>
        /// Callbacks supplied by the owning section for linking sections. The filter constructor
        /// sets both of them to null.
        /// </summary>
        public Action<List<Guid>, Guid, string, string, string> LinkAction { get; set; }
        public Action<Guid, Guid, string> RemoveLinkAction { get; set; }
        public string SectionName { get; set; }

        public string FileStreams { get; set; }
        public string FileTypes { get; set; }

        public string Format { get; set; }

        public FormQuestionViewModel(FormQuestion question, Action<List<Guid>, Guid, string,string,string> linkSection, Action<Guid, Guid, string> removeLinkSection, string sectionName,
            Guid sectionId)
        {
            Question = question;
            LinkAction = linkSection;
            RemoveLinkAction = removeLinkSection;
            SectionName = sectionName;
            // This writes onto the question entity that was passed in, so the question must not be
            // null.
            Question.FormSectionId = sectionId;
            ErrorMessage += Question.Label + "!";
            
        }

       

        public FormQuestionViewModel(FormQuestion question, bool isFilter = true)
        {
            Question = question;
            LinkAction = null;
            RemoveLinkAction = null;
            SectionName = null;
            // Also changes the passed entity, removing any section it was tied to.
            Question.FormSectionId = null;
            ErrorMessage += Question.Label + "!";
            ShowLabel = false;
            IsFilter = isFilter;
            
        }

        public void Required_Focused_EventHandler(object source, EventArgs eventArgs)
        {
            Error = false;
        }

        public void Required_Unfocused_EventHandler(object source, EventArgs eventArgs)
        {
            // Only a null or empty value counts as missing, so whitespace passes.
            Error = string.IsNullOrEmpty(Value);
        }
        
    }
}
