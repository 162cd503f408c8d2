/*
 * Plays whole user journeys through a Session against the seeded server store. The journeys cover
 * answering scheduled tasks, reopening done tasks from Histórico, answering related tasks in a
 * popup, and filling ad-hoc forms both online and offline. Each test builds its own Session and
 * taps through pages by label or by the numbers on the screen listing. It then checks the screen
 * text, the local database through App.Database, and the server side through Store.Tables and
 * Store.FileContents. A file answer's Value is a JSON array of file names, and each file's content
 * must reach FileContents under its name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MitaDex.Helpers;
using MitaDex.ViewModels.Pages;
using Newtonsoft.Json;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>Answering tasks and ad-hoc forms, reopening, related tasks and the answers' files.</summary>
    public class FormTests
    {
        /// <summary>
        /// Id of the seeded task Checklist semanal.
        /// </summary>
        private const string Weekly = "a0000000-0000-0000-0000-000000000001";

        /// <summary>
        /// Id of the seeded task Inspeção agendada.
        /// </summary>
        private const string Scheduled = "a0000000-0000-0000-0000-000000000008";

        /// <summary>
        /// Goes to Minhas atividades, opens the task with that name and returns the text of the
        /// task page.
        /// </summary>
        private static string OpenTask(Session session, string name)
        {
            session.Tap("Minhas atividades");
            return session.Tap(name);
        }

        /// <summary>Opens the favourite form, fills Responsável and sets Local to Campinas.</summary>
        private static void OpenFavouriteFormInCampinas(Session session)
        {
            session.Tap("Formulários favoritos");
            // The first tap 2 opens the form. The later taps open the location popup and walk down
            // its tree, so this sequence depends on the order of the seeded tree.
            session.Do("tap 2", "type 4 Ana Souza", "tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");
        }

        /// <summary>A file of the given content in the temporary folder, as a device would have it.</summary>
        private static string DeviceFile(string name, byte[] content)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// Writes a 40 by 30 PNG filled with one colour. Pictures of different colours therefore
        /// have different contents and can be told apart after upload.
        /// </summary>
        private static string Picture(string name, SkiaSharp.SKColor color)
        {
            using var bitmap = new SkiaSharp.SKBitmap(40, 30);
            bitmap.Erase(color);
            using var png = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            return DeviceFile(name, png.ToArray());
        }

        /// <summary>
        /// Reads the Value of a file question on the current task page and parses it as the JSON
        /// array of file names it holds.
        /// </summary>
        private static string[] Files(Session session, string label)
            => JsonConvert.DeserializeObject<string[]>(session.ViewModel<FormTaskAnswerViewModel>().Sections.SelectMany(s => s.Questions).First(q => q.Question.Label == label).Value);

        /// <summary>
        /// Finds the single server row that answers the question and is not marked deleted, where a
        /// missing IsDeleted counts as not deleted. Single throws if there are no such rows or
        /// several.
        /// </summary>
        private static JsonNode ServerAnswer(Session session, string questionId)
            => session.Store.Tables["formTaskAnswers"].Single(a => (string)a["FormQuestionId"] == questionId && !((bool?)a["IsDeleted"] ?? false));

        [Fact]
        public void Answering_a_task_checks_required_questions_saves_it_done_and_syncs_it_up()
        {
            using var session = new Session();
            OpenTask(session, "Checklist semanal");

            // Finishing with a required question left empty keeps the task page open and names the
            // missing question.
            var screen = session.Tap("Terminar atividade");
            Assert.StartsWith("== FormTaskAnswerPage", screen);
            Assert.Contains("Por favor preencha o Extintor verificado!", screen);
            // An answer typed and then cleared is missing too.
            session.Do("type 5 Não", "type 5");
            // The task page stays open after the entry is cleared.
            Assert.StartsWith("== FormTaskAnswerPage", session.Tap("Terminar atividade"));

            var photo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mitadex-photo.png");
            // The photo is written from the only file in the server store, so the picker returns
            // bytes that already exist as server content.
            System.IO.File.WriteAllBytes(photo, Convert.FromBase64String(session.Store.FileContents.Values.Single().Stream));
            session.Answers.Enqueue(photo);
            // Tap 7 is the photo control, which takes the path queued on Answers.
            session.Do("type 5 Sim", "date 6 20/12/2026", "tap 7");
            Assert.Contains("image (picture)", session.Last);
            Assert.StartsWith("== ActivitiesPage", session.Tap("Terminar atividade"));

            // After a successful finish the local task is both Done and Synced, so it was sent up
            // in the same step.
            var task = App.Database.Tasks.GetAsync(Weekly).Result;
            Assert.Equal("Done", task.Status);
            Assert.True(task.Synced);
            var answers = App.Database.FormTaskAnswers.GetAllAsync(a => a.FormTaskId == task.Id).Result.OrderBy(a => a.Position).ToList();
            Assert.Equal(new[] { "Sim", "20/12/2026" }, answers.Take(2).Select(a => a.Value));
            // Positions number the answers in question order, starting from 0.
            Assert.Equal(new int?[] { 0, 1, 2 }, answers.Select(a => a.Position));
            // The photo answer's Value is a JSON array holding one file name, which is also the
            // key of the photo's content on the server.
            var photoName = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(answers[2].Value).Single();
            Assert.True(session.Store.FileContents.ContainsKey(photoName));
            Assert.Equal("Done", (string)session.Store.Tables["tasks"].Single(t => (string)t["Id"] == Weekly)["Status"]);

            screen = session.Do("back");
            screen = session.Tap("Histórico");
            screen = session.Tap("Checklist semanal");
            // When the done task is opened from Histórico, its answers are shown read-only.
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

            // edit_blue reopens the task, which makes the fields editable and puts the status back
            // to Open both locally and on the server. Synced confirms that the change went up.
            screen = session.Tap("edit_blue");

            Assert.DoesNotContain("entry \"Sim\" () (disabled)", screen);
            // The Verificação section appears exactly once, so reopening does not duplicate
            // sections.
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
            // The popup's empty entry is looked up by its text, because its number is not the same
            // as on the page.
            var answer = session.Number("entry \"\"");
            // As on the page, a cleared answer blocks the finish and the popup stays open.
            session.Do($"type {answer} Não", $"type {answer}");
            Assert.StartsWith("== FormTaskAnswerPopupPage", session.Tap("Terminar atividade"));
            session.Do($"type {answer} Sim");
            screen = session.Tap("Terminar atividade");

            // Finishing closes only the popup. The parent task page shows again and still lists
            // the related task, which is now Done.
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

            // Without a location the ad-hoc form refuses to finish and names Location as missing.
            var screen = session.Tap("Terminar atividade");
            Assert.Contains("Por favor preencha o Location", screen);

            session.Do("type 4 Ana Souza");
            // Answering Não reveals the linked details section, and answering Sim hides it again.
            session.Do($"toggle {session.Number("radio ( ) Não")}");
            Assert.Contains("Detalhes da não conformidade", session.Last);
            session.Do($"toggle {session.Number("radio ( ) Sim")}");
            Assert.DoesNotContain("Detalhes da não conformidade", session.Last);
            // Repeat adds a second copy of the Itens section, so the label shows twice.
            session.Tap("button Repeat");
            Assert.Equal(2, session.Last.Split('\n').Count(l => l.Trim() == "Itens"));

            session.Do("tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");
            // Clearing Responsável after the location is chosen blocks the finish again, so
            // required answers are checked as well as the location.
            session.Do("type 4");
            Assert.StartsWith("== FormPage", session.Tap("Terminar atividade"));
            session.Do("type 4 Ana Souza");
            screen = session.Tap("Terminar atividade");

            Assert.StartsWith("== FavoritesPage", screen);
            // The saved task takes the form's name and the chosen location id, and it reaches the
            // server's tasks table.
            var task = App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result.Single();
            Assert.Equal("30000000-0000-0000-0000-000000000003", task.LocationId);
            Assert.Contains(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());
        }

        [Fact]
        public void An_ad_hoc_form_from_new_ad_hoc_saves_and_closes_back_to_the_list()
        {
            using var session = new Session();
            // Tap 1 opens the new ad-hoc list. Finishing a form opened from there returns to that
            // list instead of to the favourites.
            session.Do("tap 1");
            session.Tap("Inspeção de campo");
            session.Do("type 4 Ana Souza", "tap 2", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");

            Assert.StartsWith("== FormAdHocsPage", session.Tap("Terminar atividade"));
            // Exactly one task is saved.
            Assert.Single(App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result);
        }

        [Fact]
        public void An_ad_hoc_form_submitted_offline_stays_local_and_goes_up_at_the_next_sync()
        {
            using var session = new Session();
            OpenFavouriteFormInCampinas(session);
            // While offline, the finished task is saved locally but stays unsynced and does not
            // appear on the server.
            session.Do("offline");
            session.Tap("Terminar atividade");

            var task = App.Database.Tasks.GetAllAsync(t => t.Name == "Inspeção de campo").Result.Single();
            Assert.False(task.Synced);
            Assert.DoesNotContain(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());

            session.Do("online", "back");
            // Back online, the refresh icon runs a sync that sends the pending task up.
            session.Tap("icon_refresh_white");
            Assert.Contains(session.Store.Tables["tasks"], t => (string)t["Id"] == task.Id.ToString());
        }

        [Fact]
        public void A_file_answer_without_local_content_is_fetched_from_the_server()
        {
            using var session = new Session();
            // The seeded answer has no local Stream, yet the done task must still show its
            // picture, so the content is fetched from the server.
            Assert.Null(App.Database.FormTaskAnswers.GetAsync("d0000000-0000-0000-0000-000000000002").Result.Stream);

            session.Tap("Histórico");
            var screen = session.Tap("Checklist concluído");

            Assert.Contains("image (picture)", screen);
        }
    
        [Fact]
        public void Videos_and_documents_keep_their_contents_and_restored_files_are_removed_and_added_to()
        {
            using var session = new Session();
            OpenTask(session, "Inspeção agendada");
            session.Do("type 5 Ana");
            // The video and the two PDFs are given distinct bytes, so each upload can be matched
            // to its file.
            session.Answers.Enqueue(DeviceFile("mitadex-clip.mp4", new byte[] { 0, 0, 0, 24, 1, 2, 3 }));
            session.Tap("Enviar Vídeo");
            // Several picked files come back as one string of paths joined by semicolons.
            session.Answers.Enqueue(DeviceFile("mitadex-a.pdf", new byte[] { 37, 80, 68, 70, 1 }) + ";" + DeviceFile("mitadex-b.pdf", new byte[] { 37, 80, 68, 70, 2 }));
            session.Tap("Enviar arquivo");
            var video = Files(session, "Vídeo").Single();
            var documents = Files(session, "Anexos");
            session.Tap("Terminar atividade");

            // Each file name in the answers maps to a FileContents entry that holds that file's
            // bytes as base64.
            Assert.Equal(Convert.ToBase64String(new byte[] { 0, 0, 0, 24, 1, 2, 3 }), session.Store.FileContents[video].Stream);
            Assert.Equal(Convert.ToBase64String(new byte[] { 37, 80, 68, 70, 2 }), session.Store.FileContents[documents[1]].Stream);

            session.Do("back");
            session.Tap("Histórico");
            var screen = session.Tap("Inspeção agendada");
            // In the history view the file buttons and each file's X control are disabled.
            Assert.Contains("button Enviar Imagem (disabled)", screen);
            Assert.Contains("button Capturar Imagem (disabled)", screen);
            // Only the text after the first document's name is searched, so the X that is found
            // belongs to a file row.
            Assert.Contains("button X (disabled)", screen.Substring(screen.IndexOf(documents[0])));

            session.Tap("edit_blue");
            // The control one after the first document's name removes that document and leaves the
            // second.
            session.Do($"tap {session.Number(documents[0]) + 1}");
            Assert.Equal(new[] { documents[1] }, Files(session, "Anexos"));
            session.Answers.Enqueue(DeviceFile("mitadex-c.pdf", new byte[] { 37, 80, 68, 70, 3 }));
            session.Tap("Enviar arquivo");
            var kept = Files(session, "Anexos");
            // A new file is appended after the kept ones, so kept[1] is the new PDF.
            Assert.Equal(documents[1], kept[0]);
            session.Tap("Terminar atividade");

            // The resubmitted server answer lists exactly the kept names, and the new file's
            // content was uploaded.
            Assert.Equal(kept, JsonConvert.DeserializeObject<string[]>((string)ServerAnswer(session, "90000000-0000-0000-0000-000000000021")["Value"]));
            Assert.Equal(Convert.ToBase64String(new byte[] { 37, 80, 68, 70, 3 }), session.Store.FileContents[kept[1]].Stream);
        }

        [Fact]
        public void A_saved_date_and_time_shows_on_the_task_and_popup_pages_and_is_submitted_again_unchanged()
        {
            // The session starts signed out, so the server store can be changed before the first
            // sync reads it.
            using var session = new Session(signIn: false);
            var task = session.Store.Tables["tasks"].Single(t => (string)t["Id"] == "a0000000-0000-0000-0000-000000000006");
            // Task 6, Vistoria bloco B, is switched to a different form and marked Done. Two
            // answers are added directly into the server table below.
            task["FormId"] = "40000000-0000-0000-0000-00000000000a";
            task["Status"] = "Done";
            // The question ids end in 001 and 007. The date-time answer is stored day first and
            // includes seconds.
            foreach (var (question, value) in new[] { ("001", "Ana"), ("007", "16/12/2026 10:45:00") })
                session.Store.Tables["formTaskAnswers"].Add(new JsonObject
                {
                    ["Id"] = Guid.NewGuid().ToString(), ["FormTaskId"] = (string)task["Id"], ["FormQuestionId"] = "90000000-0000-0000-0000-000000000" + question,
                    ["Value"] = value, ["Position"] = 0, ["SectionUniqueId"] = "50000000-0000-0000-0000-000000000001", ["UpdateDate"] = DateTimeOffset.UtcNow
                });
            // Signing in now syncs the changed rows down to the device.
            session.SignIn("ana", "ana123", "mitacampo");

            OpenTask(session, "Vistoria bloco A");
            var popup = session.Tap("Vistoria bloco B");
            Assert.StartsWith("== FormTaskAnswerPopupPage", popup);
            // The stored value is shown split between a date picker and a time picker.
            Assert.Contains("date 16/12/2026", popup);
            Assert.Contains("time 10:45", popup);

            session.Do("back", "back", "back");
            session.Tap("Histórico");
            var screen = session.Tap("Vistoria bloco B");
            Assert.Contains("date 16/12/2026", screen);
            Assert.Contains("time 10:45", screen);
            session.Tap("edit_blue");
            // Resubmitting without changes keeps the task Done on the server and sends the value
            // back as the same string.
            session.Tap("Terminar atividade");

            Assert.Equal("Done", (string)task["Status"]);
            Assert.Equal("16/12/2026 10:45:00", (string)ServerAnswer(session, "90000000-0000-0000-0000-000000000007")["Value"]);
        }

        [Fact]
        public void Submitting_links_the_origin_tree_item_and_a_resubmit_drops_cleared_answers_and_sends_a_replaced_photo()
        {
            using var session = new Session();
            OpenTask(session, "Inspeção agendada");
            session.Do("type 5 Ana", "type 6 Nada a relatar");
            session.Answers.Enqueue(Picture("mitadex-red.png", SkiaSharp.SKColors.Red));
            session.Tap("Enviar Imagem");
            // The control one after Equipamento opens the equipment tree, and tap 2 leads to
            // Bombas.
            session.Do($"tap {session.Number("Equipamento") + 1}", "tap 2");
            session.Tap("Bombas");
            session.Tap("Selecionar");

            Assert.StartsWith("== ActivitiesPage", session.Tap("Terminar atividade"));
            Assert.Equal("Done", App.Database.Tasks.GetAsync(Scheduled).Result.Status);
            // Submitting sets the chosen tree item's FormId to the task's form.
            Assert.Equal(Guid.Parse("40000000-0000-0000-0000-00000000000a"), App.Database.ListTreeItems.GetAllAsync(i => i.Id == "71000000-0000-0000-0000-000000000002").Result.Single().FormId);
            Assert.Equal("Nada a relatar", (string)ServerAnswer(session, "90000000-0000-0000-0000-000000000003")["Value"]);

            session.Do("back");
            session.Tap("Histórico");
            // The switch was never answered, so it shows off in the history view.
            Assert.Contains("switch off (disabled)", session.Tap("Inspeção agendada"));
            session.Tap("edit_blue");
            // The trailing space leaves no text, which clears the answer Nada a relatar.
            session.Do($"type {session.Number("entry \"Nada a relatar\"")} ");
            session.Answers.Enqueue(Picture("mitadex-blue.png", SkiaSharp.SKColors.Blue));
            session.Tap("Enviar Imagem");
            var photo = Files(session, "Foto").Single();
            session.Tap("Terminar atividade");

            var id = Guid.Parse(Scheduled);
            var answers = App.Database.FormTaskAnswers.GetAllAsync(a => a.FormTaskId == id).Result;
            // The cleared answer is gone locally, and the server keeps no live row for it.
            Assert.DoesNotContain(answers, a => a.FormQuestionId == Guid.Parse("90000000-0000-0000-0000-000000000003"));
            Assert.DoesNotContain(session.Store.Tables["formTaskAnswers"], a => (string)a["FormQuestionId"] == "90000000-0000-0000-0000-000000000003" && !(bool)a["IsDeleted"]);
            // The replacement photo's content was uploaded under its new name.
            Assert.True(session.Store.FileContents.ContainsKey(photo));
        }

        [Fact]
        public void Each_repeated_section_keeps_its_place_and_its_own_pictures_when_the_task_is_reopened_and_submitted()
        {
            using var session = new Session();
            OpenFavouriteFormInCampinas(session);
            // The first Itens gets only its picture, the second its text and its picture.
            session.Answers.Enqueue(Picture("mitadex-one.png", SkiaSharp.SKColors.Red));
            // The control after the Foto do item label takes the queued red picture for the first
            // Itens.
            session.Do($"tap {session.Number("Foto do item") + 1}");
            session.Tap("button Repeat");
            // Positions are counted back from the Remove button: three before it is the second
            // copy's text entry, and two before it is that copy's picture control.
            session.Do($"type {session.Number("button Remove") - 3} dois");
            session.Answers.Enqueue(Picture("mitadex-two.png", SkiaSharp.SKColors.Blue));
            session.Do($"tap {session.Number("button Remove") - 2}");
            session.Tap("Terminar atividade");

            var pictures = session.Store.Tables["formTaskAnswers"].Where(a => (string)a["FormQuestionId"] == "90000000-0000-0000-0000-000000000103")
                .Select(a => JsonConvert.DeserializeObject<string[]>((string)a["Value"]).Single()).ToList();
            var contents = pictures.Select(p => session.Store.FileContents[p].Stream).ToList();
            // Two different contents show that each copy uploaded its own picture.
            Assert.Equal(2, contents.Distinct().Count());
            // As on a device that has one picture's answer from the server, without its file: it is
            // fetched, and the other keeps the file it has.
            var name = pictures[1];
            // Finds the second picture's answer by its file name in Value and clears its local
            // Stream.
            var fetched = App.Database.FormTaskAnswers.GetAllAsync(a => a.Value.Contains(name)).Result.Single();
            fetched.Stream = null;
            App.Database.FormTaskAnswers.UpdateAsync(fetched).Wait();

            session.Do("back");
            session.Tap("Histórico");
            var screen = session.Tap("Inspeção de campo");
            // In the history view the first copy's picture comes before the second copy's text, so
            // the copies keep their order.
            Assert.True(screen.IndexOf("image (picture)") < screen.IndexOf("entry \"dois\""));
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("image (picture)")));
            session.Tap("edit_blue");
            session.Tap("Terminar atividade");

            // After reopening and resubmitting, each file name still maps to the content that was
            // uploaded first, including the picture that was fetched.
            Assert.Equal(contents, pictures.Select(p => session.Store.FileContents[p].Stream));
        }
    }
}
