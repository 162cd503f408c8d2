/*
 * Drives the app through a Session and checks the screen text it returns for each list page: open
 * tasks with paging and search, the filter page, history with its advanced filter, favourite forms
 * and the ad-hoc form list. Each screen starts with "== PageName", so a test can tell which page
 * is open. Task rows are counted as the lines containing "] >". Searches are typed and then read
 * back through Wait, because their results do not appear in the screen returned by the typing
 * itself. Each test disposes its own Session through using, so no test depends on another.
 */
using System;
using System.Linq;
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>Task lists, history, favourites, filters and the ad-hoc forms list.</summary>
    public class ListTests
    {
        [Fact]
        public void My_activities_lists_the_open_tasks_with_late_ones_searches_and_opens_a_task()
        {
            using var session = new Session();

            var screen = session.Tap("Minhas atividades");
            // Only lines that start with "[" and contain "] >" count as task rows. Six are open
            // for the signed-in user, so the completed checklist and the other user's checklist
            // must both be absent.
            Assert.Equal(6, screen.Split('\n').Count(l => l.TrimStart().StartsWith("[") && l.Contains("] >")));
            Assert.DoesNotContain("Checklist concluído", screen);
            Assert.DoesNotContain("Checklist do Bruno", screen);
            // The search starts at the late checklist's row, so "Late" has to appear on that row
            // or on a later one.
            Assert.Contains("Late", screen.Substring(screen.IndexOf("Checklist atrasado")));

            // The typed text goes into field 1, the list's search box. The wait lets the filtered
            // list replace the full one before the checks.
            session.Do("type 1 Vistoria");
            screen = session.Wait(2500);
            Assert.Contains("Vistoria bloco A", screen);
            Assert.DoesNotContain("Checklist semanal", screen);

            // Tapping a row by its text opens that task's answer page.
            Assert.StartsWith("== FormTaskAnswerPage", session.Tap("Vistoria bloco A"));
        }

        [Fact]
        public void My_activities_pages_ten_tasks_at_a_time()
        {
            using var session = new Session();
            // Adds eight open tasks for the signed-in user, scheduled five days ahead. With the
            // six seeded open tasks there are 14, which is more than one ten-row page holds.
            var tasks = Enumerable.Range(0, 8).Select(i => new Task { Id = Guid.NewGuid(), Name = $"Extra {i}", Status = "Open", ScheduleDate = DateTime.Now.AddDays(5), UserId = AppSettingsHelper.UserId, LocationId = "30000000-0000-0000-0000-000000000003" }).ToList();
            // The tasks go straight into the local database before the list is opened, so the
            // first load already sees them.
            App.Database.Tasks.InsertAllAsync(tasks).Wait();

            var screen = session.Tap("Minhas atividades");
            // The first page holds 10 rows, and the "Ver mais" button shows that more remain.
            Assert.Equal(10, screen.Split('\n').Count(l => l.Contains("] >")));
            Assert.Contains("Ver mais", screen);
            // Newest first across the pages: the first page holds the eight new tasks.
            Assert.All(tasks, t => Assert.Contains(t.Name, screen));

            // "Ver mais" appends the next page: 10 + 4 = 14 rows. No rows remain, so the button is
            // gone.
            screen = session.Tap("Ver mais");
            Assert.Equal(14, screen.Split('\n').Count(l => l.Contains("] >")));
            Assert.DoesNotContain("Ver mais", screen);

            // Back from a task, the list starts again from its first page.
            session.Tap("Extra 7");
            // Element 1 leads back from the task page to the list.
            screen = session.Do("tap 1");
            Assert.Equal(10, screen.Split('\n').Count(l => l.Contains("] >")));
            // After the reset to 10 rows, the second page still loads the remaining four.
            Assert.Equal(14, session.Tap("Ver mais").Split('\n').Count(l => l.Contains("] >")));
        }

        [Fact]
        public void The_filter_page_applies_status_and_location_clears_them_and_closes_unchanged()
        {
            using var session = new Session();
            session.Tap("Minhas atividades");

            // A search that finds a location and one below it shows that location once.
            session.Tap("icon_awesome_filter");
            // Element 3 opens the location picker. Two searches run in turn, so the check is made
            // on the second result list.
            session.Do("tap 3", "type 1 x");
            session.Wait(2500);
            session.Do("type 1 a");
            Assert.Single(session.Wait(2500).Split('\n'), l => l.Trim() == "Brasil");
            session.Do("back");

            // Picks option 1 of element 5, the status picker. It is applied with OK, and the
            // result keeps the late checklist and drops the weekly one.
            session.Do("pick 5 1");
            var screen = session.Tap("button OK");
            Assert.StartsWith("== ActivitiesPage", screen);
            Assert.Contains("Checklist atrasado", screen);
            Assert.DoesNotContain("Checklist semanal", screen);

            session.Tap("icon_awesome_filter");
            // "button X" clears every filter, so the weekly checklist is back.
            screen = session.Tap("button X");
            Assert.Contains("Checklist semanal", screen);

            session.Tap("icon_awesome_filter");
            // This tap sequence in the location picker chooses a place whose tasks include the
            // block A inspection. The sequence at the next filter skips one step, chooses another
            // place and hides that inspection.
            session.Do("tap 3", "tap 2", "tap 3", "tap 4");
            session.Tap("Selecionar");
            screen = session.Tap("button OK");
            Assert.Contains("Vistoria bloco A", screen);
            session.Tap("icon_awesome_filter");
            session.Do("tap 3", "tap 2", "tap 4");
            session.Tap("Selecionar");
            screen = session.Tap("button OK");
            Assert.DoesNotContain("Vistoria bloco A", screen);

            session.Tap("icon_awesome_filter");
            // The close icon leaves without applying anything, so the last applied location filter
            // still hides the inspection.
            screen = session.Tap("icon_material_close");
            Assert.DoesNotContain("Vistoria bloco A", screen);
        }

        [Fact]
        public void History_lists_all_tasks_and_its_advanced_filter_narrows_them_by_an_answer()
        {
            using var session = new Session();
            // Unlike the open-task list, history also shows the completed task and the other
            // user's task.
            var screen = session.Tap("Histórico");
            Assert.Contains("Checklist concluído", screen);
            Assert.Contains("Checklist do Bruno", screen);

            // Opens the filter in advanced mode and chooses the form and question a done task answered.
            void ChooseTheExtinguisherQuestion()
            {
                // In advanced mode, element 7 opens the form picker and element 9 opens the
                // question picker. Each choice is confirmed with "Selecionar".
                session.Tap("icon_awesome_filter");
                session.Tap("Filtro avançado");
                session.Do("tap 7");
                session.Tap("Checklist de segurança");
                session.Tap("Selecionar");
                session.Do("tap 9");
                session.Tap("Extintor verificado");
                session.Tap("Selecionar");
            }

            ChooseTheExtinguisherQuestion();
            // Element 11 is the answer field. Only tasks whose answer to the chosen question
            // matches "Sim" stay in the list.
            session.Do("type 11 Sim");
            screen = session.Tap("button OK");

            Assert.StartsWith("== HistoryPage", screen);
            // While a filter is active, the filter icon switches to its blue variant.
            Assert.Contains("icon_awesome_filter_blue", screen);
            Assert.Contains("Checklist concluído", screen);
            Assert.DoesNotContain("Checklist semanal", screen);

            // Another form drops the question chosen for the first one.
            ChooseTheExtinguisherQuestion();
            // Choosing the other form discards the question that was picked for the first form.
            // The filter then matches by form alone, and only the field-inspection task remains.
            session.Do("tap 7");
            session.Tap("Inspeção de campo");
            session.Tap("Selecionar");
            screen = session.Tap("button OK");
            Assert.Contains("Inspeção agendada", screen);
            Assert.DoesNotContain("Checklist concluído", screen);

            // Leaving history resets the shared FilterHelper state, so the next list opens
            // unfiltered.
            session.Do("back");
            Assert.False(FilterHelper.IsFiltered);
            Assert.Null(FilterHelper.FormID);
        }

        [Fact]
        public void The_advanced_filter_searches_a_tree_answer_among_the_items_that_done_tasks_linked()
        {
            using var session = new Session();
            session.Tap("Minhas atividades");
            session.Tap("Inspeção agendada");
            // Number finds the element labelled "Equipamento", and the element after it opens that
            // question's tree. Finishing the task then stores a done task linked to the "Bombas"
            // item.
            session.Do("type 5 Ana", $"tap {session.Number("Equipamento") + 1}", "tap 2");
            session.Tap("Bombas");
            session.Tap("Selecionar");
            session.Tap("Terminar atividade");

            session.Do("back");
            session.Tap("Histórico");
            session.Tap("icon_awesome_filter");
            session.Tap("Filtro avançado");
            session.Do("tap 7");
            session.Tap("Inspeção de campo");
            session.Tap("Selecionar");
            session.Do("tap 9");
            session.Tap("Equipamento");
            session.Tap("Selecionar");
            // Element 11 becomes a tree search for the chosen question. It offers only the items
            // that done tasks linked, so "Bom" has to find "Bombas".
            session.Do("tap 11");
            session.Wait(2500);
            session.Do("type 1 Bom");

            Assert.Contains("Bombas", session.Wait(2500));
            session.Do("back", "back", "back");
        }

        [Fact]
        public void Favourite_forms_show_their_location_path_and_open_the_form()
        {
            using var session = new Session();

            var screen = session.Tap("Formulários favoritos");
            Assert.Contains("Inspeção de campo", screen);
            // Each favourite shows its location path joined with " | ". The absence of "... |"
            // checks that the path is not shortened.
            Assert.Contains("Brasil | São Paulo", screen);
            Assert.DoesNotContain("... |", screen);
            session.Do("type 1 nada");
            Assert.DoesNotContain("Inspeção de campo", session.Wait(1500));
            // Lowercase "inspe" still matches, so the search does not depend on letter case.
            session.Do("type 1 inspe");
            Assert.Contains("Inspeção de campo", session.Wait(1500));

            // Element 2 is the first remaining favourite, and tapping it opens that form.
            Assert.StartsWith("== FormPage", session.Do("tap 2"));
        }

        [Fact]
        public void New_ad_hoc_lists_the_active_ad_hoc_forms_searches_closes_and_opens_one()
        {
            using var session = new Session();
            // On the dashboard, element 1 is the new ad-hoc tile. Only active ad-hoc forms are
            // listed, so the safety checklist is left out.
            var screen = session.Do("tap 1");
            Assert.StartsWith("== FormAdHocsPage", screen);
            Assert.Contains("Inspeção de campo", screen);
            Assert.DoesNotContain("Checklist de segurança", screen);

            session.Tap("icon_search");
            // The search box is found by its label with Number rather than by a fixed position.
            session.Do($"type {session.Number("search \"")} nada");
            Assert.DoesNotContain("Inspeção de campo", session.Wait(1500));
            // The close icon leaves the list and goes straight back to the dashboard.
            Assert.StartsWith("== DashboardPage", session.Tap("icon_material_close"));

            session.Do("tap 1");
            Assert.StartsWith("== FormPage", session.Tap("Inspeção de campo"));
        }
    }
}
