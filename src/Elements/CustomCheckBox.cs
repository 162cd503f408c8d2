using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// One option of a checkbox question. The question's Value is the JSON list of the checked
    /// options' values; checking adds the option's linked sections and unchecking removes them.
    /// </summary>
    public class CustomCheckBox : CheckBox
    {
        public string Value { get; set; }

        public string Text { get; set; }

        public List<Guid> LinkedSectionId { get; } = new List<Guid>();

        public CustomCheckBox(FormQuestionViewModel viewModel)
        {
            BindingContext = viewModel;
            CheckedChanged += (sender, e) =>
            {
                var values = string.IsNullOrEmpty(viewModel.Value) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(viewModel.Value);
                values.Remove(Value);
                if (e.Value)
                    values.Add(Value);
                viewModel.Value = JsonConvert.SerializeObject(values);

                if (LinkedSectionId.Count == 0 || viewModel.LinkAction == null || viewModel.RemoveLinkAction == null)
                    return;
                var sectionId = viewModel.Question.FormSectionId.GetValueOrDefault();
                if (e.Value)
                    viewModel.LinkAction(LinkedSectionId, sectionId, viewModel.SectionName, viewModel.Question.Label, Text);
                else
                    viewModel.RemoveLinkAction(sectionId, viewModel.Question.Id, Value);
            };
        }
    }
}
