/*
 * Moves and animates a town NPC sprite. StartMovePosition turns the NPC toward a target and enters
 * Walk. Each Update then steps it along its forward axis until it is close, snaps it to the target
 * and switches to the wait animation. The other Set methods stop the NPC in place by resetting
 * _stopPos and choosing an animation. Awake looks up the SprAnimControlTown component, which must
 * be on the same GameObject, before any animation call.
 */
using UnityEngine;

public class NpcControl : MonoBehaviour {
	public enum NpcState{
		None = 0,
		Standby,
		Walk,
	}
	public enum NpcAnimNum
	{
		None = -1,
		Standby,
		Standby2,
		Run,
		Walk,
		Pleased,
		Appeal,
		Sit,
	}
	public NpcControl.NpcState State;
	private Vector3 _stopPos;
	private float _speed = 1f;
	private SprAnimControlTown _sprControl;
	public NpcControl.NpcAnimNum CurAnimNum = NpcControl.NpcAnimNum.None;
	public NpcControl.NpcAnimNum WaitAnimNum = NpcControl.NpcAnimNum.Standby2;
	/// <summary>
	/// Indexed by NpcAnimNum value: Standby (0) maps to Action01, and Sit (6) maps to Action07.
	/// None (-1) has no entry.
	/// </summary>
	private static string[] text = new string[]
	{
		"Action01",
		"Action02",
		"Action03",
		"Action04",
		"Action05",
		"Action06",
		"Action07"
	};
	private int _talkId = -1;

	private void Awake()
	{
		this._sprControl = base.GetComponent<SprAnimControlTown>();
	}

	private void Start()
	{
		this.State = NpcControl.NpcState.Standby;
		// CurAnimNum starts as None, so this first request always starts a clip.
		this.ChangeAnimation(this.WaitAnimNum);
	}

	private void Update()
	{
		this.MoveProc();
	}

	public void MoveProc()
	{
		if (this.State == NpcControl.NpcState.Walk)
		{
			base.transform.Translate(base.transform.forward * this._speed * Time.deltaTime, Space.World);
			// The arrival threshold is twice one frame's travel. At speed 1 and 60 fps that is
			// about 0.033 units. Positions within it are snapped to _stopPos.
			if (Vector3.Distance(base.transform.position, this._stopPos) < this._speed * Time.deltaTime * 2f)
			{
				base.transform.position = this._stopPos;
				this.State = NpcControl.NpcState.Standby;
				this.ChangeAnimation(this.WaitAnimNum);
			}
		}
		else
		{
			base.transform.Translate(Vector3.zero);
		}
	}

	public void SetPosition(Vector3 position)
	{
		base.transform.position = position;
		this._stopPos = base.transform.position;
	}

	public void StartMovePosition(Vector3 pos, float speed = 1f, bool DoRun = false)
	{
		this._stopPos = pos;
		this._speed = speed;
		// The NPC must face the target before Walk begins, because MoveProc moves along
		// transform.forward.
		base.transform.LookAt(this._stopPos);
		this.State = NpcControl.NpcState.Walk;
		if (DoRun)
		{
			this.ChangeAnimation(NpcControl.NpcAnimNum.Run);
		}
		else
		{
			this.ChangeAnimation(NpcControl.NpcAnimNum.Walk);
		}
		this._sprControl.RotBillboard();
	}

	public void SetWait()
	{
		this._stopPos = base.transform.position;
		this.State = NpcControl.NpcState.Standby;
		this.ChangeAnimation(this.WaitAnimNum);
	}

	public void SetStandby(bool UseWait)
	{
		this._stopPos = base.transform.position;
		this.State = NpcControl.NpcState.Standby;
		if (!UseWait)
		{
			this.ChangeAnimation(NpcControl.NpcAnimNum.Standby);
		}
		else
		{
			this.ChangeAnimation(NpcControl.NpcAnimNum.Standby2);
		}
	}

	public void SetPleased()
	{
		this._stopPos = base.transform.position;
		this.State = NpcControl.NpcState.Standby;
		this.ChangeAnimation(NpcControl.NpcAnimNum.Pleased);
	}

	public void SetAppeal()
	{
		this._stopPos = base.transform.position;
		this.State = NpcControl.NpcState.Standby;
		this.ChangeAnimation(NpcControl.NpcAnimNum.Appeal);
	}

	public void SetSit()
	{
		this._stopPos = base.transform.position;
		this.State = NpcControl.NpcState.Standby;
		this.ChangeAnimation(NpcControl.NpcAnimNum.Sit);
	}

	private void ChangeAnimation(NpcControl.NpcAnimNum animNum)
	{
		// Requesting the animation already playing does nothing, so the clip is not restarted each
		// time a Set method is called.
		if (this.CurAnimNum != animNum)
		{
			this.CurAnimNum = animNum;
			this._sprControl.StartAnim(NpcControl.text[(int)animNum]);
		}
	}

	public void SetTalkID(int id)
	{
		this._talkId = id;
	}

	public int GetTalkID()
	{
		return this._talkId;
	}
}
