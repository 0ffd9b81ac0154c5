/*
 * Shows the frame rate on a label, averaged over each one-second window, plus a running average of
 * those window values, and the swipe count from the battle. The frame rate comes from unscaled
 * real time, and shaking the device clears the running average.
 */
using UnityEngine;
public class FpsCounterNgui : MonoBehaviour {
	[SerializeField]
	private UILabel avgFpsLabel;
	
	[SerializeField]
	private UILabel combo;
	
	[SerializeField]
	private SwipeBattle swipeBattle;
	
	// frames per second
	private float fps = 15f;
	private float count=0f;
	
	private float updateInterval = 1f ;
	
	float frame;
	double frameStart;
	float realTime;
	float frameRateSum;
	private float sum;
	private float sumCount;
	
	private float avgFps;
	
	private float GetFPS() {
		return fps;
	}
	
	private bool HasFPS() {
		return realTime > 2;
	}
	
	void Awake() {
		if( swipeBattle == null ) {
			swipeBattle = GameObject.FindObjectOfType<SwipeBattle>();
		}
	}
	
	// Use this for initialization
	void Start () {
		frame = updateInterval;
		frameStart = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
			
		count++;
		
		float now = Time.realtimeSinceStartup;
		float deltaTime = (float)( now - frameStart );
		frameStart = now;
		
		frame -= deltaTime;
		// fps.
		frameRateSum += 1.0f / deltaTime;
		
		if( 0 >= frame ) {
			fps = frameRateSum / count;
			
			frame = updateInterval;
			frameRateSum = 0;
			count = 0;
			
			realTime++;
			sumCount++;
			sum += fps;
		avgFps = sum / sumCount;
		updateUi(fps, avgFps);
		}
		
		float magnitude = Input.acceleration.magnitude;
		// Acceleration above 2 g counts as a shake.
		if( magnitude > 2 ) {
			// shake!
			reset();
		}
		int swipeCount = 0;
		if( swipeBattle != null ) {
			swipeCount = swipeBattle.SwipeCount;
		}
		combo.text = swipeCount + "体";
	}
	
	
	private void updateUi( float fps, float avgFps ) {
		avgFpsLabel.text = string.Format("{0:F2}\n{1:F5}",fps, avgFps);
	}
	// only test
	private void reset() {
		sumCount = 0;
		sum = 0;
	}
}
