using MitaDex.Models;
using MitaDex.ViewModels.Templates;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// Picker with a border. A choice among PickerItems is kept as its index in the question's
    /// Value, and the sections linked to it are shown while it is chosen.
    /// </summary>
    public class CustomPicker : Picker
    {
        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public int CornerRadius { get; set; }

        private PickerItem _chosen;

        public CustomPicker()
        {
            SelectedIndexChanged += (sender, e) =>
            {
                if (!(BindingContext is FormQuestionViewModel viewModel) || !(SelectedItem is PickerItem item))
                    return;

                var sectionId = viewModel.Question.FormSectionId.GetValueOrDefault();
                if (_chosen?.LinkedSectionId?.Count > 0)
                    viewModel.RemoveLinkAction?.Invoke(sectionId, viewModel.Question.Id, _chosen.Id);
                viewModel.Value = SelectedIndex.ToString();
                if (item.LinkedSectionId?.Count > 0)
                    viewModel.LinkAction?.Invoke(item.LinkedSectionId, sectionId, viewModel.SectionName, viewModel.Question.Label, item.Name);
                _chosen = item;
            };
        }
    }
}
