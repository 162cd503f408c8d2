/*
 * Checks how the app starts: with no token it opens the login page, whose fields are bound to
 * LoginViewModel, and a database file it cannot open leads to an error alert.
 */
using MitaDex.ViewModels.Pages;
using Xunit;

namespace MitaDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_app_starts_on_the_login_page_without_a_token()
        {
            using var session = new Session(signIn: false);

            var screen = session.Screen();

            Assert.StartsWith("== LoginPage", screen);
            Assert.Contains("button Entrar", screen);
            session.Do("type 1 ana");
            // Text typed into field 1 reaches LoginViewModel.Login.
            Assert.Equal("ana", session.ViewModel<LoginViewModel>().Login);
        }

        [Fact]
        public void A_store_that_cannot_be_opened_shows_an_error_at_start()
        {
            // The app is not started yet, so the file can be overwritten before the first open,
            // which happens in Restart.
            using var session = new Session(signIn: false, start: false);
            System.IO.File.WriteAllText(Resources.Constants.DatabasePath, "not a database, written over by accident");

            session.Restart();

            Assert.Contains("Ocorreu um erro. Tente novamente.", session.Last);
        }
    }
}
