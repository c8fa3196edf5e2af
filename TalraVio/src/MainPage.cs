/*
 * Navigation root that keeps the page it was built with, so HomePage.Current and
 * QuizPage.FinishQuiz can inspect it.
 */
using Xamarin.Forms;

using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;

using TalraVio.ui;
using TalraVio.pages;

namespace TalraVio {
	public class MainPage : NavigationPage {
		private Page rootPage;
		public Page RootPage {
			get { return rootPage; }
		}

		public MainPage (Page root) : base(root) {
			this.rootPage = root;
		}
	}
}
