/*
 * Plain data holders for quiz content: Questions names a FirstQuestion and maps keys to
 * QuestionItem entries, and each item carries its title, icon, text, question and an array of
 * QuestionButton choices with text, value, colour and action strings.
 */
using System;
using System.Collections.Generic;

namespace TalraVio.core.models
{
	public class Questions
	{
		public string FirstQuestion {
			get;
			set;
		}
		public Dictionary<string, QuestionItem> QuestionList {
			get;
			set;
		}
	}

	public class QuestionItem
	{
		public string QuestionId {
			get;
			set;
		}
		public string Title {
			get;
			set;
		}
		public string Icon {
			get;
			set;
		}
		public string Text {
			get;
			set;
		}
		public string Question {
			get;
			set;
		}
		public QuestionButton[] Buttons { 
			get;
			set;
		}
	}

	public class QuestionButton
	{
		public string Text {
			get;
			set;
		}
		public string Value {
			get;
			set;
		}
		public string Color {
			get;
			set;
		}
		public string Action {
			get;
			set;
		}
	}
}
