/*
 * Animates a sprite as a looping sparkle. Each cycle starts at the sum of two configured local
 * positions, then drifts in a random direction and spins one way. The sprite's scale equals its
 * remaining lifetime, so it shrinks until it restarts.
 */
using UnityEngine;

public class GUI_Effects_Twincle : MonoBehaviour
{
	[SerializeField] private Transform _ParentTr;
	[SerializeField] private Transform _BaseTr;
	[SerializeField] private UISprite sprite_;

	private Transform _myTr;

	private float _duration;
	private float _turn;	// 回転方向
	private float[] _turnValues;	// -1 or 1
	private Vector3 _moveValue;

	// ============================================================================ //
	#region MonoBehaviour methods
	// ============================================================================ //
	void Awake()
	{
		_myTr = transform;
		// Awake runs before OnEnable, so this array exists by the time Init first indexes it.
		_turnValues = new float[] {-1f, 1f};
	}

	void OnEnable()
	{
		Init();
	}
	
	void Update()
	{
		// The scale follows the remaining duration. A cycle starting at 0.8 shrinks from 0.8
		// toward 0.1.
		_myTr.localScale = Vector3.one * _duration;

		// 移動
		_myTr.localPosition += _moveValue * Time.deltaTime;

		// 回転
		_myTr.Rotate(Vector3.forward * _turn * Time.deltaTime * 128);

		// A cycle ends once less than 0.1 of its duration is left. A starting duration of 0.5
		// therefore lasts about 0.4 seconds before Init resets position, direction and lifetime.
		if (_duration < 0.1f) {
			Init();
		} else {
			_duration -= Time.deltaTime;
		}
	}
	#endregion MonoBehaviour methods

	// ============================================================================ //
	#region Private methods
	// ============================================================================ //
	private Vector3 GetRandomMoveValue()
	{
		// Each component lies in -100 to 100 and is applied per second in Update.
		return new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f), 0);
	}

	private void Init()
	{
		_duration = UnityEngine.Random.Range(0.2f, 1f);
		// The integer Range excludes its upper bound, so this picks index 0 or 1: a spin of -1 or
		// 1.
		_turn = _turnValues[UnityEngine.Random.Range(0, _turnValues.Length)];
		_myTr.localPosition = _BaseTr.localPosition + _ParentTr.localPosition;
		_moveValue = GetRandomMoveValue();
	}
	#endregion Private methods
}
