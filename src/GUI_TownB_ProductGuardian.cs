/*
 * A screen for starting guardian production from a crystal, showing the crystal's browsing-time
 * range and a guardian preview beside the base crystal view. Production is a server call that
 * shows the communicating overlay while it runs. A non-zero plant or server code brings up the
 * common error alert, and success fires a start action and returns home.
 */
using System;
using Share;
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/ProductGuardian")]
public class GUI_TownB_ProductGuardian : GUI_TownB_PlantProductBase
{
	[SerializeField]
	private UISprite m_simpleGuardianViewParent;

	[SerializeField]
	private GUI_TownB_GuardianSimpleView m_simpleGuardianView;

	private GUI_TownB_GuardianSimpleView m_simpleGuardian;

	protected override CrystalParameterInformation.ProductTime productTime
	{
		get
		{
			return base.targetCrystal.BrowsingProductTime;
		}
	}

	public override void show(CrystalParameterInformation crystal)
	{
		// A null crystal throws before targetCrystal is replaced.
		if (crystal == null)
		{
			throw new ArgumentNullException("crystal");
		}
		base.targetCrystal = crystal;
		controller.Open<GUI_TownB_ProductGuardian>();
	}

	protected override void showing()
	{
		base.showing();
		m_simpleGuardian.setCrystal(base.targetCrystal);
	}

	protected override void onProduct()
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareProduction.ShareHatchery.StartGuardianProductionAsync(base.targetCrystal.NoCrystal, delegate(Share.SERVER_PLANT_CODE castle, Share.SERVER_CODE server)
		{
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			if (castle != 0 || server != 0)
			{
				ShareAction.Instance.GameAction(Share.ACTION.TAP);
				GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.showServerCommonError((int)castle, server, null);
			}
			else
			{
				ShareAction.Instance.GameAction(Share.ACTION.START, "Crystal");
				// On success goes back to the town home, the plant's sub menu kept, and closes this screen.
				Gui.Root.home.BackHome(false);
				controller.Close();
			}
		});
	}

	protected override void setupSimpleView()
	{
		base.setupSimpleView();
		GameObject gameObject = NGUITools.AddChild(m_simpleGuardianViewParent.gameObject, m_simpleGuardianView.gameObject);
		// Unlike the base view, the preview component is taken from the copy's root object, not
		// from its children.
		m_simpleGuardian = gameObject.GetComponent<GUI_TownB_GuardianSimpleView>();
	}
}
