/*
 * Shows a multiple-choice question through the quiz UI, grades the player's pick, records the
 * result and sends the flow to the block tied to the chosen answer. OnEnter looks up evaluation
 * data by the quiz id. When data is found, it builds a deep copy whose question, answer texts and
 * correct answer come from that data. Otherwise it writes fixed text into the serialized quiz
 * itself. The UI calls ClickAnswer with the chosen index, which records right or wrong and starts
 * PlayAnimation, which shows the result, closes the UI, sets the answer's block and only then
 * continues.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Fungus;
using GARRETRA.Data;
using DG.Tweening;
using Newtonsoft.Json;

namespace GARRETRA.PAC
{
	[CommandInfo( "PointAndClick", "Quiz", "Display Quiz")]
	public class QuizCommand : Command
	{

		#region INTERNAL_CLASS
		/// <summary>
		/// Inspector-editable quiz definition; only the id, the answer list and the correct answer
		/// are serialized, while the question text is filled in at run time.
		/// </summary>
		[System.Serializable]
		public class Quiz
		{

			/// <summary>
			/// Values stand for answer indexes 0 to 3, so the index passed back by the UI is
			/// compared with the enum's numeric value.
			/// </summary>
			public enum Answer
			{
				A, B, C, D
			}

			[SerializeField]
			protected string _id;

			[SerializeField]
			protected QuizAnswer[] _answerList;

			protected string _question = string.Empty;

			[SerializeField]
			protected Quiz.Answer _corretAnswer = Quiz.Answer.A;

			public Quiz()
			{ }

			/// <summary>
			/// Deep copy: each answer is recreated, so text written to the copy leaves the
			/// serialized answers unchanged.
			/// </summary>
			public Quiz(Quiz other)
			{
				_id = other.Id;
				_question = other.Question;

				_answerList = new QuizAnswer[other.AnswerList.Length];
				for (int i = 0; i < _answerList.Length; i++)
				{
					_answerList[i] = new QuizAnswer(other.AnswerList[i]);
				}

				_corretAnswer = other.CorretAnswer;
			}

			public string Id
			{
				get { return _id; }
				set
				{
					_id = value;
				}
			}

			public QuizAnswer[] AnswerList
			{
				get { return _answerList; }
				set
				{
					_answerList = value;
				}
			}

			public string Question
			{
				get { return _question; }
				set
				{
					_question = value;
				}
			}

			public Quiz.Answer CorretAnswer
			{
				get { return _corretAnswer; }
				set
				{
					_corretAnswer = value;
				}
			}
		}

		[System.Serializable]
		public class QuizAnswer
		{
			protected string _text;

			[SerializeField, BlockName]
			protected string _block;

			public QuizAnswer()
			{ }

			public QuizAnswer(QuizAnswer other)
			{
				_text = other.Text;
				_block = other.Block;
			}

			public string Text
			{
				get { return _text; }
				set
				{
					_text = value;
				}
			}

			public string Block
			{
				get { return _block; }
				set
				{
					_block = value;
				}
			}
		}
		#endregion

		public Quiz quiz;

		/// <summary>
		/// Set only when evaluation data exists; ClickAnswer and PlayAnimation use it in place of
		/// quiz whenever it is not null.
		/// </summary>
		Quiz _quizClonned;

		public override void OnEnter()
		{
			Quiz q = null;
			var e = GameData.Instance.TempProgress.ArcData.GetEvaluation(quiz.Id);

			if (e != null)
			{
				_quizClonned = new Quiz(quiz);

				_quizClonned.Question = e.Question;

				// Copies only as many texts as both arrays hold; for example, 3 texts against 4
				// answers fill indexes 0 to 2 and leave the fourth answer with its copied text.
				for (int i = Mathf.Min(e.Answers.Length, _quizClonned.AnswerList.Length) - 1; i >= 0; i--)
				{
					_quizClonned.AnswerList[i].Text = e.Answers[i];
				}

				// The stored number is cast to the enum by value, so 2 becomes C.
				_quizClonned.CorretAnswer = (Quiz.Answer)e.Answer;

				q = _quizClonned;
			}
			else
			{
				quiz.Question = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis";

				for (int i = 0; i < quiz.AnswerList.Length; i++)
				{
					quiz.AnswerList[i].Text = "Lorem ipsum dolor sit amet";
				}

				q = quiz;
			}

			UIPACManager.Instance.Quiz.Open(q, ClickAnswer);
		}

		void OnDestroy()
		{
			quiz = null;
			_quizClonned = null;
		}

		public override string GetSummary()
		{
			if (quiz == null)
				return string.Empty;

			return string.Format("Question : \"{0}\"", quiz.Id);
		}

		public override Color GetButtonColor()
		{
			return new Color32(248, 165, 16, 255);
		}

		void ClickAnswer(int index)
		{
			// Buttons are turned off before the answer is recorded and the one-second result
			// display starts.
			UIPACManager.Instance.Quiz.SetEnableButton(false);

			Quiz q = _quizClonned != null ? _quizClonned : quiz;

			// Right only when the index equals the enum's numeric value, for example index 1
			// against B.
			bool answerRight = index == (int)q.CorretAnswer;
			GameData.Instance.TempProgress.ArcProgress.AddEvaluationAnswer(q.Id, answerRight);

			StartCoroutine(PlayAnimation(index));
		}

		IEnumerator PlayAnimation(int index)
		{
			Quiz q = _quizClonned != null ? _quizClonned : quiz;

			if (index == (int)q.CorretAnswer)
			{
				UIPACManager.Instance.Quiz.SetCorrectState(index);
			}
			else
			{
				UIPACManager.Instance.Quiz.SetWrongState(index);
			}

			// Holds the correct or wrong state on screen for one second before the UI closes.
			yield return new WaitForSeconds(1f);

			UIPACManager.Instance.Quiz.Close();

			// set block
			GameManager.Instance.SetCurrentBlock(quiz.AnswerList[index].Block, true);

			// Continue is reached only after the block change, about one second after the click.
			Continue();
		}
	}
}
