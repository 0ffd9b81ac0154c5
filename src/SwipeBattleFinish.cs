/*
 * Runs the end-of-battle win or lose sequence. StartSequence stores the outcome, sets the state to
 * Exec and calls BattleFinishInit, which locks the battle's controls, camera and GUI, moves a
 * finish camera to the player crystal, plays its animation and spawns crystal and effect prefabs.
 * On a win with an enemy crystal present, it also spawns four groups of teams at fixed positions.
 * Update waits in Exec until the camera animation stops, or until Fire1 is held after one second,
 * then moves to End, which IsFinished reports.
 */
using UnityEngine;

public class SwipeBattleFinish : MonoBehaviour {
  public SwipeBattle BattleScript;
  public GameObject MainCameraObj;
  //カメラ演出用オブジェクト
  public SwipeKing PlayerCrystal;
  public SwipeKing EnemyCrystal;
  public GameObject WinCrystalPref;
  public GameObject WinEff01Pref;
  public GameObject WinEff02Pref;
  public GameObject LoseCrystalPref;
  public GameObject LoseEff01Pref;
  public GameObject LoseEff02Pref;
  private GameObject WinCrystalObj;
  private GameObject WinEff01Obj;
  private GameObject WinEff02Obj;
  private GameObject LoseCrystalObj;
  private GameObject LoseEff01Obj;
  private GameObject LoseEff02Obj;

  public GameObject WinCamObj;
  public GameObject LoseCamObj;
  private GameObject BattleFinishCamObj;
  private bool m_bIsWin;
  private float m_fTimer;
  private BattleFinishStat m_Stat= BattleFinishStat.None;
  /// <summary>
  /// Spawn points for group 0 in the win sequence, all at y = 0. The four arrays hold 9, 9, 2 and 2
  /// points, so a win spawns 22 teams.
  /// </summary>
  Vector3[] team1_Pos = new Vector3[]{
      new Vector3(-23.8f,0.0f,-0.6f),
      new Vector3(-17.9f,0.0f,8.6f),
      new Vector3(-6.9f,0.0f,7.7f),
      new Vector3(11.3f,0.0f,-3.5f),
      new Vector3(28.1f,0.0f,-0.5f),
      new Vector3(32.5f,0.0f,11.5f),
      new Vector3(14.5f,0.0f,16.2f),
      new Vector3(17.0f,0.0f,-5.8f),
      new Vector3(17.9f,0.0f,9.5f)};
  Vector3[] team2_Pos = new Vector3[]{
       new Vector3(-12.0f,0.0f,0.0f),
       new Vector3(-25.6f,0.0f,11.6f),
       new Vector3(1.20f,0.0f,-0.1f),
       new Vector3(3.70f,0.0f,7.2f),
       new Vector3(12.8f,0.0f,7.1f),
       new Vector3(21.8f,0.0f,5.8f),
       new Vector3(21.1f,0.0f,14.0f),
       new Vector3(28.1f,0.0f,5.4f),
       new Vector3(29.4f,0.0f,-10.1f)};
  Vector3[] team3_Pos = new Vector3[]{
       new Vector3(26.0f,0.0f,9.9f),
       new Vector3(21.8f,0.0f,-2.8f)};
  Vector3[] team4_Pos = new Vector3[]{
       new Vector3(29.4f,0.0f,-6.9f),
       new Vector3(42.4f,0.0f,13.0f)};
  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

    switch (m_Stat) {
      case BattleFinishStat.None:
        break;
      case BattleFinishStat.Exec:    // 通常処理 
        m_fTimer += Time.deltaTime;
        // BattleFinishCamObj is only assigned in BattleFinishInit, so Exec must be entered through
        // StartSequence. The one-second floor ignores an early Fire1: at m_fTimer = 0.5 a held
        // button does nothing. Once the animation stops, the sequence ends with or without input.
        if (!BattleFinishCamObj.animation.isPlaying ||
          ((m_fTimer >= 1.0f) && Input.GetButton("Fire1"))) {//キー入力  
          m_Stat = BattleFinishStat.End;
        }
        break;
      case BattleFinishStat.End:    // 終了処理 
        break;
    }
  }
  /**
   * 勝利・敗北の演出
   */
  void BattleFinishInit() {
    // EnemyCrystal may be missing, so it is null-checked here and again before the win spawning.
    // PlayerCrystal is used without a check.
    PlayerCrystal.DestroyHPGauge();
    if (EnemyCrystal) EnemyCrystal.DestroyHPGauge();
    m_fTimer = 0.0f;
    //forbidden
    GameObject forbidden = GameObject.Find("Forbidden");
    if (forbidden) forbidden.SetActive(false);
    // Zeroes the cost and locks team, camera and button control so the player cannot act while the
    // sequence plays.
    BattleScript.m_Param.m_Cost = 0.0f;//cost
    BattleScript.SetLockTeamControl(true);
    BattleScript.GUIPause();
    BattleScript.SetCameraControlLock(true);
    BattleScript.CameraScript.SetEnabled(false);
    BattleScript.CameraScript.enabled = false;
    BattleScript.SetButtonActive(false);
    BattleScript.m_Param.m_bIsFloatingOn = false;
    GameObject CrystalPref, Eff01Pref, Eff02Pref;
    Transform CrystalTransform;

    // Both branches take the player crystal's transform, so even a win is centred on the player
    // crystal.
    if (m_bIsWin) {
      BattleFinishCamObj = WinCamObj;
      CrystalPref = WinCrystalPref;
      Eff01Pref = WinEff01Pref;
      Eff02Pref = WinEff02Pref;
      CrystalTransform = PlayerCrystal.transform;
    } else {
      BattleFinishCamObj = LoseCamObj;
      CrystalPref = LoseCrystalPref;
      Eff01Pref = LoseEff01Pref;
      Eff02Pref = LoseEff02Pref;
      CrystalTransform = PlayerCrystal.transform;
    }
    //カメラ演出
    iTween.Stop(MainCameraObj);
    // The camera object is moved to the crystal before "Take 001" starts, so the animation plays
    // from that spot.
    BattleFinishCamObj.transform.position = CrystalTransform.position;
    BattleFinishCamObj.animation.Play("Take 001");
    GameObject obj;
    // Each of the three spawned objects goes on the "ForegroundRender" layer.
    obj = Instantiate(CrystalPref, CrystalTransform.position, Quaternion.identity) as GameObject;
    obj.layer = LayerMask.NameToLayer("ForegroundRender");
    obj = Instantiate(Eff01Pref, CrystalTransform.position, Quaternion.identity) as GameObject;
    obj.layer = LayerMask.NameToLayer("ForegroundRender");
    obj = Instantiate(Eff02Pref, CrystalTransform.position, Quaternion.identity) as GameObject;
    obj.layer = LayerMask.NameToLayer("ForegroundRender");
    //player crystal--off
    PlayerCrystal.gameObject.SetActive(false);
    //win
    if (EnemyCrystal && m_bIsWin) {
      EnemyCrystal.gameObject.SetActive(false);
      GameObject Strip_Obj;
      // In each loop, the second argument to SpawnStripTeam is the group index, 0 to 3. Every team
      // is turned 180 degrees about y, flagged bPartsCollecting and has its bullet icon removed.
      for (int i = 0; i < team1_Pos.Length; i++) {
        Strip_Obj = BattleScript.SpawnStripTeam(team1_Pos[i], 0);
        Strip_Obj.transform.rotation = Quaternion.Euler(0, 180, 0);
        Strip_Obj.GetComponent<SwipeTeam>().bPartsCollecting = true;
        Strip_Obj.GetComponent<SwipeTeam>().DestroyBulletIcon();
      }
      for (int i = 0; i < team2_Pos.Length; i++) {
        Strip_Obj = BattleScript.SpawnStripTeam(team2_Pos[i], 1);
        Strip_Obj.transform.rotation = Quaternion.Euler(0, 180, 0);
        Strip_Obj.GetComponent<SwipeTeam>().bPartsCollecting = true;
        Strip_Obj.GetComponent<SwipeTeam>().DestroyBulletIcon();
      }
      for (int i = 0; i < team3_Pos.Length; i++) {
        Strip_Obj = BattleScript.SpawnStripTeam(team3_Pos[i], 2);
        Strip_Obj.transform.rotation = Quaternion.Euler(0, 180, 0);
        Strip_Obj.GetComponent<SwipeTeam>().bPartsCollecting = true;
        Strip_Obj.GetComponent<SwipeTeam>().DestroyBulletIcon();
      }
      for (int i = 0; i < team4_Pos.Length; i++) {
        Strip_Obj = BattleScript.SpawnStripTeam(team4_Pos[i], 3);
        Strip_Obj.transform.rotation = Quaternion.Euler(0, 180, 0);
        Strip_Obj.GetComponent<SwipeTeam>().bPartsCollecting = true;
        Strip_Obj.GetComponent<SwipeTeam>().DestroyBulletIcon();
      }
    }
  }

  /**
   * 演出再生中かを確認
   */
  public bool IsFinished() {
    // True only after Exec has ended; it stays false in None and while the sequence is running.
    if (m_Stat == BattleFinishStat.End) return true;
    return false;
  }

  /**
   * 再生
   */
  public void StartSequence(bool b) {
    // m_bIsWin must be set before BattleFinishInit, because that method uses it to pick the win or
    // lose camera and prefabs.
    m_bIsWin = b;
    m_Stat = BattleFinishStat.Exec;
    BattleFinishInit();
  }


  /// <summary>
  /// The state only moves None → Exec → End in the code shown; nothing sets it back.
  /// </summary>
  private enum BattleFinishStat {
    None,
    Exec,
    End
  }


}
