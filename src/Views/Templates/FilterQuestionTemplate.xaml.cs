/*
 * Renders one filter question: when the binding context is set, QuestionTypeSelector builds an
 * input control from the question view model and places it first in Stack, and any exception is
 * only traced.
 */
using System;
using MitaDex.Helpers;
using MitaDex.ViewModels.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterQuestionTemplate : Frame
    {
        public FilterQuestionTemplate()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();

                // A context of any other type throws here and ends up in the catch below.
                var formQuestion = (FormQuestionViewModel)BindingContext;

                var currentControl = QuestionTypeSelector.BuildQuestionField(formQuestion);

                // Index 0 puts the built field above the children declared in XAML.
                if(currentControl != null)
                    Stack.Children.Insert(0, currentControl);
            }
            catch (Exception ex)
            {
                App.Trace(ex.StackTrace);
            }
        }
    }
}
