/*
 * Checks the SQLite data layer directly, without going through any screens. It verifies that
 * CreateTablesAsync makes the expected tables and that a repository stamps inserts with the
 * current user and handles insert, update and delete. It also verifies that the with-children
 * reads load the relation between answers and questions in both directions. The constructor gives
 * every test a new data folder through Session.NewDataFolder, so each Database starts empty.
 */
using System;
using System.Linq;
using MitaDex.Data.Entities;
using MitaDex.Data.Repositories;
using MitaDex.Helpers;
using Xunit;

namespace MitaDex.Tests
{
    public class DataLayerTests
    {
        public DataLayerTests() => Session.NewDataFolder();

        [Fact]
        public void Rows_go_in_are_updated_and_deleted_through_the_repositories()
        {
            // The insert takes InsertUser from AppSettingsHelper.UserId, so the user id must be
            // set before any row goes in.
            AppSettingsHelper.UserId = "user-1";
            var database = new Database();
            database.CreateTablesAsync().Wait();
            var tables = database._database.QueryScalarsAsync<string>("select name from sqlite_master where type = 'table'").Result;
            // 42 counts every table in sqlite_master, so adding or removing an entity table
            // changes this number.
            Assert.Equal(42, tables.Count);

            var topic = new Topic { Id = Guid.NewGuid(), Name = "Safety" };
            database.Topics.InsertAsync(topic).Wait();
            var stored = database.Topics.GetAsync(topic.Id).Result;
            Assert.Equal("Safety", stored.Name);
            Assert.Equal("user-1", stored.InsertUser);

            stored.Name = "Health";
            database.Topics.UpdateAsync(stored).Wait();
            // GetAsync accepts the id as a string as well as a Guid.
            Assert.Equal("Health", database.Topics.GetAsync(topic.Id.ToString()).Result.Name);

            // DeleteAllAsync takes a list of rows. Afterwards GetAsync returns null and does not
            // throw.
            database.Topics.DeleteAllAsync(new[] { stored }.ToList()).Wait();
            Assert.Null(database.Topics.GetAsync(topic.Id).Result);
        }

        [Fact]
        public void GetAllWithChildrenAsync_loads_each_answer_with_its_question()
        {
            var database = new Database();
            database.CreateTablesAsync().Wait();
            var question = new FormQuestion { Id = Guid.NewGuid(), Text = "Name?" };
            database.FormQuestions.InsertAsync(question).Wait();
            var sent = new FormTaskAnswer { Id = Guid.NewGuid(), FormQuestionId = question.Id, Value = "Ana", Synced = true };
            var pending = new FormTaskAnswer { Id = Guid.NewGuid(), FormQuestionId = question.Id, Value = "Bia", Synced = false };
            database.FormTaskAnswers.InsertAllAsync(new[] { sent, pending }.ToList()).Wait();

            // Only the answer that is neither synced nor deleted passes the filter. Its
            // FormQuestion is loaded, and Task stays null because no task row exists.
            var answers = database.FormTaskAnswers.GetAllWithChildrenAsync(e => !e.IsDeleted && !e.Synced).Result;

            var answer = Assert.Single(answers);
            Assert.Equal("Bia", answer.Value);
            Assert.Equal("Name?", answer.FormQuestion.Text);
            Assert.Null(answer.Task);

            // And the other way: a question read with its children holds its answers.
            Assert.Equal(2, database.FormQuestions.GetWithChildrenAsync(question.Id).Result.FormTaskAnswer.Count);
        }
    }
}
