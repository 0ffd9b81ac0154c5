/*
 * Drifts one cloud texture diagonally up and to the right across the parent panel's clip area,
 * then brings it back in from the left or bottom edge. Awake anchors the texture to the panel's
 * top left corner and scatters it inside the view. The moving coroutine advances it each frame
 * from startTime_; once IsIn turns false, it switches to the wait state, where reposition() picks
 * a new entry point. Positions are divided by a random scale of 1.3 to 1.4, so they land where
 * picked after localScale is applied.
 */
using UnityEngine;
using System.Collections;

namespace Gui.home.pvp
{
	public class Cloud : MonoBehaviour
	{
		public UIPanel Panel
		{
			get
			{
				if (panel_ == null)
				{
					panel_ = GetComponentInParent<UIPanel>();
				}
				return panel_;
			}
		}

		public bool IsIn
		{
			get
			{
				// Out once the scaled left edge passes the clip width, or the top edge is more
				// than CLOUD_WIDTH above the panel top, so the cloud has fully left through the
				// right or the top.
				if (Panel.clipRange.z < rectA_.leftAnchor.absolute * scale_ ||
					CLOUD_WIDTH < rectA_.topAnchor.absolute)
				{
					return false;
				}

				return true;
			}
		}

		private void OnEnable()
		{
			// One enumerator is kept, so re-enabling resumes the loop where it stopped instead of
			// starting another.
			if (coroutine_ == null)
			{
				coroutine_ = moving();
			}

			StartCoroutine(coroutine_);
		}

		private void OnDisable()
		{
			// Time keeps running while disabled, so the first step after re-enabling can jump out
			// of view; this flag makes that case re-scatter inside the view instead of waiting.
			isInit_ = true;
		}

		private void Awake()
		{
			transform_ = transform;

			UITexture rectA = rectA_;
			Transform target = Panel.transform;
		
			// Anchors refresh only on enable, which is why setLeftTop calls UpdateAnchors itself.
			rectA.updateAnchors = UIRect.AnchorUpdate.OnEnable;

			rectA.leftAnchor.target		= target;
			rectA.rightAnchor.target	= target;
			rectA.bottomAnchor.target	= target;
			rectA.topAnchor.target		= target;

			rectA.leftAnchor.relative	= 0f;
			rectA.rightAnchor.relative	= 0f;
			rectA.bottomAnchor.relative	= 1f;
			rectA.topAnchor.relative	= 1f;

			initPos();

			isInit_ = false;
		}

		private void setLeftTop(int left, int top)
		{
			rectA_.leftAnchor.absolute	= left;
			rectA_.rightAnchor.absolute	= rectA_.leftAnchor.absolute + CLOUD_WIDTH;
			rectA_.topAnchor.absolute	= top;
			rectA_.bottomAnchor.absolute= rectA_.topAnchor.absolute - CLOUD_WIDTH;

			rectA_.UpdateAnchors();
		}

		private void updateRandomScale()
		{
			scale_				= Random.Range(1.3f, 1.4f);
			transform_.localScale	= new Vector3(scale_, scale_, 1f);
		}

		private void initPos()
		{
			updateRandomScale();

			int left, top;

			// Random.Range with ints excludes the maximum, so left runs from 0 to the clip width
			// minus 129.
			left		= Random.Range(0, (int)Panel.clipRange.z - CLOUD_WIDTH);
			top			= Random.Range(-(int)Panel.clipRange.w, 0);

			setLeftTop((int)(left / scale_), (int)(top / scale_));

			startTime_	= Time.time;
			state_		= State.moving;
		}

		private void reposition()
		{
			updateRandomScale();

			int left, top;

			// Starts just off the left edge at the bottom, then picks either a height along the
			// left edge or a position along the bottom edge.
			left = -CLOUD_WIDTH;
			top = -(int)(Panel.clipRange.w / scale_);

			if (ShareUtils.GetRandomBool(1, 1))
			{
				top= Random.Range(top, 0);
			}
			else
			{
				left= Random.Range(left, (int)((Panel.clipRange.z - CLOUD_WIDTH) / scale_));
			}

			setLeftTop(left, top);

			startTime_	= Time.time;
			state_		= State.moving;
		}

		private IEnumerator moving()
		{
			float warmingUp_timer;
			float warmingUp_time;
			int left;
			int top;

			int distance;

			for (;;)
			{
				warmingUp_timer		= Time.time;
				warmingUp_time		= 0f;

				// warmingUp_time is 0, so reposition() runs on the first frame whose time is later
				// than the frame the wait began on.
				while (state_ == State.wait)
				{
					if (warmingUp_time < Time.time - warmingUp_timer)
					{
						reposition();
					}

					yield return null;
				}

				left    = rectA_.leftAnchor.absolute;
				top     = rectA_.topAnchor.absolute;

				while (state_ == State.moving)
				{
					// E.g. 2 s at SPEED 100 gives 200, which a 1.35 scale turns into 148, added to
					// both left and top.
					distance = (int)((Time.time - startTime_) * SPEED);
					distance = (int)(distance / scale_);

					setLeftTop(left + distance, top + distance);

					if (!IsIn)
					{
						if (isInit_)
						{
							initPos();
						}
						else
						{
							state_ = State.wait;
						}

						isInit_ = false;

						break;
					}

					isInit_		= false;

					yield return null;
				}

				yield return null;
			}
		}

		public enum State
		{
			wait = 0,
			moving,
		}
		
		[SerializeField] UITexture rectA_;
		[SerializeField] int SPEED = 100;
		
		State state_;
		
		bool isInit_ = true;

		float startTime_;

		Transform transform_;

		UIPanel panel_;

		float scale_;
		const int CLOUD_WIDTH = 128;

		IEnumerator coroutine_;
	}
}
