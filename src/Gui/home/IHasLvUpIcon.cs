namespace Gui.home
{
	/// <summary>
	/// A home button that carries a level-up badge (written from MainBtLvUpCheck, which shows it
	/// when the facility can level up, and from the buttons that implement it).
	/// </summary>
	public interface IHasLvUpIcon
	{
		void showLvUpIcon(bool isShow = true);

		void hideLvUpIcon();
	}
}
