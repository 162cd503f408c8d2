/*
 * Converts between data-transfer objects and database entities for forms, languages, locations,
 * topics, tenants, tasks, answers, users and profiles. Each method only returns its argument as
 * the other type. This compiles only through an implicit conversion between the two types, either
 * inheritance or a user-defined operator, so the field mapping itself lives on those types.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.Entities;

using BaseTask =  MitaDex.Data.Entities.Task;

namespace MitaDex.Helpers
{
    public static class MapperHelper
    {
        public static Form MapToForm(FormDTO formDTO) => formDTO;
        public static Language MapToLanguage(LanguageDTO languageDTO) => languageDTO;
        public static Location MapToLocation(LocationDTO locationDTO) => locationDTO;
        public static Topic MapToTopic(TopicDTO topicDTO) => topicDTO;
        public static Tenant MapToTenant(TenantDTO tenantDTO) => tenantDTO;
        public static BaseTask MapToTask(TaskDTO taskDTO) => taskDTO;

        public static FormTaskAnswer MapToFormTaskAnswer(FormTaskAnswerDTO formTaskAnswerDTO) => formTaskAnswerDTO;
        public static User MapToUser(SignInUserDTO signInUserDTO) => signInUserDTO;
        public static UserProfile MapToUserProfile(UserProfileDTO userProfileDTO) => userProfileDTO;

        public static UserProfileTopic MapToUserProfileTopic(UserProfileTopicDTO userProfileTopicDTO) => userProfileTopicDTO;

        public static TaskDTO ReturnTaskDTO(BaseTask task)
        {
            return task;
        }

        public static FormTaskAnswerDTO ReturnFormTaskAnswerDTO(FormTaskAnswer formTaskAnswer)
        {
            return formTaskAnswer;
        }
    }
}
