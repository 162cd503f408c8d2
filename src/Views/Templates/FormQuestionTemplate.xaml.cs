/*
 * Builds one form question's view when its binding context is set: it hides the title for
 * paragraph questions, inserts the control built for the question type and marks required
 * questions with a red asterisk.
 */
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.ViewModels.Templates;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using System.Diagnostics;

namespace MitaDex.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormQuestionTemplate : Frame
    {
		public FormQuestionTemplate()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                // A context of another type, or null, throws here and is caught below.
                var viewModel = (FormQuestionViewModel)BindingContext;

                if (viewModel.Question.QuestionType.Code == "paragraph")
                    QuestionName.IsVisible = false;

                var questionField = QuestionTypeSelector.BuildQuestionField(viewModel);

                if (questionField != null)
                {
                    // Index 1 puts the field directly after the stack's first child.
                    Stack.Children.Insert(1, questionField);

                    // The asterisk appears only when a field was built.
                    if (viewModel.Required)
                        QuestionName.FormattedText.Spans.Add(new Span { Text = "*", TextColor = Color.Red });
                }
            }
            catch (Exception ex)
            {
                App.Trace(ex.StackTrace);
            }
        }
    }
}
