using Xunit;

namespace TalraVio.Tests {
	public class JobTests {
		[Fact]
		public void StartShowsTheHomeScreenWithItsTextsAndThreeSignInChoices () {
			using (var phone = new Phone ()) {
				var screen = phone.Start ();

				Assert.Contains ("analytics: HomeView {}", screen);
				Assert.Contains ("== Início ==", screen);
				Assert.Contains ("TV Digital na sua cidade", screen);
				Assert.Contains ("Veja o canal da sua cidade e se o sinal digital já chegou.", screen);
				Assert.Contains ("Entre para guardar a sua cidade e as suas respostas.", screen);
				Assert.Contains ("1. [Entrar com e-mail]", screen);
				Assert.Contains ("2. [Entrar com Facebook]", screen);
				Assert.Contains ("3. [Continuar sem cadastro]", screen);
			}
		}
	}
}
