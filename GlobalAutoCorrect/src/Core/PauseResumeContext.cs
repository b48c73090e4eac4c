/*
 * Builds a display string from the resource title, a space and the given pause or resume state
 * text.
 */
using MVVM;
using GlobalAutoCorrect.Resources;

namespace GlobalAutoCorrect.Core
{
	public class PauseResumeContext
	{
		public PauseResumeContext(FormatStringCommand pauseResumeState)
		{
			var title = ResourceFormatStringCommands.Title().ToString();
			PauseResumeState = title + " " + pauseResumeState.ToString();
		}

		public string PauseResumeState { get; set; }
	}
}
