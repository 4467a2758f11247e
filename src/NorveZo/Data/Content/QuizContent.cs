/*
 * Content block for a quiz item. GetObject takes a pooled QuizContent object from the singleton
 * factory and begins it with the question and answer term keys, the font size and the RandomOrder
 * flag, all copied from the inspector fields.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;

namespace NorveZo.Data.Content
{
	public class QuizContent : ContentComponent
	{
		[TermsPopup("")]
		public string Content;
		[TermsPopup("")]
		public string Answer;

		public float FontSize;
		/// <summary>
		/// Only forwarded to the pooled view, which decides what it does.
		/// </summary>
		public bool RandomOrder;

		protected override EContentComponent ContentPrefab => EContentComponent.QuizContent;

		public override IPooledObject GetObject()
		{
			var o = SingletonFactory<EContentComponent, ContentComponentFactory>.GetObject(ContentPrefab);
			o.Begin(
				new QuizContentProperties()
				{
					Reference = this,
					TextTerm = Content,
					FontSize = FontSize,
					AnswerTerm = Answer,
					RandomOrder = RandomOrder
				});

			return o;
		}

		public class QuizContentProperties : ContentProperties
		{
			public string TextTerm;
			public string AnswerTerm;
			public float FontSize;
			public bool RandomOrder;
		}
	}
}
