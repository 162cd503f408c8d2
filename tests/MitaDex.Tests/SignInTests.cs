/*
 * Covers the path into and out of the app: field checks on the login page, online and offline
 * sign-in, sync at sign-in and at reopening, sign-out, the dashboard and the menu. A Session made
 * with signIn: false starts on the login page, while the default one signs in first and starts on
 * the dashboard. Assertions read AppSettingsHelper for the stored session, App.Database for local
 * rows and session.Store.Tables for what the server holds. Tokens with a negative lifetime issue
 * already expired tokens, which is how the expiry paths are reached.
 */
using System;
using System.Linq;
using MitaDex.Helpers;
using MitaDex.ViewModels.Pages;
using StandIns.Server;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>Start, sign in, dashboard, sync and sign out, on the phone against the server stand-in.</summary>
    public class SignInTests
    {
        [Fact]
        public void Signing_in_stores_the_session_syncs_and_opens_the_dashboard()
        {
            using var session = new Session();

            Assert.StartsWith("== DashboardPage", session.Last);
            // The stored user id and location id are the signed-in user's ids in the seeded server
            // data.
            Assert.Equal("20000000-0000-0000-0000-000000000001", AppSettingsHelper.UserId);
            Assert.Equal("30000000-0000-0000-0000-000000000002", AppSettingsHelper.UserCompanyLocationId);
            Assert.False(AppSettingsHelper.AuthToken.IsTokenExpired());
            // The sync brings down all eight tasks, including ones that the open-task list hides.
            Assert.Equal(8, App.Database.Tasks.CountAsync().Result);
            // Kept for the offline sign-in as a salted hash, not as typed.
            Assert.DoesNotContain("ana123", App.Database.Users.GetAsync(AppSettingsHelper.UserId).Result.Password);
        }

        [Fact]
        public void Each_empty_field_and_wrong_credentials_get_their_own_alert()
        {
            using var session = new Session(signIn: false);

            // Element 4 is the sign-in button. Each tap after filling one more field reports the
            // next empty field, in the order login, password, company.
            Assert.Contains("Informe o e-mail ou usuário.", session.Do("tap 4"));
            Assert.Contains("Informe a senha.", session.Do("type 1 ana", "tap 4"));
            Assert.Contains("Informe a empresa.", session.Do("type 2 ana123", "tap 4"));
            Assert.Contains("Usuário, senha ou empresa inválidos.", session.SignIn("ana", "wrong", "mitacampo"));
            // A refused sign-in keeps the login page open.
            Assert.StartsWith("== LoginPage", session.Last);
        }

        [Fact]
        public void Offline_sign_in_checks_the_stored_tenant_user_and_password()
        {
            using var session = new Session();
            // The user signs out after a forced sync and then the network is cut. From then on,
            // sign-in can only be checked against the tenant, users and password hashes stored on
            // the device.
            session.Do("menu"); session.Tap("Forçar sincronização");
            session.Do("menu"); session.Tap("Sair");
            session.Do("offline");

            Assert.Contains("Empresa não encontrada", session.SignIn("ana", "ana123", "other"));
            Assert.Contains("Usuário não encontrado", session.SignIn("carla", "ana123", "mitacampo"));
            Assert.Contains("Usuário, senha ou empresa inválidos.", session.SignIn("ana", "wrong", "mitacampo"));
            // A user of the company who never signed in here has no stored password.
            Assert.Contains("Usuário, senha ou empresa inválidos.", session.SignIn("bruno", "bruno123", "mitacampo"));
            // Offline, an e-mail address and a user name both sign in the same stored user.
            Assert.StartsWith("== DashboardPage", session.SignIn("ana@mitacampo.example", "ana123", "mitacampo"));
            session.Do("menu"); session.Tap("Sair");
            Assert.StartsWith("== DashboardPage", session.SignIn("ana", "ana123", "mitacampo"));
        }

        [Fact]
        public void Work_done_offline_reaches_the_server_at_the_next_sign_in()
        {
            using var session = new Session();
            // The task is answered and finished while offline, so it stays unsynced until the
            // later online sign-in.
            session.Do("offline");
            session.Tap("Minhas atividades");
            session.Tap("Checklist mensal");
            session.Do("type 5 Sim");
            session.Tap("Terminar atividade");
            session.Do("back", "menu");
            session.Tap("Sair");
            session.Do("online");

            session.SignIn("ana", "ana123", "mitacampo");

            // After sign-in, the local row is Done and flagged as synced, and the server's row
            // shows the same status.
            var task = App.Database.Tasks.GetAsync("a0000000-0000-0000-0000-000000000002").Result;
            Assert.Equal("Done", task.Status);
            Assert.True(task.Synced);
            Assert.Equal("Done", (string)session.Store.Tables["tasks"].Single(t => (string)t["Id"] == "a0000000-0000-0000-0000-000000000002")["Status"]);
        }

        [Fact]
        public void Signing_out_clears_the_token_and_shows_the_login_page()
        {
            using var session = new Session();

            session.Do("menu");
            var screen = session.Tap("Sair");

            Assert.StartsWith("== LoginPage", screen);
            // Signing out leaves the token as an empty string, not null.
            Assert.Equal("", AppSettingsHelper.AuthToken);
        }

        [Fact]
        public void Another_user_signing_in_clears_the_local_tables()
        {
            using var session = new Session();
            // This topic exists only on the device. When a different user signs in, the local
            // tables are cleared and the topic disappears.
            App.Database.Topics.InsertAsync(new Data.Entities.Topic { Id = Guid.NewGuid(), Name = "Local only" }).Wait();
            session.Do("menu"); session.Tap("Sair");

            session.SignIn("bruno", "bruno123", "mitacampo");

            Assert.DoesNotContain(App.Database.Topics.GetAllAsync().Result, t => t.Name == "Local only");
            Assert.Equal("20000000-0000-0000-0000-000000000002", AppSettingsHelper.UserId);
        }

        [Fact]
        public void Reopening_with_a_valid_token_syncs_and_opens_the_dashboard_and_with_an_expired_one_the_login()
        {
            using var session = new Session();
            // The server row is renamed with an UpdateDate one minute ahead, so it counts as newer
            // than the last sync and comes down at restart.
            session.Store.Tables["topics"][0]["Name"] = "Renamed on the server";
            session.Store.Tables["topics"][0]["UpdateDate"] = DateTimeOffset.UtcNow.AddMinutes(1);

            session.Restart();
            Assert.StartsWith("== DashboardPage", session.Screen());
            Assert.Equal("Renamed on the server", App.Database.Topics.GetAllAsync().Result.Single().Name);

            // A token with a five-minute negative lifetime is already expired, so the restarted
            // app must go back to the login page.
            AppSettingsHelper.AuthToken = new Tokens(TimeSpan.FromMinutes(-5)).Issue(AppSettingsHelper.UserId, "t", DateTimeOffset.UtcNow);
            session.Restart();
            Assert.StartsWith("== LoginPage", session.Screen());
        }

        [Fact]
        public void The_forgot_password_link_opens_its_address()
        {
            using var session = new Session(signIn: false);

            // Element 5 is the forgot-password link, which hands its address to the launcher.
            Assert.Contains("[launcher opens] https://portal.example/user/send-reset-password", session.Do("tap 5"));
        }

        [Fact]
        public void The_dashboard_greets_the_user_and_its_tiles_open_their_pages()
        {
            using var session = new Session();

            var menu = session.Do("menu");
            Assert.Contains("Olá, ana", menu);
            // The menu shows today's date in dd/MM/yyyy, because the sign-in that the Session
            // performed also synced.
            Assert.Contains("Última sincronização: " + DateTime.Now.ToString("dd/MM/yyyy"), menu);
            session.Do("back");
            Assert.StartsWith("== ActivitiesPage", session.Tap("Minhas atividades"));
            session.Do("back");
            Assert.StartsWith("== HistoryPage", session.Tap("Histórico"));
            session.Do("back");
            Assert.StartsWith("== FavoritesPage", session.Tap("Formulários favoritos"));
            session.Do("back");
            Assert.StartsWith("== FormAdHocsPage", session.Do("tap 1"));
        }

        [Fact]
        public void Sync_and_force_sync_need_the_network()
        {
            using var session = new Session();

            session.Do("offline");
            // Without the network, the refresh icon and the forced sync both stop with the same
            // connection alert.
            Assert.Contains("Sem conexão com a internet.", session.Tap("icon_refresh_white"));
            session.Do("menu");
            Assert.Contains("Sem conexão com a internet.", session.Tap("Forçar sincronização"));
        }
    }
}
