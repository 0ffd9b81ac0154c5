using System;

namespace Gui.home
{
	/// <summary>
	/// A home button that shows event information (CheckHomeInfo feeds it the info text and, when
	/// isShowTimeLeft, the remaining time).
	/// </summary>
	public interface IHomeInformation
	{
		bool isShowTimeLeft { get; }

		void setInfoLabel(string text);

		void setTimeLeft(TimeSpan timeLeft);
	}
}
