/*
 * Shows one quiz question: a title, an image, optional body text, an optional question line and
 * one or two answer buttons. The constructor builds the controls and fills them through
 * LoadQuestion. A click records that button's Value as SelectedValue, then passes this view and
 * the button's Action to the owning QuizPage's ShowQuestion.
 */
using System.Threading.Tasks;
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.pages;
using TalraVio.ui;
using Xamarin.Forms;
using Label = TalraVio.ui.Label;
using Button = TalraVio.ui.Button;

namespace TalraVio.views
{
    public class QuizView : StackLayout
    {
        public QuizImage boxQuestionImage;
        public Label lblTitle;
        public Label lblText;
        public Label lblQuestion;
        public Button btnAnswer1;
        public Button btnAnswer2;

        QuizPage page;
        QuestionItem question;
        /// <summary>
        /// Stays null until an answer button is clicked.
        /// </summary>
        string selectedValue;

        public QuestionItem Question { get { return question; } }
        public string SelectedValue { get { return selectedValue; } }

        public QuizView(QuizPage page, QuestionItem question)
        {
            this.question = question;
            this.page = page;

            lblTitle = new Label {
                LabelType = LabelType.Title,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Children.Add(lblTitle);

            boxQuestionImage = new QuizImage();
            // A question without an Icon shows the "render_intro" image.
            boxQuestionImage.Source = question.Icon ?? "render_intro";
            Children.Add(boxQuestionImage);

            lblText = new Label {
                LabelType = LabelType.Regular,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Children.Add(lblText);

            lblQuestion = new Label {
                LabelType = LabelType.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Children.Add(lblQuestion);

            var stack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = 10
            };
            Children.Add(stack);

            btnAnswer1 = new Button{ TextColor = Button.Green, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
            stack.Children.Add(btnAnswer1);
            btnAnswer2 = new Button{ TextColor = Button.Blue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
            stack.Children.Add(btnAnswer2);

            btnAnswer1.Clicked += BtnAnswer1_Clicked;
            btnAnswer2.Clicked += BtnAnswer2_Clicked;

            LoadQuestion();
        }

        private void LoadQuestion()
        {
            lblTitle.Text = question.Title;

            // Text and Question are both formatted at lblText's font size, and each label is
            // hidden when its source string is null or empty.
            lblText.FormattedText = TalraVio.core.Util.GetFormatted(question.Text, lblText.FontSize);
            lblText.IsVisible = (! string.IsNullOrEmpty(question.Text));

            lblQuestion.FormattedText = TalraVio.core.Util.GetFormatted(question.Question, lblText.FontSize);
            lblQuestion.IsVisible = (! string.IsNullOrEmpty(question.Question));

            // Buttons must hold at least one entry, or this indexing throws. With only one entry
            // the second button is hidden, so index 1 is never requested.
            var button1 = question.Buttons[0];
            btnAnswer1.Text = button1.Text;

            if (question.Buttons.Length < 2)
            {
                btnAnswer2.IsVisible = false;
            }
            else
            {
                var button2 = question.Buttons[1];
                btnAnswer2.Text = button2.Text;
            }
        }

        /// <summary>
        /// idx 0 or 1 matches the clicked button. selectedValue is set before ShowQuestion is
        /// awaited, so SelectedValue already holds the answer while that call runs.
        /// </summary>
        async private Task SetAnswer(int idx)
        {
            QuestionButton button = question.Buttons[idx];
            selectedValue = button.Value;
            await page.ShowQuestion(this, button.Action);
        }

        private async void BtnAnswer1_Clicked(object sender, System.EventArgs e)
        {
            await SetAnswer(0);
        }

        private async void BtnAnswer2_Clicked(object sender, System.EventArgs e)
        {
            await SetAnswer(1);
        }

    }
}
