using MVVM;
using GlobalAutoCorrect.Resources;

namespace GlobalAutoCorrect.Core
{
	public class PauseResumeContext
	{
		public PauseResumeContext(FormatStringCommand pauseResumeState)
		{
			var pauseRunningTemplate = ResourceFormatStringCommands.Title().ToString();
			PauseResumeState = pauseRunningTemplate + " " + pauseResumeState.ToString();
		}

		public string PauseResumeState { get; set; }
	}
}
