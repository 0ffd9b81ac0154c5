/*
 * Shows a full status screen for one guardian: title, owned count, lock toggle, stats, skills and
 * a 3D model the user can spin by dragging. show fills every panel through the guardianInfo
 * setter, clears the guardian's new flag and asks the controller to open this content. showing
 * then loads the model asynchronously. While the screen is enabled, the server-communication
 * indicator and the content panel sit at z -2000. OnDisable puts them back, resets the lock view
 * and destroys the loaded model, so the next open starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using Gui;
using Share;
using evrovel.unity;
using evrovel.unity.linq;

[GUI_TownB_ContentsAttribute("GUI/Contents/GuardianStatus")]
public class GUI_TownB_GuardianStatus
	: GUI_TownB_Contents
{
	[SerializeField]
	private TitleInfo m_Title;
	[SerializeField]
	private UILabel m_GuardianNum;
	[SerializeField]
	private GUI_TownB_Lock m_Lock;
	[SerializeField]
	private UIWidget m_BackGround;

	[SerializeField]
	private StatusInfo m_Status;
	
	[SerializeField]
	private Transform m_GuardianModelTransform;
	[SerializeField]
	private SkillInfo[] m_Skills;

	/// <summary>
	/// Yaw in degrees applied to the model. It is reset to 0 on each load.
	/// </summary>
	private float m_RotationAngle = 0.0f;
	
	private SwipeBossBase m_LoadPrefab = null;
	private Transform m_UnitTransform = null;
	
	/// <summary>
	/// True while the model is loading. While it is set, Update skips drag rotation.
	/// </summary>
	private bool m_isNoMove = false;

	/// <summary>
	/// Pointer position from the previous frame, used to turn each frame's drag into a rotation
	/// delta.
	/// </summary>
	private Vector3 m_touch = Vector3.zero;


	private GuardianInformation m_GuardianInfo;
	public GuardianInformation guardianInfo
	{
		get { return m_GuardianInfo; }
		// Fills the title, the owned count, the lock state, the status and every skill panel. The
		// setter reads fields of value directly, so value must not be null.
		set
		{
			m_GuardianInfo = value;
			
			m_Title.setInfo(m_GuardianInfo);
			m_GuardianNum.text = string.Format( "{0}体所持", ShareDefenseDB.Instance.GetStoreNumOfGuardian(m_GuardianInfo.GuardianID) );
			
			m_Lock.state = guardianInfo.GuardianData.Param.IsLock;

			m_Status.setInfo( m_GuardianInfo );

			foreach( var sk in m_Skills )
			{
				sk.setInfo( m_GuardianInfo );
			}
		}
	}
	
	/// <summary>
	/// Null data returns before anything changes, so the screen does not open. showLock hides the
	/// lock toggle for this viewing only, because OnDisable shows it again.
	/// </summary>
	public void show( GuardianData _guardianData, bool showLock = true )
	{
		if( _guardianData == null )
		{
			return;
		}
		m_Lock.gameObject.SetActive( showLock );
		guardianInfo = _guardianData.GuardianDBData;

		ShareFlagDB.Instance.RemoveGuardianDataNewFlag( _guardianData.UID );
		
		controller.Open<GUI_TownB_GuardianStatus>();
	}


	/// <summary>
	/// Runs act one frame later.
	/// </summary>
	IEnumerator delayCoroutine(Action act)
	{
		yield return null;
		act();
	}

	/// <summary>
	/// Moves t and all its descendants to layer, recursively.
	/// </summary>
	public void setLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		int count = t.childCount;
		for( int i = 0 ; i < count ; ++i )
		{		
			Transform child = t.GetChild(i);
			setLayer( child , layer );
		}
	}

	/// <summary>
	/// Stretches the title background and the main background to the layout's main frame and pushes
	/// both to z -2000. This is the same depth OnEnable uses for the panel.
	/// </summary>
	public override void setupLayout (GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		
		UISprite bg = m_Title.background;
		bg.leftAnchor.target = layout.MainFrame;
		bg.rightAnchor.target = layout.MainFrame;
		bg.bottomAnchor.target = layout.MainFrame;
		bg.topAnchor.target = layout.MainFrame;
		Vector3 zSyncVector = bg.transform.localPosition;
		zSyncVector.z = -2000.0f;
		bg.transform.localPosition = zSyncVector;
		
		m_BackGround.leftAnchor.target = layout.MainFrame;
		m_BackGround.rightAnchor.target = layout.MainFrame;
		m_BackGround.bottomAnchor.target = layout.MainFrame;
		m_BackGround.topAnchor.target = layout.MainFrame;
		zSyncVector = m_BackGround.transform.localPosition;
		zSyncVector.z = -2000.0f;
		m_BackGround.transform.localPosition = zSyncVector;
	}
	
	private void Start()
	{
		// The indicator stays up until the server callback. On any code other than OK, the
		// callback shows a common server error in the alert window at z -2000 and leaves the lock
		// unchanged. On OK, it applies the lock state the server returned.
		m_Lock.onClickedEvt += (bool isLock) => {
			if( guardianInfo == null )
			{
				return ;
			}
			GUI_ServerCommunicate.Instance.show = true;
			
			ShareDefenseDB.Instance.LockGuardianAsync (guardianInfo.GuardianData.Uid, isLock, 
			                                               (bool isLockResult, SERVER_CODE result) => {
				GUI_ServerCommunicate.Instance.show = false;
				if(result != SERVER_CODE.OK)
				{
					//サーバー→クライアントのエラー
					GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					GUI_TownB_AlertWindowEx.Instance.localZ = -2000.0f;
					alert.showServerCommonError(0, result, null);
					return ;
				}
				m_Lock.updateLockState(isLockResult);
			});
		};
	}

	private void OnEnable()
	{
		// Seeds the drag origin so the first held frame does not jump by the distance from a stale
		// position.
		m_touch = Input.mousePosition;

		var pos1 = GUI_ServerCommunicate.Instance.transform;
		pos1.localPosition = new Vector3( 0.0f, 0.0f, -2000.0f );

		var pos2 = controller.panel.transform;
		var v = pos2.localPosition;
		v.z = -2000.0f;
		pos2.localPosition = v;

	}
	
	private bool m_setOK = false;
	
	private void Update()
	{
		// Once per enable, as soon as a model exists, its local position, scale and rotation are
		// reset one frame later through delayCoroutine. OnDisable clears m_setOK so this runs
		// again next time.
		if( false == m_setOK )
		{
			if( null != m_UnitTransform )
			{
				StartCoroutine(delayCoroutine(() => {
					m_UnitTransform.localPosition = Vector3.zero;
					m_UnitTransform.localScale = Vector3.one;
					m_UnitTransform.localRotation = Quaternion.Euler(Vector3.zero);
				}));	
				m_setOK = true;
			}
		}
		
		if( m_isNoMove )
		{
			return;
		}
		else if( null != m_UnitTransform )
		{
			if( Input.GetMouseButtonDown( 0 ) )
			{
				m_touch = Input.mousePosition;
			}
			
			if( Input.GetMouseButton( 0 ) )
			{
				// m_touch is updated every held frame, so diff is only this frame's movement. For
				// example, a 50 pixel drag to the right lowers the angle by 5 degrees.
				Vector3 diff = Input.mousePosition - m_touch;
				m_RotationAngle -= ( diff.x ) / 10.0f;
				m_UnitTransform.localRotation = Quaternion.Euler( 0, m_RotationAngle, 0 );
				m_touch = Input.mousePosition;
			}
		}
	}
	

	
	private void OnDisable()
	{	
		m_setOK = false;

		m_Lock.hideLabel();
		m_Lock.gameObject.SetActive(true);

		//次回起動に備えて準備
		disposeModel();

		var pos1 = GUI_ServerCommunicate.Instance.transform;
		pos1.localPosition = Vector3.zero;

		var pos2 = controller.panel.transform;
		var v = pos2.localPosition;
		v.z = 0.0f;
		pos2.localPosition = v;
	}

	/// <summary>
	/// The model load starts here, when the content is shown, not in show.
	/// </summary>
	protected override void showing()
	{
		loadModel();
	}
	
	private void loadModel()
	{
		// disposeModel is registered as an exit event so the model is also destroyed on exit.
		// disposeModel unregisters itself.
		CityMain.setExitEvent( disposeModel );
		
		evrovel.unity.Utils.DestroyAllChildren(m_GuardianModelTransform.gameObject);
		
		m_RotationAngle = 0;

		// Rotation is blocked and Gui.Root's isSkipUpdate is cleared until the asset arrives. The
		// callback reverses both.
		m_isNoMove = true;
		Gui.Root.Instance.isSkipUpdate = false;

		ShareDefenseDB.Instance.LoadGuardianAssetAsync( guardianInfo.GuardianID, (SwipeBossBase load)=>
		{
			m_isNoMove = false;
			Gui.Root.Instance.isSkipUpdate = true;

			m_LoadPrefab = load;

			m_UnitTransform = m_LoadPrefab.transform;

			// Puts the model and all its children on the layer named GUI before parenting it under
			// the model anchor.
			int unitLayerId = LayerMask.NameToLayer("GUI");
			setLayer( m_UnitTransform , unitLayerId );
			
			m_UnitTransform.parent = m_GuardianModelTransform;
			
			// Finds the body mesh, then the first of its materials whose shader name matches
			// Guardian Line, and sets that material's _LineSize to 0.007. kgIndexOf gives a
			// negative index when nothing matches.
			Transform t = m_UnitTransform.findFirstChild((Transform _t)=>{ return _t.name == "Mesh_Body"; }, true );
			if(t != null)
			{
				var sm = t.GetComponent<SkinnedMeshRenderer>();
				int hit = sm.materials.kgIndexOf( (m) => {
					return System.Text.RegularExpressions.Regex.IsMatch(m.shader.name,"Guardian Line");
				} );
				if( 0 <= hit )
				{
					var m = sm.materials[hit];
					m.SetFloat("_LineSize",0.007f);
					sm.materials[hit] = m;
				}
			}
		} );
	}
	
	private void disposeModel()
	{
		// When no model is loaded, nothing is destroyed, but the exit event is still removed.
		if( (null != m_LoadPrefab) )
		{
			GameObject.Destroy( m_LoadPrefab.gameObject );
			m_LoadPrefab = null;
			m_UnitTransform = null;
		}
		CityMain.removeExitEvent( disposeModel );
	}
	
	[System.Serializable]
	private class TitleInfo
	{
		public UISprite		background;
		public UILabel		name;
		public UISprite		element;

		public void setInfo(GuardianInformation _info)
		{
			name.text = _info.Name;
			element.spriteName = GUI_SpriteName.Instance.GetElementType(_info.ElementType);
		}
	}
	
	[System.Serializable]
	private class StatusInfo
	{
		public UISprite background;
		
		public UISprite img;
		public UISprite element;
		
		public UILabel hp;
		public UILabel attack;
		public UILabel speed;
		public UILabel chargeEffect;

		public void setInfo(GuardianInformation info)
		{
			img.spriteName		= GUI_SpriteName.Instance.GetGuardianSlotImage( info.GuardianID );
			element.spriteName	= GUI_SpriteName.Instance.GetElementType( info.ElementType );

			var param		= info.GuardianData.Param;

			// A non-zero adjustment is added in brackets: current HP 1200 with adjustment 50 gives
			// 1200(+50), and a zero adjustment gives just 1200. Speed values go through
			// getSpeedString, so a cool time of 1.5 with adjustment 0.25 gives 150(+25).
			string compose1 = "{0}({1}{2})";
			string compose2 = "{0}";
			hp.text				= string.Format(param.AdjustedBaseHp		!= 0 ? compose1 : compose2,
			                                    param.CurrentHp,
			                                    param.AdjustedBaseHp		>= 0 ? "+" : "-",
			                                    param.AdjustedBaseHp
			                                    );
			attack.text			= string.Format(param.AdjustedBaseAttack	!= 0 ? compose1 : compose2,
			                                    param.CurrenAttack,
			                                    param.AdjustedBaseAttack	>= 0 ? "+" : "-",
			                                    param.AdjustedBaseAttack
			                                    );
			speed.text			= string.Format(param.AdjustedBaseSkillCoolTime	!= 0 ? compose1 : compose2,
			                                    getSpeedString( param.CurrentSkillCoolTime ),
			                                    param.AdjustedBaseSkillCoolTime	>= 0 ? "+" : "-",
			                                    getSpeedString( param.AdjustedBaseSkillCoolTime )
			                                    );
			chargeEffect.text	= info.WeakData.powerupStr;
		}

		/// <summary>
		/// Uses the same scaling as the card view: multiply by 100, round, and cap at 9999.
		/// </summary>
		private string getSpeedString(float _s)
		{
			int ret = Mathf.RoundToInt(_s * 100.0f);
			if(ret > 9999)
			{
				ret = 9999;
			}
			return ret.ToString();
		}
	}
	
	[System.Serializable]
	private class SkillInfo
	{
		public int skillIndex;
		public UILabel name;
		public UILabel text;

		public void setInfo(GuardianInformation info)
		{
			// skillIndex is serialized separately for each panel. A missing skill shows なし with an
			// empty description.
			var prm = info.GuardianData.Param.GetSkillParameterInformation(skillIndex);
			if(prm != null)
			{
				name.text	= prm.Name;
				text.text	= prm.FormattedText(info.GuardianData.Param.m_SkillRateBonus);
			}
			else
			{
				name.text = "なし";
				text.text = string.Empty;
			}
		}
	}
}
