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
            Assert.Equal("ana", session.ViewModel<LoginViewModel>().Login);
        }
    }
}
