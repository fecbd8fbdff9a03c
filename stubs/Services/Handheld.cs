// Stand-in for Unity's Handheld (the device's full-screen movie player) and
// FullScreenMovieControlMode. No movie plays here: the call logs what the device would play.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full,
		Minimal,
		CancelOnInput,
		Hidden,
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Host.Log("Handheld: would play movie " + path + " full screen (" + controlMode + ")");
			return true;
		}
	}
}
