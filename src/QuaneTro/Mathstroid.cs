using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro
{
	/// <summary>
	/// An asteroid carrying math questions.
	/// </summary>
	public class Mathstroid : MonoBehaviour
	{
		List<MathQuestion> m_questions = new List<MathQuestion>();

		/// <summary>
		/// Adds a question to this asteroid; a label among its children shows the first one.
		/// A null question is ignored.
		/// </summary>
		public void addMathObject(MathQuestion q)
		{
			if (q == null)
			{
				return;
			}
			m_questions.Add(q);
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = m_questions[0].question;
			}
		}
	}
}
