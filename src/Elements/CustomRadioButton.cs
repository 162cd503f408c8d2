/*
 * Radio button for a form question that writes its option value into the FormQuestionViewModel
 * held as BindingContext and, through that view model's LinkAction and RemoveLinkAction callbacks,
 * links or unlinks the section ids attached to the option. Each check or uncheck goes through
 * RadioButton_CheckedChanged, which first stores the value and then notifies the link callbacks.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MitaDex.ViewModels.Templates;

namespace MitaDex.Elements
{
    public class CustomRadioButton: RadioButton
    {
        public BindableProperty TextProperty = BindableProperty.Create(nameof(TextProperty), typeof(string), typeof(CustomRadioButton));
        /// <summary>
        /// The default is an empty list, so a button with no linked sections passes the Count check
        /// as zero rather than failing on null.
        /// </summary>
        public BindableProperty LinkedSectionIdProperty = BindableProperty.Create(nameof(LinkedSectionIdProperty), typeof(List<Guid>), typeof(CustomRadioButton), new List<Guid>());

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public List<Guid> LinkedSectionId
        {
            get => (List<Guid>)GetValue(LinkedSectionIdProperty);
            set => SetValue(LinkedSectionIdProperty, value);
        }
        public CustomRadioButton()
        {
            CheckedChanged += RadioButton_CheckedChanged;
            TextColor = Color.Pink;
        }

        public void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // A null BindingContext leaves the handler with nothing to do.
            FormQuestionViewModel viewModel = (FormQuestionViewModel)BindingContext;
            if(viewModel != null)
            {
                CustomRadioButton radioButton = (CustomRadioButton)sender;
                // This runs on uncheck as well as check, so the view model holds this button's
                // value when RemoveLinkAction reads it below.
                viewModel.Value = radioButton.Value.ToString();
                // Both callbacks must be set for any linking to happen; otherwise only Value is
                // updated.
                if(viewModel.RemoveLinkAction != null && viewModel.LinkAction != null)
                {
                    if (radioButton.LinkedSectionId.Count > 0)
                    {
                        if (e.Value)
                        {
                            // The section id falls back to its type's default when FormSectionId
                            // is null.
                            viewModel.LinkAction(radioButton.LinkedSectionId, viewModel.Question.FormSectionId.GetValueOrDefault(), viewModel.SectionName, viewModel.Question.Label, radioButton.Content.ToString());
                        }
                        else
                        {
                            viewModel.RemoveLinkAction(viewModel.Question.FormSectionId.GetValueOrDefault(), viewModel.Question.Id, viewModel.Value);
                        }
                    }
                }
                
            }
        }

    }
}
