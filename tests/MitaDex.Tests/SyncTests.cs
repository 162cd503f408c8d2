/*
 * Checks sync in both directions by editing server rows in session.Store.Tables and comparing them
 * with App.Database. Server rows are JSON objects indexed by column name. Rows come down when
 * their UpdateDate is after the last sync and are removed locally when flagged IsDeleted. Local
 * rows with Synced false go up and are then flagged as synced. The last test calls the HTTP API
 * directly to check that authentication is refused.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using StandIns.Server;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>Sync down and up between the app and the server stand-in.</summary>
    public class SyncTests
    {
        [Fact]
        public void Sync_down_fills_an_empty_store_then_updates_changed_rows_and_removes_deleted_ones()
        {
            using var session = new Session();
            // After the sign-in sync the device holds 4 locations and 2 tree-item links.
            Assert.Equal(4, App.Database.Locations.CountAsync().Result);
            Assert.Equal(2, App.Database.ListTreeItemsUser.GetAllAsync().Result.Count);

            // One second ahead keeps these edits newer than the sync that ran at sign-in.
            var now = DateTimeOffset.UtcNow.AddSeconds(1);
            var tasks = session.Store.Tables["tasks"];
            tasks[0]["Name"] = "Checklist semanal revisado";
            tasks[0]["UpdateDate"] = now;
            tasks[1]["IsDeleted"] = true;
            tasks[1]["UpdateDate"] = now;
            // This row is removed outright instead of being flagged, and the device still drops
            // it, leaving one link.
            session.Store.Tables["listsTreeItemUser"].RemoveAt(1);
            session.Tap("icon_refresh_white");

            Assert.Equal("Checklist semanal revisado", App.Database.Tasks.GetAsync((string)tasks[0]["Id"]).Result.Name);
            Assert.Null(App.Database.Tasks.GetAsync((string)tasks[1]["Id"]).Result);
            Assert.Single(App.Database.ListTreeItemsUser.GetAllAsync().Result);
        }

        [Fact]
        public void A_download_that_fails_is_asked_for_again_at_the_next_sync()
        {
            using var session = new Session();
            var tasks = session.Store.Tables["tasks"];
            tasks[0]["Name"] = "Checklist semanal revisado";
            tasks[0]["UpdateDate"] = DateTimeOffset.UtcNow;
            // A row the server cannot read makes it answer the download with an error.
            var updated = tasks[1]["UpdateDate"].DeepClone();
            tasks[1]["UpdateDate"] = "?";
            Assert.Contains("[alert]", session.Tap("icon_refresh_white"));

            // The failed download must not move the last-sync time forward. Otherwise the rename,
            // stamped before that failure, would never come down.
            tasks[1]["UpdateDate"] = updated;
            session.Tap("icon_refresh_white");

            Assert.Equal("Checklist semanal revisado", App.Database.Tasks.GetAsync((string)tasks[0]["Id"]).Result.Name);
        }

        [Fact]
        public void A_task_answered_on_the_device_goes_up_and_is_marked_synced()
        {
            using var session = new Session();
            var task = App.Database.Tasks.GetAsync("a0000000-0000-0000-0000-000000000001").Result;
            // The task is marked Done and unsynced locally, together with an unsynced answer, so
            // the refresh has to upload both.
            task.Status = "Done";
            task.Synced = false;
            App.Database.Tasks.UpdateAsync(task).Wait();
            App.Database.FormTaskAnswers.InsertAsync(new FormTaskAnswer { Id = Guid.NewGuid(), FormTaskId = task.Id, FormQuestionId = Guid.Parse("90000000-0000-0000-0000-000000000201"), Value = "Sim", Synced = false }).Wait();

            session.Tap("icon_refresh_white");

            var stored = session.Store.Tables["tasks"].Single(t => (string)t["Id"] == task.Id.ToString());
            Assert.Equal("Done", (string)stored["Status"]);
            Assert.Contains(session.Store.Tables["formTaskAnswers"], a => (string)a["FormTaskId"] == task.Id.ToString() && (string)a["Value"] == "Sim");
            Assert.True(App.Database.Tasks.GetAsync(task.Id).Result.Synced);
        }

        [Fact]
        public void Force_sync_resends_all_of_the_users_tasks()
        {
            using var session = new Session();
            // With the server's tasks wiped, a forced sync resends the user's tasks. That gives 7
            // of the 8 local tasks, since one belongs to another user.
            session.Store.Tables["tasks"].Clear();

            session.Do("menu"); session.Tap("Forçar sincronização");

            Assert.Equal(7, session.Store.Tables["tasks"].Count);
        }

        [Fact]
        public void The_server_refuses_a_wrong_password_and_a_missing_forged_or_expired_token()
        {
            using var session = new Session(signIn: false);
            // The API address is read from the MITADEX_API_URL environment variable.
            var client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("MITADEX_API_URL")) };
            // A wrong password gets a normal reply with Authenticated set to false.
            Assert.False((bool)JsonNode.Parse(client.GetStringAsync("Security/Authenticate?Login=ana&Password=x&Tenant=mitacampo").Result)["Authenticated"]);

            var expired = new Tokens(TimeSpan.FromMinutes(-1)).Issue("20000000-0000-0000-0000-000000000001", "10000000-0000-0000-0000-000000000001", DateTimeOffset.UtcNow);
            // A null token sends "Bearer " with nothing after it. A malformed token and an expired
            // one are also sent, and all three must get 401.
            foreach (var token in new[] { null, "a.b.c", expired })
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "Sync?lastSyncDateTicks=0");
                request.Headers.Add("Authorization", "Bearer " + token);
                Assert.Equal(HttpStatusCode.Unauthorized, client.SendAsync(request).Result.StatusCode);
            }
        }
    }
}
