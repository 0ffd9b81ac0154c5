namespace Gui.home
{
	/// <summary>
	/// A home button that carries a level-up badge (MainBtLvUpCheck shows it when the facility can
	/// level up).
	/// </summary>
	public interface IHasLvUpIcon
	{
		void showLvUpIcon(bool isShow = true);

		void hideLvUpIcon();
	}
}
