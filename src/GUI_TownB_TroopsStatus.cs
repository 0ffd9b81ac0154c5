/*
 * Fills a unit status screen from one troop record: assigning the private info property pushes the
 * record into nested panel groups for basic data, stats, special attack, two skills and weapon,
 * then loads the unit portrait asynchronously. Show, ShowActing and ShowTroopsDataOutsideTown each
 * set the leader display role before assigning info, because the setter reads that role to pick
 * skill texts, and then open the screen through the controller. OnDisable undoes what those entry
 * points toggle and releases the portrait. An optional debug strip, switched on from serialized
 * data, steps through a list of unit numbers and reloads only the basic panel and the portrait.
 */
using System;
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/TroopsStatus")]
public class GUI_TownB_TroopsStatus : GUI_TownB_Contents {

	[System.Serializable]
	class BasicInfo {

		[SerializeField]
		UISprite _basicInfo;
		public UISprite basicInfo {
			get{ return this._basicInfo; }
		}


		[SerializeField]
		UISprite _icon;

		[SerializeField]
		UILabel _no;

		[SerializeField]
		UISprite _rarity;

		[SerializeField]
		UISprite _potentialValue;

		[SerializeField]
		UILabel _model;

		[SerializeField]
		UILabel _source;

		[SerializeField]
		UILabel _possessionCount;

		/// <summary>
		/// Reads and writes only the owned-count label's own active flag, so ShowActing and
		/// ShowTroopsDataOutsideTown hide just that line and OnDisable brings it back.
		/// </summary>
		public bool active {
			get{ return this._possessionCount.gameObject.activeSelf; }
			set{ this._possessionCount.gameObject.SetActive(value); }
		}


		public void setInfo(Share.TroopsInformation info) {
			this._icon.spriteName = GUI_SpriteName.Instance
				.GetElementType(info.PLVMaster.ElementType);
			// D4 pads the id to four digits, so id 12 shows as No.0012.
			this._no.text = string.Format("No.{0:D4}",info.PLVMaster.TroopsID);
			this._model.text = string.Format("タイプ：{0}",
				ShareTroopsDB.Instance.TroopsTypeStr(info.Detail.TroopsType));
			this._source.text = info.Detail.possessionWay;
			var atlas = this._rarity.GetAtlasSprite();
			// One star step is the sprite width plus its left border and right padding; width 40,
			// border 2 and padding 3 give a step of 45.
			int rarityRightAnchor = atlas.width + atlas.borderLeft + atlas.paddingRight;
			var maxRarity = info.PLVMaster.Rarity;
			// Rarity counts from zero, so one more than it is the number of stars: rarity 2 with a
			// step of 45 puts the right anchor 135 out.
			this._rarity.rightAnchor.absolute = (((int)maxRarity) + 1) * rarityRightAnchor;
			
			var finalRarity = ShareTroopsDB.Instance.GetEvolutionTroopsFinalRarity(info.PLVMaster.TroopsID);
			
			// The potential strip covers only the stars still reachable by evolution: final rarity
			// 4 over rarity 2 gives (4 - 2) * 45 = 90, and equal values collapse it to zero width.
			this._potentialValue.rightAnchor.absolute = 
				(((int)finalRarity) - ((int)maxRarity)) * rarityRightAnchor;
			// The anchor offsets set above take effect only once UpdateAnchors re-evaluates them.
			this._rarity.UpdateAnchors();
			this._potentialValue.UpdateAnchors();
			this._possessionCount.text = string.Format("{0}体所持",ShareTroopsDB.Instance.GetStoreNumOfTroops(info.PLVMaster.TroopsID));
			
		}
	};

	[System.Serializable]
	class StatusInfo {
		
		[SerializeField]
		UIWidget _widget;
		public UIWidget widget {
			get{ return this._widget; }
		}
		
		[SerializeField]
		UISprite _icon;
		
		[SerializeField]
		UISprite _attackType;
		[SerializeField]
		UISprite _element;
		
		[SerializeField]
		UILabel _cost;
		[SerializeField]
		UILabel _level;
		[SerializeField]
		UILabel _number;
		[SerializeField]
		UILabel _hp;
		[SerializeField]
		UILabel _attack;
		[SerializeField]
		UILabel _keep;
		[SerializeField]
		UILabel _attackIconValue;

		[SerializeField]
		UILabel _attackIconStr;

		public void setInfo(Share.TroopsInformation info) {
			var troops = info.troops;
			var param = info.PLVMaster;
			//--------------------------------------
			this._icon.setTroopsIcon(param.TroopsID);
			
			this._attackType.spriteName = GUI_SpriteName.Instance.GetAttackType(param.AttackType);
			this._element.spriteName = GUI_SpriteName.Instance.GetElementType(param.ElementType);
			
			this._attackIconStr.text = ShareTroopsDB.Instance.AttackIconStr(param.AttackType);

			//--------------------------------------
			this._cost.text = param.Cost.ToString();

			//--------------------------------------
			string levelStr = troops.Level.ToString();
			// Colour priority: max level wins over level-up-ready, and otherwise the default value
			// colour stays.
			var levelColor = Gui.Pallet.ARMY_VALUE_COLOR;

			if(troops.IsMaxLevel) {
				levelColor = Gui.Pallet.ARMY_LEVEL_COLOR_MAX;
				// At max level the number is replaced by a fixed word, so level 50 of 50 reads
				// that word followed by /50.
				levelStr = "最大";
			} else if(troops.canLevelup) {
				levelColor = Gui.Pallet.greenL55;
			}
			this._level.text = string.Format("{0}/{1}",levelStr,troops.MaxLevel);
			this._level.color = levelColor;

			//--------------------------------------
			this._number.text = (troops.IsMaxLevel)? "0":troops.Exp.ToString();

			//--------------------------------------
			setParam(this._hp, troops.Hp,troops.DeltaEfffect);
			setParam(this._attack, troops.Attack,troops.DeltaAttack);
			setParam(this._keep, troops.PLVMaster.BasePopulation,troops.DeltaKeep);
			setParam(this._attackIconValue, troops.PLVMaster.RangeAttack,troops.DeltaAttackIconValue);
		}

		/// <summary>
		/// Shows the base value alone, or the base with a signed bonus in green when the bonus is
		/// non-zero: 120 and 15 give 120(+15), 120 and -5 give 120(-5), 120 and 0 give 120 in the
		/// default colour. The zero case needs the plain format because the signed pattern would
		/// print a bare plus sign for zero.
		/// </summary>
		void setParam(UILabel label, int normalValue, int deltaValue) {
			string format = (deltaValue != 0)? "{0}({1:+#;-#})" : "{0}" ;
			label.color = ( deltaValue != 0)? 
				Gui.Pallet.greenL55 : Gui.Pallet.ARMY_VALUE_COLOR;
			label.text = string.Format(format,normalValue,deltaValue);
		}	
	}

	[System.Serializable]
	class SpInfo {

		[SerializeField]
		UILabel _title;

		[SerializeField]
		kgConvertWordWrap _sentence;

		[SerializeField]
		UILabel _gageValue;

		[SerializeField]
		UILabel _timeValue;

		public void setData(Share.TroopsData data) {
			var sp = data.SpecialAttackParam;
			// A missing parameter or a number of zero or below counts as having no special attack:
			// the title gets a placeholder word, and gauge and time read two dashes in the default
			// colour.
			if(sp == null || sp.no <= 0) {
                this._title.text = "なし";
                this._sentence.text = string.Empty;
                this._gageValue.text = "--";
                this._gageValue.color = Gui.Pallet.ARMY_VALUE_COLOR;
                this._timeValue.text = "--";
                this._timeValue.color = Gui.Pallet.ARMY_VALUE_COLOR;
				return;
			}
			this._title.text = sp.name;
			this._sentence.text = sp.ExplainText;
			// The gauge reads current over required count, for example 3/5, and takes the
			// max-level colour when the data reports a full gauge.
			this._gageValue.text = string.Format("{0}/{1}",data.Gauge,sp.consumeCount);
			this._gageValue.color = data.isSpFullGauge? Gui.Pallet.ARMY_LEVEL_COLOR_MAX : Gui.Pallet.ARMY_VALUE_COLOR;
			this._timeValue.text = data.CoolTime.ToString();
            this._timeValue.color = Gui.Pallet.ARMY_VALUE_COLOR;
		}
	}

	[System.Serializable]
	class SkillInfo {

		[SerializeField]
		UILabel _name;

		[SerializeField]
		kgConvertWordWrap _sentence;

		[SerializeField]
		GameObject _leaderRole;

		public void setSkill(Share.OffenseSkillParameterInfomation skill,LeaderEffect role) {
			// Only the offense role shows the marker; helper and defense do not.
			_leaderRole.gameObject.SetActive(role == LeaderEffect.offense);
			if(skill == null || skill.SkillNo <= 0) {
				setEmpty();
				return;
			}
			this._name.text = skill.name;
			// Any role other than none, defense and helper included, switches to the leader
			// wording.
			this._sentence.text = (role == LeaderEffect.none)? skill.sentence : skill.leaderSentence;
			// Green highlight only for the offense and helper roles.
			bool isOffense = role == LeaderEffect.offense || role == LeaderEffect.helper;
			this._sentence.color = isOffense? Gui.Pallet.greenL55 : Gui.Pallet.ARMY_VALUE_COLOR;
		}

		public void setSkill(Share.DefenseSkillParameterInfomation skill, bool isLeader) {
			_leaderRole.gameObject.SetActive(isLeader);
			// Same emptiness rule as the offense overload: a null skill or a number of zero or
			// below shows the placeholder name and no text.
			if(skill == null || skill.SkillNo <= 0) {
				setEmpty();
				return;
			}
			this._name.text = skill.name;
			this._sentence.text = isLeader? skill.leaderSentence : skill.sentence;
			this._sentence.color = isLeader ? Gui.Pallet.greenL55 : Gui.Pallet.ARMY_VALUE_COLOR;
		}

		private void setEmpty() {
			this._name.text = "なし";
			this._sentence.text = string.Empty;
		}
	};

    [System.Serializable]
    class WeaponInfo {

		public UILabel _name;
		public kgConvertWordWrap _text;
		public UISprite _rarity;

		public GameObject _conditionsRoot;
		public UILabel[] _conditionTags;
		public UILabel[] _conditions;

		public void setWeapon(Share.WeaponParameterInformation weapon) {
			// With no weapon the name gets a placeholder and the description, rarity and
			// conditions are hidden; the non-null path below turns description and rarity back on
			// because an earlier null weapon may have hidden them.
			if(weapon == null) {
				this._name.text = "なし";
				this._text.gameObject.SetActive(false);
				this._rarity.gameObject.SetActive(false);
				this._conditionsRoot.SetActive(false);
				return;
			}

			this._text.gameObject.SetActive(true);
			this._rarity.gameObject.SetActive(true);

			this._name.text = weapon.Name;
			this._text.text = weapon.sentence;
            // The rarity bar grows by 49 units per step from its left edge and counts from zero:
            // rarity 2 puts the right edge 147 past the left.
            this._rarity.rightAnchor.absolute = this._rarity.leftAnchor.absolute + 49 * ((int)weapon.Rarity + 1);
			this._rarity.UpdateAnchors();

			setCondition(weapon);
		}

		/// <summary>
		/// Fills exactly two condition slots, so both label arrays and param.Conditions need at
		/// least two entries.
		/// </summary>
		private void setCondition(Share.WeaponParameterInformation param) {
			this._conditionsRoot.SetActive(true);
			// With no conditions at all, slot 0 shows a generic tag with a placeholder value and
			// slot 1 is hidden.
			if(param.isNoCondition()) {
				this._conditionTags[0].text ="装備条件：";
				this._conditions[0].text ="なし";
				for(int i = 1; i < 2; i++) {
					this._conditionTags[i].gameObject.SetActive(false);
				}
				return;
			}

			for(int i = 0; i < 2; i++) {
				var condition = param.Conditions[i];
				// A NONE slot hides its tag, so a weapon with only a second condition shows that
				// slot alone, still numbered 2.
				if(condition.TypeEnum == Share.WEAPON_CONDITION_TYPE.NONE) {
					this._conditionTags[i].gameObject.SetActive(false);
					continue;
				}

				this._conditionTags[i].gameObject.SetActive(true);
				// Tags are numbered from one, so slot index 0 is labelled as condition 1.
				this._conditionTags[i].text = string.Format("装備条件{0}：",i+1);

				var label = this._conditions[i];
				var db = ShareTroopsDB.Instance;
				// The raw condition value is cast to the enum that matches its type to look up the
				// display string; any other type leaves the label text as it was.
				switch(condition.TypeEnum) {
					case Share.WEAPON_CONDITION_TYPE.ELEMENT:
						label.text = "属性：" + db.ElementStr((Share.ELEMENT_TYPE)condition.Condition);
						break;
					case Share.WEAPON_CONDITION_TYPE.ATTACK_TYPE:
						label.text = "兵種：" + db.AttackIconStr((Share.ATTACK_ICON_TYPE)condition.Condition);
						break;

					case Share.WEAPON_CONDITION_TYPE.TROOPS_TYPE:
						label.text = "タイプ：" + db.TroopsTypeStr((Share.TROOPS_TYPE)condition.Condition);
						break;
                }
			}
		}
    };

    [System.Serializable]
    class Dbg {
        public bool isShowDbg;

        public UIWidget dbgRoot;
        public UIButton leftButton;
        public UIButton rightButton;
        public UIInput input;
        public UILabel noLabel;

        public int[] troopsNos;
        [System.NonSerialized] public int currentNo;
        [System.NonSerialized] public int currentIndex;

        public bool GEN_TROOP_NOS;
    }

    [SerializeField]
    UISprite _bg;

    [SerializeField]
    BasicInfo _basicInfo;

    [SerializeField]
    StatusInfo _statusInfo;

    [SerializeField]
    SpInfo _spInfo;

    [SerializeField]
    SkillInfo _leaderSkillInfo;

    [SerializeField]
    SkillInfo _armorSkillInfo;

    [SerializeField]
    WeaponInfo _weaponInfo;

    [SerializeField]
    UISprite _troopsNormal;

    [SerializeField]
    UISprite _troopsImage;

    [SerializeField]
    GUI_TownB_Lock _lock;                       // ロック

    [SerializeField]
    UILabel _nowLoading;

    [SerializeField]
    BoxCollider _closeButton;                   // 閉じる

    [SerializeField]
    Dbg _dbg;

    /// <summary>
    /// Role the shown unit plays; it decides which skill wording, highlight and leader marker the
    /// two skill panels use.
    /// </summary>
    public enum LeaderEffect {
        none,
        offense,
        defense,
        helper,
    }

    /// <summary>
    /// The record on screen; it is null until the first assignment, which the lock click handler
    /// and the texture release check before use.
    /// </summary>
    private Share.TroopsInformation _info = null;
    private Share.TroopsInformation info {
        get {
            return this._info;
        }
        set {
            // Stored before any panel call, since the rest of the setter reads it back through the
            // getter.
            this._info = value;
            var data = this.info.troops;
            this._basicInfo.setInfo( this.info );
            this._statusInfo.setInfo( this.info );
            this._spInfo.setData( data );

            // Offense and helper both ask for the leader variant of the offense skill; only
            // defense asks for the leader variant of the defense skill.
            bool isOffense = this.currentTadisplayType == LeaderEffect.offense ||
                this.currentTadisplayType == LeaderEffect.helper;
            var offenseSkill = this.info.GetOffenseSkill( isOffense );
            this._leaderSkillInfo.setSkill( offenseSkill, this.currentTadisplayType );
            bool isDefense = this.currentTadisplayType == LeaderEffect.defense;

            var armorSkill = this.info.GetDefenseSkill( isDefense );
            this._armorSkillInfo.setSkill( armorSkill, isDefense );
            this._weaponInfo.setWeapon( data.WeaponPara );
            UISprite troopsImage;
            //---------------------------------------
            troopsImage = this._troopsImage;

            // The previous portrait stays hidden and the loading label stays up until one of the
            // callbacks below runs.
            troopsImage.gameObject.SetActive( false );
            this._nowLoading.gameObject.SetActive( true );

            Gui.TroopsImageLoader loader = Gui.TroopsImageLoader.Instance;
            this.initAtlas();
                
            loader.loadImage( this.info.PLVMaster.TroopsID, 
                (Gui.TroopsImageTextures textures)=> {
                    // The release is registered only on success, so the exit event frees this
                    // unit's image, and a failed load registers nothing.
                    CityMain.setExitEvent( new Action( this.disposeTroopsImageTexture ) );
                    this._nowLoading.gameObject.SetActive( false );
                    this._troopsImage.material.SetTexture( "_MainTex", textures.tex );
                    this._troopsImage.material.SetTexture( "_AlphaTex", textures.sleeve );
                    this._troopsImage.gameObject.SetActive( true );
                },
                (string alertMessage)=> {
                    Debug.LogError( alertMessage );
                    this._nowLoading.gameObject.SetActive( false );
                }
            );

            // Keeps the debug cursor in step, so the arrow buttons start from the unit just shown.
            if( this._dbg.isShowDbg ) {
                this._dbg.currentNo = this.info.PLVMaster.TroopsID;
            }

            if( this._lock != null ) {
                // The lock is bound to the troop's uid, the one clicking it locks by, and shows its lock.
                this._lock.targetNo = this.info.troops.UID;
                this._lock.state = this.info.troops.IsLock;
            }
        }
    }
    
    /// <summary>
    /// Ignores a null target. showLock toggles the lock button, staff sets the role the setter
    /// reads, and the setter runs before the screen opens.
    /// </summary>
    public void Show(Share.TroopsData target,bool showLock = true ,LeaderEffect staff = LeaderEffect.none) {
        if(target == null) {
            return;
        }
		this.currentTadisplayType = staff;
        this._lock.gameObject.SetActive(showLock);
		//NEW
		if (ShareFlagDB.Instance.IsNewTroopsData (target.UID)) {
			ShareFlagDB.Instance.RemoveTroosDataNewFlag (target.UID);
		}
        this.info = target;
        this.controller.Open<GUI_TownB_TroopsStatus>();
    }

    private LeaderEffect currentTadisplayType;
    /// <summary>
    /// Shows a unit without the owned count and with the close button visible; OnDisable undoes
    /// both.
    /// </summary>
    public void ShowActing(Share.TroopsData act) {
        if(act == null) {
            return;
        }

        this._basicInfo.active = false;
        if(this._closeButton != null) {
            this._closeButton.gameObject.SetActive( true );
        }


        // The display type is reset before info is assigned, so the skill panels show no role
        // left over from an earlier Show call.
        this.currentTadisplayType = LeaderEffect.none;
        this.info = act;
        this.controller.Open<GUI_TownB_TroopsStatus>();
    }
	
    /// <summary>
    /// Returns false without opening for a null target; otherwise it opens with the owned count and
    /// lock hidden and the portrait's collider disabled.
    /// </summary>
    public bool ShowTroopsDataOutsideTown(Share.TroopsData target) {
        var info = target;
        if(info == null) {
            return false;
        }
        this.currentTadisplayType = LeaderEffect.none;
        this.info = info;
        this._basicInfo.active = false;
        this._troopsNormal.collider.enabled = false;
        this._lock.gameObject.SetActive(false);
        this.controller.Open<GUI_TownB_TroopsStatus>();
        return true;
    }

	/// <summary>
	/// Anchors the basic panel horizontally to the town panel and vertically to the navigation
	/// frame, and the stat panel to the town panel on three sides with its top on the main frame.
	/// </summary>
	public override void setupLayout (GUI_TownB_ContentsLayout contentsLayout, UIPanel baseTown) {
        var parent = this._basicInfo.basicInfo;
        parent.leftAnchor.target = baseTown.transform;
        parent.rightAnchor.target = baseTown.transform;
        parent.bottomAnchor.target = contentsLayout.NavigateFrame;
        parent.topAnchor.target = contentsLayout.NavigateFrame;

        var status = this._statusInfo.widget;
        status.leftAnchor.target = baseTown.transform;
        status.rightAnchor.target = baseTown.transform;
        status.bottomAnchor.target = baseTown.transform;
        status.topAnchor.target = contentsLayout.MainFrame;

        this._troopsNormal.topAnchor.target = baseTown.transform;
        this._dbg.dbgRoot.bottomAnchor.target = baseTown.transform;
    }


	/// <summary>
	/// Background and debug strip are prepared before any Show call.
	/// </summary>
	void Awake() {
        initBg();
        this.initDbg();
    }

    void Start() {
        // Event handlers are subscribed once, when the component starts.
        this.observeEvt();
    }

    void OnDisable() {
        this.disposeTroopsImageTexture();
        // Restores the defaults that ShowActing, ShowTroopsDataOutsideTown and Show(showLock:
        // false) change, so the next Show starts from the normal layout.
        this._basicInfo.active = true;
        if(this._lock != null) {
            this._lock.hideLabel();
            this._lock.gameObject.SetActive(true);
        }
        if( this._closeButton != null ) {
            this._closeButton.gameObject.SetActive( false );
        }
    }
	
	void OnDestroy() {
        // Drops the background texture that initBg assigned to the shared atlas material.
        this._bg.atlas.spriteMaterial.mainTexture = null;
    }

    bool _atlasAssigned = false;

    /// <summary>
    /// Copies the atlas for the portrait sprite only once per component, on the first info
    /// assignment.
    /// </summary>
    private void initAtlas() {
        if( this._atlasAssigned == true ) {
            return;
        }

        Gui.Root.CopyAtlas( this._troopsImage );

        this._atlasAssigned = true;
    }


    private void observeEvt() {
        
        if( this._lock != null ) {
            this._lock.onClickedEvt += (bool isLock)=> {
                if(this.info == null) {
                    return ;
                }
                // The communication indicator stays up for the round trip and is hidden on any
                // reply.
                GUI_ServerCommunicate.Instance.show = true;

                ShareTroopsDB.Instance.LockTroopsAsync( this.info.troops.UID, isLock, ( bool valueResult, Share.SERVER_CODE serverResult )=> {
                    GUI_ServerCommunicate.Instance.show = false;
                    // A failed reply opens the common error window and leaves the lock display as
                    // it was; on success the display follows the value the server returned, not
                    // the one clicked.
                    if( serverResult != Share.SERVER_CODE.SUCCESS ) {
                        var w = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                        w.showServerCommonError( 0, serverResult, null );
                        return;
                    }
                    this._lock.updateLockState( valueResult );
                } );
            };
        }

        if( this._closeButton != null ) {

            UIEventListener.Get( this._closeButton.gameObject ).onClick += ( GameObject target ) => {
                // Reports the close action, then steps the content controller back.
                ShareAction.Instance.GameAction( Share.ACTION.CLOSE, null );
                this.controller.Back( true );

            };
        }
    }
    /// <summary>
    /// Unit number whose image the debug loader holds; 0 means none is held.
    /// </summary>
    private int Troops_No_Old = 0;

    private void disposeTroopsImageTexture() {
        Gui.TroopsImageLoader loader = Gui.TroopsImageLoader.Instance;
        // This releases the current unit's portrait (none before a unit is shown) and unregisters
        // itself, so it runs at most once per load through the exit event.
        if( this.info != null ) {
            loader.releaseImage( this.info.PLVMaster.TroopsID );
        }
        // Unregisters the exit event that the successful load in the info setter registered.
        CityMain.removeExitEvent( new Action( this.disposeTroopsImageTexture ) );
    }

    void initBg() {
        Gui.Root.CopyAtlas( this._bg );

        Gui.SharedTexture _gui = Gui.SharedTexture.Instance;
        // The background texture arrives asynchronously; MarkAsChanged makes the sprite redraw
        // with it.
        _gui.getBgTextureAsync( "TroopsImageNormalBG", ( Texture2D textureBG ) => {
            this._bg.atlas.spriteMaterial.mainTexture = textureBG;

            this._bg.MarkAsChanged();

        } );
    }
    
    // ********** DEBUG UI **********

    private void initDbg() {
        // With debug off the strip is hidden and no handlers are attached.
        if( !this._dbg.isShowDbg ) {
            this._dbg.dbgRoot.gameObject.SetActive(false);
            return;
        }


        this._dbg.dbgRoot.gameObject.SetActive(true);
        UIEventListener.Get(this._dbg.rightButton.gameObject).onClick += (GameObject go) => {
            // IndexOf gives -1 when the current number is not in the list, so the right button
            // moves to the first entry; past the last entry it wraps to the first.
            int currentNo = Array.IndexOf(this._dbg.troopsNos,this._dbg.currentNo);

            ++currentNo;
            if(this._dbg.troopsNos.Length <= currentNo) {
                currentNo = 0;
            }

            this._dbg.currentNo = this._dbg.troopsNos[currentNo];
            this.dbgUpdateImg(this._dbg.currentNo);
        };

        UIEventListener.Get(this._dbg.leftButton.gameObject).onClick += (GameObject go) => {
            // From -1 the left button reaches -2 and wraps to the last entry, as it does from the
            // first entry.
            int currentNo = Array.IndexOf(this._dbg.troopsNos,this._dbg.currentNo);

            --currentNo;
            if(currentNo < 0) {
                currentNo = this._dbg.troopsNos.Length - 1;
            }
            
            this._dbg.currentNo = this._dbg.troopsNos[currentNo];
            this.dbgUpdateImg(this._dbg.currentNo);
        };

        // Submitted text is parsed and snapped to the nearest listed number, and the label shows
        // it with four digits, e.g. 42 becomes 0042; text that is not a number throws, the catch
        // swallows it, and nothing changes.
        this._dbg.input.onSubmit.Add(new EventDelegate(()=>{
            string str = UIInput.current.value;
            try {
                int no = Convert.ToInt32(str);
                no = this.nearNo(no);
                this._dbg.noLabel.text = no.ToString("D4");
                this._dbg.currentNo = no;
                dbgUpdateImg(no);
            } catch(Exception) {

            }
        } ));
    }


    /// <summary>
    /// Returns an exact match at once, otherwise the entry at the smallest distance, with ties
    /// going to the earlier entry because the comparison is strict: list 3, 7, 12 and input 9 give
    /// distances 6, 2, 3, so 7. If every distance is 99999 or more, index stays 0 and the first
    /// entry is returned.
    /// </summary>
    public int nearNo(int DataNo) {
        int nearNumber = 99999;
        int index = 0;
        for( int i = 0; i < this._dbg.troopsNos.Length; i++ ) {
	        int diff = Mathf.Abs(DataNo - this._dbg.troopsNos[i]);
            if( diff == 0 ) {
                return this._dbg.troopsNos[i];
            }
            if( diff < nearNumber ) {
                nearNumber = diff;
                index = i;
            }
        }
        return this._dbg.troopsNos[index];
    }

	/// <summary>
	/// Builds a level-1 record for the number and refreshes only the basic panel and the portrait;
	/// info and the other panels keep what they showed.
	/// </summary>
	public void dbgUpdateImg(int No)
	{
        int _No = No;
        GUI_TownB_TroopsStatus _this = this;

        this._dbg.noLabel.text = "No."+_No.ToString();
        Share.TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(_No);
        info.troops = ShareTroopsDB.Instance.GetTroopsLevel1DataByNo(_No);
        this._basicInfo.setInfo(info);

        UISprite troopsImage;
        //---------------------------------------
        troopsImage = this._troopsImage;

        troopsImage.gameObject.SetActive( false );
        this._nowLoading.gameObject.SetActive( true );

        // The flag stays off while this load runs and is set back on in both callbacks.
        Gui.Root.textureData.isUpdateRealWorldTexture = false;

        Gui.TroopsImageLoader loader = Gui.TroopsImageLoader.Instance;
        // Frees the image from the previous debug load before starting the next; Troops_No_Old is
        // set only on success, so a failed load leaves nothing to free.
        if(this.Troops_No_Old != 0) {
            loader.releaseImage(this.Troops_No_Old);
            this.Troops_No_Old = 0;
        }

        loader.loadImage( _No,
            ( Gui.TroopsImageTextures textures ) => {
                _this.Troops_No_Old = _No;
                Gui.Root.textureData.isUpdateRealWorldTexture = true;
                this._nowLoading.gameObject.SetActive( false );
                this._troopsImage.material.SetTexture( "_MainTex", textures.tex );
                this._troopsImage.material.SetTexture( "_AlphaTex", textures.sleeve );
            },
            ( string alertMessage ) => {
                Gui.Root.textureData.isUpdateRealWorldTexture = true;
                this._nowLoading.gameObject.SetActive( false );
            }
        );
	}

}
