/*
 * Runs a branching questionnaire loaded from the "questions" query, in which each answer names the
 * next question. Question views are built lazily and cached by id. The answered views are kept in
 * order as a stack that is cut back when an earlier question is answered again. On iOS each later
 * question is pushed as its own QuizPage, while other platforms fade questions in place. Reaching
 * "finish" saves the non-blank answers and returns to the home page.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;


using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;

using TalraVio.views;

using TalraVio.ui;

namespace TalraVio.pages {
	public class QuizPage : BasePage {
		private Questions questionData;

		private AbsoluteLayout quizViewer;
		private QuizView currentQuestion;

		/// <summary>
		/// One QuizView per question id, built by GetQuestionView; OnNavigateBack replaces an entry
		/// with a fresh view.
		/// </summary>
		private Dictionary<string, QuizView> questionViews = new Dictionary<string, QuizView>();

		/// <summary>
		/// Answered question views in order; the last one is the most recently answered.
		/// </summary>
		private List<QuizView> questionsAnswered = new List<QuizView>();

		public QuizPage() {
			this.Header.IsVisible = false;

			this.quizViewer = new AbsoluteLayout ();

			DatabaseService.Instance.Query<Questions>("questions", (result, hasErrors) => {
				// Without questions there is no quiz: back to the page that opened it.
				if (hasErrors || result == null || result.QuestionList == null) {
					Device.BeginInvokeOnMainThread(() => { Navigation.PopAsync(); });
					return;
				}

				questionData = result;

				foreach (var kvp in questionData.QuestionList) {
					// Each question stores its own dictionary key, which FinishQuiz uses as the
					// answer key and OnNavigateBack as the cache key.
					kvp.Value.QuestionId = kvp.Key;
				}

				Device.BeginInvokeOnMainThread(() => { FinishLoading(); });
			});
		}

		/// <summary>
		/// Used on iOS to host a single question on a pushed page, so the native back navigation
		/// returns to the previous one.
		/// </summary>
		private QuizPage(QuizView question) {
			this.Header.IsVisible = false;

			quizViewer = new AbsoluteLayout ();
			quizViewer.Children.Add (question);

			AbsoluteLayout.SetLayoutBounds (question, new Rectangle (0.5, 0.5, 1, 1));
			AbsoluteLayout.SetLayoutFlags (question, AbsoluteLayoutFlags.All);

			currentQuestion = question;
			CurrentView = quizViewer;
		}

		private async void FinishLoading () {
			await this.SetCurrentView (quizViewer);
			await this.ShowQuestion (null, questionData.FirstQuestion);
		}

		private QuizView GetQuestionView (string viewName) {
			if (!questionViews.ContainsKey (viewName)) {
				QuestionItem questionItem = questionData.QuestionList [viewName];
				questionViews.Add (viewName, new QuizView (this, questionItem));
			}

			return questionViews[viewName];
		}

		public async Task FinishQuiz() {

			var userAnswers = new Dictionary<string, string>();

			// Only non-blank answers are saved, keyed by question id.
			foreach (QuizView quizView in questionsAnswered) {
				if (!string.IsNullOrWhiteSpace (quizView.SelectedValue)) {
					userAnswers.Add (quizView.Question.QuestionId, quizView.SelectedValue);
				}
			}

			Session.SaveUserAnswers(userAnswers);

			var app = Application.Current;
			var mainPage = app.MainPage as MainPage;

			// When the quiz is the app's root page there is nothing to pop back to, so a new
			// MainPage around a fresh HomePage replaces it.
			if ((mainPage != null) && (mainPage.RootPage is QuizPage)) {
				MainPage home = new MainPage (new HomePage ());
				app.MainPage = home;
			} else {
				HomePage.Reload();
				await this.Navigation.PopToRootAsync ();
			}
		}

		public async Task ShowQuestion(QuizView view, string viewName) {
			// unwind the stack from the current question.
			for (int i = questionsAnswered.Count - 1; i >= 0; i--) {
				if (questionsAnswered [i] == view) {
					questionsAnswered.RemoveRange (i, questionsAnswered.Count - i);
					break;
				}
			}

			// add this question
			if (view != null) {
				questionsAnswered.Add (view);
			}


			// The name "finish" ends the quiz instead of naming a question.
			if (viewName == "finish") {
				await this.FinishQuiz ();
				return;
			}

			QuizView newQuestionView = GetQuestionView (viewName);

			// On iOS each later question gets its own page; the first question (view null) and
			// other platforms animate in place.
			if (Device.RuntimePlatform == Device.iOS && view != null) {
				QuizPage page = new QuizPage (newQuestionView);
				await Navigation.PushAsync (page);
			} else {
				await ShowQuestionViewAnimated (newQuestionView);
			}
		}

		private async Task ShowQuestionViewAnimated(QuizView view) {
			// animate the transition
			if (currentQuestion != null) {
				await currentQuestion.FadeTo (0);
				quizViewer.Children.Remove (currentQuestion);
			}

			quizViewer.Children.Add (view);

			AbsoluteLayout.SetLayoutBounds (view, new Rectangle (0.5, 0.5, 1, 1));
			AbsoluteLayout.SetLayoutFlags (view, AbsoluteLayoutFlags.All);

			view.Opacity = 0;
			currentQuestion = view;

			await view.FadeTo (1);
		}

		public override bool OnNavigateBack() {
			// On Android, back steps to the previous question in place. The last answered view is
			// dropped, a new view for the same question replaces the cached one, and false is
			// returned.
			if (Device.RuntimePlatform == Device.Android && questionsAnswered.Count > 0) {
				QuizView current = questionsAnswered [questionsAnswered.Count - 1];
				questionsAnswered.Remove (current);

				QuestionItem questionItem = current.Question;
				QuizView newView = new QuizView (this, questionItem);

				questionViews[questionItem.QuestionId] = newView;

				Device.BeginInvokeOnMainThread (async () => {
					await ShowQuestionViewAnimated(newView);
				});

				return false;
			}

			return base.OnNavigateBack ();
		}
	}
}
