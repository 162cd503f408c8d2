using System;
using System.Linq;
using MitaDex.Helpers;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>Answering tasks and ad-hoc forms, reopening, related tasks and the answers' files.</summary>
    public class FormTests
    {
        private const string Weekly = "a0000000-0000-0000-0000-000000000001";

        private static string OpenTask(Session session, string name)
        {
            session.Tap("Minhas atividades");
            return session.Tap(name);
        }

        [Fact]
        public void Answering_a_task_checks_required_questions_saves_it_done_and_syncs_it_up()
        {
            using var session = new Session();
            OpenTask(session, "Checklist semanal");

            var screen = session.Tap("Terminar atividade");
            Assert.StartsWith("== FormTaskAnswerPage", screen);
            Assert.Contains("Por favor preencha o Extintor verificado!", screen);

            var photo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mitadex-photo.png");
            System.IO.File.WriteAllBytes(photo, Convert.FromBase64String(session.Store.FileContents.Values.Single().Stream));
            session.Answers.Enqueue(photo);
            session.Do("type 5 Sim", "date 6 20/12/2026", "tap 7");
            Assert.Contains("image (picture)", session.Last);
            Assert.StartsWith("== ActivitiesPage", session.Tap("Terminar atividade"));

            var task = App.Database.Tasks.GetAsync(Weekly).Result;
            Assert.Equal("Done", task.Status);
            Assert.True(task.Synced);
            var answers = App.Database.FormTaskAnswers.GetAllAsync(a => a.FormTaskId == task.Id).Result.OrderBy(a => a.Position).ToList();
            Assert.Equal(new[] { "Sim", "20/12/2026" }, answers.Take(2).Select(a => a.Value));
            Assert.Equal(new int?[] { 0, 1, 2 }, answers.Select(a => a.Position));
            var photoName = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(answers[2].Value).Single();
            Assert.True(session.Store.FileContents.ContainsKey(photoName));
            Assert.Equal("Done", (string)session.Store.Tables["tasks"].Single(t => (string)t["Id"] == Weekly)["Status"]);

            screen = session.Do("back");
            screen = session.Tap("Histórico");
            screen = session.Tap("Checklist semanal");
            Assert.Contains("entry \"Sim\" () (disabled)", screen);
            Assert.Contains("date 20/12/2026 (disabled)", screen);
        }

        [Fact]
        public void Reopening_a_done_task_makes_it_open_editable_and_sends_it_up()
        {
            using var session = new Session();
            session.Tap("Histórico");
            var screen = session.Tap("Checklist concluído");
            Assert.Contains("(disabled)", screen);

            screen = session.Tap("edit_blue");

            Assert.DoesNotContain("entry \"Sim\" () (disabled)", screen);
            Assert.Single(screen.Split('\n'), l => l.Contains("Verificação"));
            var task = App.Database.Tasks.GetAsync("a0000000-0000-0000-0000-000000000004").Result;
            Assert.Equal("Open", task.Status);
            Assert.True(task.Synced);
            Assert.Equal("Open", (string)session.Store.Tables["tasks"].Single(t => (string)t["Id"] == task.Id.ToString())["Status"]);
        }

        [Fact]
        public void A_related_task_opens_in_a_popup_that_is_answered_and_closes_over_the_page()
        {
            using var session = new Session();
            var screen = OpenTask(session, "Vistoria bloco A");
            Assert.Contains("Vistoria bloco B", screen);

            screen = session.Tap("Vistoria bloco B");
            Assert.StartsWith("== FormTaskAnswerPopupPage", screen);
            session.Do($"type {session.Number("entry \"\"")} Sim");
            screen = session.Tap("Terminar atividade");

            Assert.StartsWith("== FormTaskAnswerPage", screen);
            Assert.Contains("Vistoria bloco B", screen);
            Assert.Equal("Done", App.Database.Tasks.GetAsync("a0000000-0000-0000-0000-000000000006").Result.Status);
        }

        [Fact]
        public void An_ad_hoc_form_needs_its_location_shows_linked_and_repeated_sections_and_saves_a_task()
        {
            using var session = new Session();
            session.Tap("Formulários favoritos");
            session.Do("tap 2");

            var screen = session.Tap("Terminar atividade");
            Assert.Contains("Por favor preencha o Location", screen);

            session.Do("type 4 Ana Souza");
            session.Do($"toggle {session.Number("radio ( ) Não")}");
            Assert.Contains("Detalhes da não conformidade", session.Last);
            session.Do($"toggle {session.Number("radio ( ) Sim")}");
            Assert.DoesNotContain("Detalhes da não conformidade", session.Last);
            session.Tap("button Repeat");
            Assert.Equal(2, session.Last.Split('\n').Count(l => l.Trim() == "Itens"));

            session.Do("tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");
            screen = session.Tap("Terminar atividade");

            Assert.StartsWith("== FavoritesPage", screen);
            var task = App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result.Single();
            Assert.Equal("30000000-0000-0000-0000-000000000003", task.LocationId);
            Assert.Contains(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());
        }

        [Fact]
        public void An_ad_hoc_form_from_new_ad_hoc_saves_and_closes_back_to_the_list()
        {
            using var session = new Session();
            session.Do("tap 1");
            session.Tap("Inspeção de campo");
            session.Do("type 4 Ana Souza", "tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");

            Assert.StartsWith("== FormAdHocsPage", session.Tap("Terminar atividade"));
            Assert.Single(App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result);
        }

        [Fact]
        public void An_ad_hoc_form_submitted_offline_stays_local_and_goes_up_at_the_next_sync()
        {
            using var session = new Session();
            session.Tap("Formulários favoritos");
            session.Do("tap 2", "type 4 Ana Souza", "tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");
            session.Do("offline");
            session.Tap("Terminar atividade");

            var task = App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result.Single();
            Assert.False(task.Synced);
            Assert.DoesNotContain(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());

            session.Do("online", "back");
            session.Tap("icon_refresh_white");
            Assert.Contains(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());
        }

        [Fact]
        public void A_file_answer_without_local_content_is_fetched_from_the_server()
        {
            using var session = new Session();
            Assert.Null(App.Database.FormTaskAnswers.GetAsync("d0000000-0000-0000-0000-000000000002").Result.Stream);

            session.Tap("Histórico");
            var screen = session.Tap("Checklist concluído");

            Assert.Contains("image (picture)", screen);
        }
    }
}
