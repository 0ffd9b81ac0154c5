/*
 * Shows the selected troop's basic details and its parameter gauges in a panel with three expand
 * states: all, part (basic info only) and hide. The extend button or its larger collider cycles
 * the state and animates the sections by scaling them on y. The choice is saved through ShareHome,
 * and Awake reads it back. setData fills or clears the sections, and collapsed sections stay
 * active, hidden only by their scale.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class HomeTroopsInfo : MonoBehaviour
	{
		public enum ExpandState
		{
			all,
			part,
			hide,
			Close = hide,	// ShareHome's default when nothing is saved
		}

		[Serializable]
		private class BasicInfo
		{
			[SerializeField]
			private GameObject objects;
			public UnityEngine.Transform Trans
			{
				get
				{
					if (_trans == null)
					{
						_trans = widget.transform;
					}
					return _trans;
				}
			}
			public GameObject Objects { get { return objects; } }
			[SerializeField]
			private UIWidget widget;
			public UIWidget Widget { get { return widget; } }

			[SerializeField]
			private UILabel levelText;
			[SerializeField]
			private UISprite typeIcon;
			[SerializeField]
			private UISprite attributeIcon;
			[SerializeField]
			private UISprite elementIcon;
			[SerializeField]
			private UILabel nameText;
			[SerializeField]
			private UILabel costText;
			[SerializeField]
			private UISprite rarityGage;
			[SerializeField]
			private UISprite ceilingGage;

			private Transform _trans;

			public void setInfo(Share.TroopsInformation info)
			{
				// At max level the number is replaced by a label and its own colour; otherwise a
				// troop that can level up is shown in green.
				var levelStr = info.troops.Level.ToString();
				var color = Color.white;
				if (info.troops.IsMaxLevel)
				{
					levelStr = "最大";
					color = Pallet.ARMY_LEVEL_COLOR_MAX;
				}
				else if (info.troops.canLevelup)
				{
					color = Pallet.greenL55;
				}

				levelText.text = string.Format(
					"Lv.{0}{1}[-]",
					evrovel.unity.Utils.UILabelColorText(color),
					levelStr
					);

				typeIcon.setTroopsIcon(info.PLVMaster.TroopsID);
				attributeIcon.spriteName = GUI_SpriteName.Instance.GetAttackType(info.PLVMaster.AttackType);
				elementIcon.spriteName = GUI_SpriteName.Instance.GetElementType(info.PLVMaster.ElementType);

				nameText.text = info.Detail.Name;
				costText.text = info.Detail.NickName;

				nameText.UpdateAnchors();

				var data = rarityGage.GetAtlasSprite();
				var width = data.width;
				var rarity = info.PLVMaster.Rarity;
				// The rarity gauge repeats one sprite per step. With a sprite width of 10, rarity
				// 2 gives a width of 30, and a final rarity of 4 pushes the ceiling gauge's right
				// edge out by (4 - 2) * 10 = 20.
				rarityGage.width = ((int)rarity + 1) * width;

				var growth = ShareTroopsDB.Instance.GetEvolutionTroopsFinalRarity(info.PLVMaster.TroopsID);
				ceilingGage.rightAnchor.absolute = ((int)growth - (int)rarity) * width;
				ceilingGage.UpdateAnchors();
			}
		}

		private ExpandState _expandState;
		public ExpandState qzm
		{
			get { return _expandState; }
			// Assigning applies the state at once, without animation; the click handler writes the
			// field instead so that it can animate.
			set
			{
				_expandState = value;
				updateShowState(false);
			}
		}

		[SerializeField]
		private UIButton extendButton;
		[SerializeField]
		private BoxCollider colliderForExtend;
		[SerializeField]
		private BasicInfo basicInfo;
		[SerializeField]
		private Transform paramPanel;
		[SerializeField]
		private HomeTroopsParameter attParam;
		[SerializeField]
		private HomeTroopsParameter defParam;
		[SerializeField]
		private HomeTroopsParameter athParam;
		[SerializeField]
		private HomeTroopsParameter speParam;
		[SerializeField]
		private UILabel speAttackParam;

		[Header("拡張表示アニメーション設定")]
		[SerializeField, Range(0.1f, 2)]
		private float _extendTime = 0.3f;
		[SerializeField]
		private iTween.EaseType _easeOfExtend = iTween.EaseType.easeOutQuad;
		[SerializeField, Header("パラメータのゲージアニメーション設定")]
		private iTween.EaseType _easeOfParamGage = iTween.EaseType.easeOutQuad;

		private Share.TroopsData _data;
		public Share.TroopsData qzn
		{
			get { return _data; }
			private set { _data = value; }
		}

		public void setData(Share.TroopsData data)
		{
			qzn = data;
			extendButton.transform.parent.gameObject.SetActive(data != null);

			if (data == null)
			{
				// qzm is kept, so the saved state comes back when data arrives again.
				updateShowState(false);
				basicInfo.Widget.gameObject.SetActive(false);
				paramPanel.gameObject.SetActive(false);
				resetParameter();
				return;
			}

			updateBasicInfo();
			updateParameter();
		}

		private void Awake()
		{
			updateParamEaseType();

			observeEvt();
			// Runs after the ease setup and observeEvt, and goes through the setter, so the saved
			// state is applied without animation.
			qzm = ShareHome.LoadTroopsExpandState();
		}

		private void updateParamEaseType()
		{
			attParam.tweenType = _easeOfParamGage;
			defParam.tweenType = _easeOfParamGage;
			athParam.tweenType = _easeOfParamGage;
			speParam.tweenType = _easeOfParamGage;
		}

		private void observeEvt()
		{
			UIEventListener.Get(extendButton.gameObject).onClick += (go) =>
			{
				// moveNextState writes the field directly, so the new state is applied once,
				// animated, and then saved.
				moveNextState();
				updateShowState(true);
				ShareHome.SaveTroopsExpandState(qzm);
			};

			UIEventListener.Get(colliderForExtend.gameObject).onClick += (go) =>
			{
				// Forwards to the button so taps on the collider run the same handler.
				extendButton.SendMessage("OnClick");
			};
		}

		private void updateShowState(bool animated)
		{
			if (!animated)
			{
				// Without stopping, a running tween would keep scaling after the direct scale is
				// set.
				iTween.Stop(paramPanel.gameObject);
				iTween.Stop(basicInfo.Widget.gameObject);
			}

			switch (qzm)
			{
				case ExpandState.all:
					showInfo(animated);
					break;

				// part collapses only the parameters; the basic info keeps its current scale.
				case ExpandState.part:
					hideParameter(animated);
					break;

				case ExpandState.hide:
					hideParameter(animated);
					hideBasicInfo(animated);
					break;
			}

			updateBtExpand();
		}

		/// <summary>
		/// パラメータ部分を隠す処理
		/// </summary>
		private void hideParameter(bool animated)
		{
			hideObject(animated, paramPanel.gameObject, "hideParameterCompleteTween");
		}

		/// <summary>
		/// パラメータ非表示遷移時に使用
		/// </summary>
		private void hideParameterCompleteTween()
		{
			// 全開表示状態の場合は初期化させない
			if (qzm == ExpandState.all) return;

			// Runs only at the end of an animated collapse, called by name through iTween on this
			// object; the unanimated path leaves the values in place.
			resetParameter();
		}

		/// <summary>
		/// 基本情報部分を隠す処理
		/// </summary>
		private void hideBasicInfo(bool animated)
		{
			hideObject(animated, basicInfo.Widget.gameObject);
		}

		private void hideObject(bool animated, GameObject obj, String CompleteCallback = null)
		{
			// Collapses to a tiny y scale rather than deactivating, so the object stays active.
			var hight = 0.0001f;
			if (animated)
			{
				var arg = iTween.Hash(
					"y", hight,
					"time", _extendTime,
					"easeType", _easeOfExtend
				);

				// 終了時コールバック設定
				if (!String.IsNullOrEmpty(CompleteCallback)) {
					arg["oncomplete"] = CompleteCallback;
					// The callback is looked up on this component's object, not on the tweened
					// one.
					arg["oncompletetarget"] = gameObject;
				}

				iTween.ScaleTo(
					obj,
					arg
				);
			}
			else
			{
				setScaleY(hight, obj);
			}
		}

		private void moveNextState()
		{
			// Cycles all to part, part to hide and hide back to all.
			switch (qzm)
			{
				case ExpandState.all:
					_expandState = ExpandState.part;
					break;

				case ExpandState.part:
					_expandState = ExpandState.hide;
					break;

				case ExpandState.hide:
					_expandState = ExpandState.all;
					break;
			}
		}

		private void showInfo(bool animated)
		{
			if (animated)
			{
				var arg = iTween.Hash(
					"y", 1f,
					"time", _extendTime,
					"easeType", _easeOfExtend
					);
				iTween.ScaleTo(basicInfo.Widget.gameObject, arg);
				iTween.ScaleTo(paramPanel.gameObject, arg);
			}
			else
			{
				setScaleY(1f, basicInfo.Widget.gameObject);
				setScaleY(1f, paramPanel.gameObject);
			}

			if (qzn != null)
			{
				// Refills the gauges, which an animated collapse may have reset.
				updateParameter();
			}
		}

		private void setScaleY(float value, GameObject target)
		{
			var tra = target.transform;
			var scl = tra.localScale;
			scl.y = value;
			tra.localScale = scl;
		}

		private void updateBasicInfo()
		{
			appearBasicInfo();
			basicInfo.setInfo(qzn);
		}

		private void appearBasicInfo()
		{
			// Stopping the named tween first lets repeated setData calls restart the fade from the
			// start.
			iTween.StopByName(gameObject, "basicInfo");

			basicInfo.Widget.alpha = 0;
			basicInfo.Widget.gameObject.SetActive(true);
			iTween.ValueTo(gameObject, iTween.Hash(
				"name", "basicInfo",
				"from", 0f,
				"to", 1f,
				"time", 0.3f,
				"onupdate", "appearBasicInfoUpdateTween",
				"easetype", iTween.EaseType.easeOutQuad
				)
			);
		}

		private void appearBasicInfoUpdateTween(float value)
		{
			var pos = basicInfo.Trans.localPosition;
			// Slides in from 60 units left while fading in: a value of 0.5 puts x at -30 and alpha
			// at 0.5.
			pos.x = -60 + 60 * value;
			basicInfo.Trans.localPosition = pos;

			basicInfo.Widget.alpha = value;
		}

		private void resetParameter()
		{
			attParam.reset();
			defParam.reset();
			athParam.reset();
			speParam.reset();
			speAttackParam.text = "--";
		}

		private void updateParameter()
		{
			// Activated here, but in part or hide the panel's collapsed scale still keeps it out
			// of view.
			paramPanel.gameObject.SetActive(true);

			attParam.setValue(qzn.Attack, qzn.bonusLevel, false);
			defParam.setValue(qzn.PLVMaster.BasePopulation, qzn.bonusPopulation, false);
			athParam.setValue(qzn.PLVMaster.UsePopulation, qzn.bonusPopulationLost, false);
			speParam.setValue(qzn.PLVMaster.SortieGauge, qzn.bonusSortieGauge, false);

			var sInfo = qzn.SpecialAttackParam;
			// A missing special attack, or one numbered 0, shows "--". Otherwise skill level 3 of
			// 10 shows "3(10)" after a colour tag, with [-] ending the colour.
			if (sInfo == null || sInfo.no == 0)
			{
				speAttackParam.text = "--";
			}
			else
			{
				var color = qzn.isLevelMaxSkill ? Pallet.ARMY_LEVEL_COLOR_MAX : Color.white;
				var ativeColor = evrovel.unity.Utils.UILabelColorText(color);
				speAttackParam.text = string.Format("{0}{1}[-]({2})", ativeColor, qzn.SkillLevel, qzn.mMaxSkillLv);
			}
		}

		private void updateBtExpand()
		{
			if (qzm == ExpandState.hide)
			{
				// The hide state gets its own normal sprite; the other two states share one.
				extendButton.normalSprite = "AddButton_01";
			}
			else
			{
				extendButton.normalSprite = "none";
			}
		}
	}
}
