/*
 * Loads a form with its sections, questions, question types and properties from the app database,
 * then works over that loaded tree. The other methods copy a section, find the section that holds
 * a question, and resolve the names behind a section's link to a question option. They search only
 * the in-memory FormSection and FormQuestion lists, which getForm fills.
 */
using MitaDex.Data.Entities;
using MitaDex.Models;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MitaDex.Helpers
{
    class FormHelper
    {
        /// <summary>
        /// Each level is awaited one query at a time, so database calls grow with sections times
        /// questions. Deleted sections and questions are skipped, while properties are matched on
        /// question id alone.
        /// </summary>
        public static async Task<Form> getForm(Guid formId)
        {
            var form = await App.Database.Forms.GetAsync(formId);
            //get order form sections by id form
            form.FormSection = await App.Database.FormSections.GetAllAsync(f => (f.FormId == form.Id) && !f.IsDeleted);

            foreach (var section in form.FormSection)
            {
                section.FormQuestion = await App.Database.FormQuestions.GetAllAsync(f => (f.FormSectionId == section.Id) && !f.IsDeleted);

                foreach (var question in section.FormQuestion)
                {
                    question.QuestionType = await App.Database.QuestionTypes.GetAsync(question.QuestionTypeId);
                    question.PropertiesList = await App.Database.QuestionTypeProperties.GetAllAsync(q => q.FormQuestion_Id.Equals(question.Id));
                }
            }

            // Sections are sorted by Position only after loading; questions keep the order the
            // database returned.
            form.FormSection = form.FormSection.OrderBy(s => s.Position).ToList();

            return form;
        }

        /// <summary>
        /// Fields not set here, such as Position and FormId, keep their defaults on the copy.
        /// Passing isEnabled false forces IsRepeatable off, and a null Id gives a fresh Guid.
        /// </summary>
        public static FormSection CopySection(FormSection baseSection, Guid? Id = null, bool isEnabled = true)
        {
            return new FormSection
            {
                Id = Id ?? Guid.NewGuid(),
                Name = baseSection.Name,
                Description = baseSection.Description,
                FormQuestion = Tools.Cast<List<FormQuestion>>(baseSection.FormQuestion),
                IsRepeatable = isEnabled ? baseSection.IsRepeatable : false,
                LinkedOptionId = baseSection.LinkedOptionId,
                LinkedQuestionId = baseSection.LinkedQuestionId,
                LinkedSectionId = baseSection.LinkedSectionId
            };
        }

        public static FormSection OriginalSectionFromQuestionId(Form form, Guid questionId)
        {
            return form.FormSection.Find(s => s.FormQuestion.Any(q => q.Id.Equals(questionId)));
        }

        /// <summary>
        /// Returns an empty view model unless the options hold a non-empty optionList; when no
        /// option value equals linkedOptionId, LinkedOptionName stays null.
        /// </summary>
        public static FormSectionViewModel getLinkedSectionInfo(Form form, Guid linkedSectionId, Guid linkedQuestionId, string linkedOptionId)
        {
            var originalSection = form.FormSection.Find(s => s.Id == linkedSectionId && s.FormQuestion.Any(q => q.Id.Equals(linkedQuestionId)));
            var linkedQuestion = originalSection?.FormQuestion.Find(q => q.Id == linkedQuestionId);
            linkedQuestion.PropertiesList = JsonConvert.DeserializeObject<List<QuestionTypeProperty>>(linkedQuestion.Properties);
            var linkedOptionProperty = linkedQuestion.PropertiesList.Find(p => p.Prop.Equals("options"));

            var optionNames = new FormSectionViewModel();
            // The options value is wrapped so it parses as an OptionProperty: an array of objects
            // becomes {"optionList":[...]}, any other value not starting with a brace becomes
            // {"optionString":...}, and an object is left as is. For example,
            // [{"value":"a","title":"Yes"}] turns into
            // {"optionList":[{"value":"a","title":"Yes"}]}.
            if (linkedOptionProperty.Value.StartsWith("[{\""))
            {
                linkedOptionProperty.Value = "{\"optionList\":" + linkedOptionProperty.Value + "}";
            }
            else if (!linkedOptionProperty.Value.StartsWith("{"))
            {
                linkedOptionProperty.Value = "{\"optionString\":" + linkedOptionProperty.Value + "}";
            }

            var linkedOption = JsonConvert.DeserializeObject<OptionProperty>(linkedOptionProperty.Value);

            if (linkedOption.optionList != null && linkedOption.optionList.Count > 0)
            {
                optionNames.LinkedQuestionName = linkedQuestion.Label;
                optionNames.LinkedSectionName = originalSection.Name;
                optionNames.LinkedOptionName = linkedOption.optionList.Find(op => op.value == linkedOptionId)?.title;
            }

            return optionNames;
        }

        public static List<Guid?> GetAllFormVersionsIds(Form form)
        {
            var allVersionsIds = new List<Guid?>();
            return allVersionsIds;
        }
    }
}
