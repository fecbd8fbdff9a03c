using UnityEngine;

namespace QuaneTro
{
	/// <summary>
	/// A question set in the Inspector, e.g. "3 + 4" with the answer 7.
	/// </summary>
	[System.Serializable]
	public class MathQuestion
	{
		public string question = "";
		public int answer = 0;
	}
}
