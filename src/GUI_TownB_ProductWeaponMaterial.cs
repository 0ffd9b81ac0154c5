/*
 * A screen for starting weapon material production from a crystal. It lists the materials the
 * crystal can yield in a ring scroll view and shows its help-time range. showing sorts the
 * materials and fills the visible rows, and the same fill runs again whenever the scroll view
 * reports new visible widgets. Production is a server call handled like the guardian screen, with
 * the same error alert and the same return home on success.
 */
using System;
using System.Linq;
using Share;
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/ProductWeaponMaterial")]
public class GUI_TownB_ProductWeaponMaterial : GUI_TownB_PlantProductBase
{
	[SerializeField]
	private kgRingScrollView m_ringScrollView;

	[SerializeField]
	private UISprite m_simpleInfoParent_Pre;

	private ItemMaterialParameterInformation[] m_materials;

	/// <summary>The list of materials to produce (the tutorial points at it).</summary>
	public kgRingScrollView mMaterialList { get { return m_ringScrollView; } }

	protected override CrystalParameterInformation.ProductTime productTime
	{
		get
		{
			return base.targetCrystal.HelpProductTime;
		}
	}

	public UISprite simpleInfoView_Pre
	{
		get
		{
			return m_simpleInfoParent_Pre;
		}
	}

	public override void show(CrystalParameterInformation crystal)
	{
		if (crystal == null)
		{
			throw new ArgumentNullException("crystal");
		}
		base.targetCrystal = crystal;
		controller.Open<GUI_TownB_ProductWeaponMaterial>();
	}

	protected override void showing()
	{
		base.showing();
		// Materials are sorted by rarity, highest first; OrderByDescending keeps the original
		// order among equal rarities.
		m_materials = base.targetCrystal.MaterialInfos.OrderByDescending((ItemMaterialParameterInformation material) => (int)material.rarity).ToArray();
		m_ringScrollView.ItemCount = m_materials.Length;
		m_ringScrollView.updatePosition(m_ringScrollView.ScrollValue);
		int topItemIDx = 0;
		UIWidget[] widgets = null;
		m_ringScrollView.getAvailableWidget(out topItemIDx, out widgets);
		// Visible widget i gets material topItemIDx + i, so with a top index of 2 the first widget
		// shows m_materials[2].
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget uIWidget = widgets[i];
			int idx = i + topItemIDx;
			GUI_TownB_ItemInfoViewS componentInChildren = uIWidget.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
			componentInChildren.setItemMaterial(m_materials[idx]);
		}
		// After the rows are filled at the current scroll value, the view is moved back to the
		// start.
		m_ringScrollView.updatePosition(0);
	}

	protected override void observeEvt()
	{
		base.observeEvt();
		// m_materials is set in showing, so this handler relies on showing having run before the
		// view scrolls.
		m_ringScrollView.updateWidgetsEvt += delegate(int topItemIDx, UIWidget[] widgets)
		{
			for (int i = 0; i < widgets.Length; i++)
			{
				UIWidget uIWidget = widgets[i];
				int idx = i + topItemIDx;
				GUI_TownB_ItemInfoViewS componentInChildren = uIWidget.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
				componentInChildren.setItemMaterial(m_materials[idx]);
			}
		};
	}

	protected override void Awake()
	{
		base.Awake();
		// The center offset is set from the view's maxIndex after base.Awake has built the views
		// and wired the buttons.
		m_ringScrollView.centerOnChild.offsetY = m_ringScrollView.maxIndex + 1;
	}

	protected override void onProduct()
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareProduction.ShareHatchery.StartWeaponMaterialsProductionAsync(base.targetCrystal.NoCrystal, delegate(Share.SERVER_PLANT_CODE castle, Share.SERVER_CODE server)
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
				// the plant's sub menu stays, its product button counting down
				Gui.Root.home.BackHome(false);
				controller.Close();
			}
		});
	}

	protected override void setupSimpleView()
	{
		base.setupSimpleView();
	}
}
