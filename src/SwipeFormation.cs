/*
 * Drives one formation member through a scripted detour during battle. SetRouteMove builds
 * jittered waypoints from a chain of transforms and starts Routing. When the member reaches the
 * last waypoint, it switches to Getting and is re-parented to that segment's transform.
 * SetBreakFree then throws it upward under gravity for one second, after which it returns to its
 * original parent and the local pose saved in Awake. Update does nothing unless the battle script
 * is in the Battle state.
 */
using UnityEngine;

public class SwipeFormation : MonoBehaviour
{
	// バトル中ルーチン用
	private enum FormationStat
	{
		None,		// 特殊行動なし
		Routing,	// 経路予約中
		Getting,	// キングに掴まる
		BreakFree	// キングの掴み解除
	};
	/// <summary>
	/// Cycle of states: None, then Routing from SetRouteMove, then Getting when the route ends,
	/// then BreakFree from SetBreakFree, and back to None.
	/// </summary>
	private FormationStat Stat = FormationStat.None;

	private Vector3[] Route = null;
	/// <summary>
	/// Index into Route of the waypoint being walked to; -1 until a route is set.
	/// </summary>
	private int RouteStep = -1;
	/// <summary>
	/// RouteTrash[i] is the transform the segment toward Route[i] starts from; the member is
	/// attached to the entry for the final step.
	/// </summary>
	private Transform[] RouteTrash = null;

	private Vector3 Desetination = Vector3.zero;
	/// <summary>
	/// Routing speed in world units per second.
	/// </summary>
	private float RoutingSpeed = 30.0f;
	private Transform GettingParent = null;
	private float BreakTimer = 0.0f;
	private Vector3 BreakVelocity = Vector3.zero;

	private Vector3 ChildInitPos = Vector3.zero;
	private Quaternion ChildInitRot = Quaternion.identity;

	/// <summary>
	/// Counts down only while in Getting; SetStripEffect re-arms it only after it has run out.
	/// </summary>
	private float StripEffectTimer = 0.0f;

	//内部
	public SwipeBattle BattleScript;


	// ------------------------------------------------------------
	// 初期化
	// ------------------------------------------------------------
	void Awake()
	{
		// The local pose is stored once so the end of BreakFree can snap the member back to it.
		ChildInitPos = this.transform.localPosition;
		ChildInitRot = this.transform.localRotation;
	}

	void Start()
	{
		StripEffectTimer = 0.0f;
	}

	// ------------------------------------------------------------
	// アップデート
	// ------------------------------------------------------------
	void Update()
	{
		// デフォルト状態では無意味なアップデート
		if(this.BattleScript.GetGameStat() == SwipeBattle.GameStat.Pause){ return; }
		// デフォルト状態では無意味なアップデート
		if(this.BattleScript.GetGameStat() != SwipeBattle.GameStat.Battle){ return; }

		// 特殊行動中処理分岐
		switch(this.Stat)
		{
			// 経路予約行動中
			case FormationStat.Routing:
				{
					// 移動目標指定
					Vector3 direction = this.Desetination - this.transform.position;
					// 対象となる方向を見る
					this.transform.rotation = Quaternion.LookRotation(direction);
					// 移動
					this.transform.Translate(this.transform.forward * this.RoutingSpeed * Time.deltaTime,Space.World);
					// 移動地点に辿り着いたら次へ
					if(direction.sqrMagnitude <= 0.2f){
						// 次地点をセット
						if(this.RouteStep < (this.Route.Length - 1)){
							// 次の移動地点情報
							this.RouteStep++;
							// A waypoint counts as reached within a squared distance of 0.2, about
							// 0.45 units; the next waypoint is used without the small offset
							// applied to the first one.
							this.Desetination = this.Route[this.RouteStep];
						}else{
							this.Stat = FormationStat.Getting;
							// The current parent is remembered so that SetBreakFree can re-attach
							// the member to it.
							this.GettingParent = this.transform.parent;			// デフォルトの親子関係保持
							// 絡まる部分だった場合
							this.transform.parent = this.RouteTrash[this.RouteStep];
						}
					}
				}
				break;
				// キングに絡まった行動中
			case FormationStat.Getting:
				{
					if(this.StripEffectTimer > 0.0f) {
						this.StripEffectTimer -= Time.deltaTime;
					}
				}
				break;

				// 振り解き中
			case FormationStat.BreakFree:
				{
					// 振り解き時間内
					if((this.BreakTimer -= Time.deltaTime) > 0.0f){
						// Simple ballistic motion: the position follows BreakVelocity, and y loses
						// 20 units/s every second for the one second that BreakTimer lasts.
						this.transform.position += this.BreakVelocity * Time.deltaTime;
						this.BreakVelocity.y -= 20.0f * Time.deltaTime;
					// 移動終了
					}else{
						// The timer check decrements first, so the frame that crosses zero
						// restores the pose instead of moving.
						this.Stat = FormationStat.None;
						// デフォルト行動に戻る
						this.transform.localPosition = this.ChildInitPos;
						this.transform.localRotation = this.ChildInitRot;
					}
				}
				break;

			default:
				break;
		}
	}

	//--------------------------
	// 絡み移動へセット
	//--------------------------
	public void SetRouteMove(bool Able,Transform[] routepos=null)
	{
		if(Able){
			// Calls made while any move is in progress, and calls with Able false, change nothing.
			if(this.Stat == FormationStat.None) {
				// 初期化
				this.Stat = FormationStat.Routing;

				// Route has one point fewer than routepos. Each waypoint lies at a random point on
				// the segment from routepos[i] to routepos[i+1], with both ends jittered by up to
				// 0.1. For example, 4 transforms give 3 waypoints.
				this.Route = new Vector3[routepos.Length-1];
				this.RouteTrash = new Transform[routepos.Length -1];
				// 経路コピー
				for(int i=0; i<this.Route.Length; i++){
					Vector3 start	= routepos[i].position		+ Random.insideUnitSphere * 0.1f;
					Vector3 end		= routepos[i+1].position	+ Random.insideUnitSphere * 0.1f;
					this.Route[i] = Vector3.Lerp(start, end, Random.Range(0.0f,1.0f));
					this.RouteTrash[i] = routepos[i];
				}

				this.RouteStep = 0;
				// 操作キャラの経路調整
				Vector3 ofs_pos = Random.insideUnitSphere * 0.02f;
				ofs_pos.y = 0.0f;
				// Only the first destination gets an extra horizontal offset of up to 0.02; y is
				// zeroed so the offset does not lift it.
				this.Desetination = this.Route[0] + ofs_pos;
			}
		}
	}

	//--------------------------
	// 絡まり解除設定
	//--------------------------
	public void SetBreakFree()
	{
		if(this.Stat == FormationStat.Getting)
		{
			this.Stat = FormationStat.BreakFree;
			// 親に戻る
			this.transform.parent = this.GettingParent;
			this.BreakTimer = 1.0f;
			this.BreakVelocity = Random.insideUnitSphere * 30.0f;
			// y is mirrored to non-negative, so the break-free throw never starts downward.
			if(this.BreakVelocity.y < 0.0f){ this.BreakVelocity.y = -this.BreakVelocity.y; }
		}
	}


	//--------------------------
	// 移動中か
	//--------------------------
	public bool IsRouteMoving()
	{
		// True in every state except None, including Getting and BreakFree.
		return this.Stat != FormationStat.None;
	}

	//--------------------------
	// ストリップ表示設定
	//--------------------------
	public void SetStripEffect()
	{
		if(this.StripEffectTimer <= 0.0f) {
			// A new random duration of 0.05 to 0.3 s is drawn only when the previous one has
			// expired.
			this.StripEffectTimer = Random.Range(0.05f, 0.3f);
		}
	}
}
