using System;
using System.Linq;
using System.Threading.Tasks;
using MitaDex.Data.Entities;
using MitaDex.Data.Repositories;
using MitaDex.Helpers;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public async Task Rows_go_in_are_updated_and_deleted_through_the_repositories()
        {
            AppSettingsHelper.UserId = "user-1";
            var database = new Database();
            await database.CreateTablesAsync();
            var tables = await database._database.QueryScalarsAsync<string>("select name from sqlite_master where type = 'table'");
            Assert.Equal(42, tables.Count);

            var topic = new Topic { Id = Guid.NewGuid(), Name = "Safety" };
            await database.Topics.InsertAsync(topic);
            var stored = await database.Topics.GetAsync(topic.Id);
            Assert.Equal("Safety", stored.Name);
            Assert.Equal("user-1", stored.InsertUser);

            stored.Name = "Health";
            await database.Topics.UpdateAsync(stored);
            Assert.Equal("Health", (await database.Topics.GetAsync(topic.Id.ToString())).Name);

            await database.Topics.DeleteAllAsync(new[] { stored }.ToList());
            Assert.Null(await database.Topics.GetAsync(topic.Id));
        }

        [Fact]
        public async Task GetAllWithChildrenAsync_loads_each_answer_with_its_question()
        {
            var database = new Database();
            await database.CreateTablesAsync();
            var question = new FormQuestion { Id = Guid.NewGuid(), Text = "Name?" };
            await database.FormQuestions.InsertAsync(question);
            var sent = new FormTaskAnswer { Id = Guid.NewGuid(), FormQuestionId = question.Id, Value = "Ana", Synced = true };
            var pending = new FormTaskAnswer { Id = Guid.NewGuid(), FormQuestionId = question.Id, Value = "Bia", Synced = false };
            await database.FormTaskAnswers.InsertAllAsync(new[] { sent, pending }.ToList());

            var answers = await database.FormTaskAnswers.GetAllWithChildrenAsync(e => !e.IsDeleted && !e.Synced);

            var answer = Assert.Single(answers);
            Assert.Equal("Bia", answer.Value);
            Assert.Equal("Name?", answer.FormQuestion.Text);
            Assert.Null(answer.Task);
        }
    }
}
