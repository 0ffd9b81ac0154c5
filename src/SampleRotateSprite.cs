/*
 * Picks one of nine sprite frames each frame from the z rotation of another transform and applies
 * its position, scale and UVs to a private copy of the renderer's mesh. The frames come from the
 * named motion's "None" direction, looked up again on every Update.
 */
using UnityEngine;
using System.Linq;

public class SampleRotateSprite : MonoBehaviour {
	[SerializeField]
	private kgSpriteInfoIncDirection spriteInfoInc;
	[SerializeField]
	private string motionName;
	
	[SerializeField]
	private GameObject targetTrans;
	[SerializeField]
	private SkinnedMeshRenderer sr;
	
	[SerializeField]
	private GameObject startTrans;
	private Mesh mesh;
	private Transform myTransform;
	private Transform startTransform;
	
	
	// Use this for initialization
	void Start () {
		Mesh org_mesh = sr.sharedMesh;
		sr.sharedMesh = mesh = (Mesh)Instantiate(org_mesh);
		myTransform = targetTrans.transform;
		startTransform = startTrans.transform;
	}
	
	// Update is called once per frame
	void Update () {
		SpriteInfo spriteInfo = getSpriteInfo( startTransform.localEulerAngles.z );
		if( spriteInfo == null ) {
			return;
		}
		myTransform.localPosition = spriteInfo.localPosition;
		myTransform.localScale = spriteInfo.localScale;
		mesh.uv = spriteInfo.uv;
	}
	
	void OnDisable() {
		if( mesh ) {
			mesh.uv = new Vector2[] {new Vector2(0,0), new Vector2(1,1), new Vector2(1,0), new Vector2(0,1) };
		}
	}
	
	private SpriteInfo getSpriteInfo( float angle ) {
		kgSpriteInfoIncDirection.MotionInfo[] motionInfo = spriteInfoInc.motionInfos;
		kgSpriteInfoIncDirection.MotionInfo infoActive = motionInfo.FirstOrDefault( a => a.name == motionName );
		
		kgSpriteInfoIncDirection.DirectionInfo infoActiveDirectionInfo = infoActive.directionInfos.FirstOrDefault( d => d.directionName == "None" );
		
		SpriteInfo[] spriteInfos = infoActiveDirectionInfo.spriteInfos;
		SpriteInfo spriteInfo = null;
		
		// Bands: 70 to 180 gives frame 0, and each 20 degree step below moves one frame on (50 to
		// 70 gives 1, down to 10 to 30 giving 3); 350 to 10, wrapping through 0, gives frame 4,
		// then 330, 310 and 290 start frames 5 to 7.
		if( (70f <= angle && angle < 180f) ) {
			spriteInfo = spriteInfos[ 0 ];
		} else if( (50f <= angle && angle < 70f) ) {
			spriteInfo = spriteInfos[ 1 ];
		} else if( (30f <= angle && angle < 50f) ) {
			spriteInfo = spriteInfos[ 2 ];
		} else if( (10f <= angle && angle < 30f) ) {
			spriteInfo = spriteInfos[ 3 ];
		} else if( (350f <= angle && angle < 360f) || (0f <= angle && angle < 10f) ) {
			spriteInfo = spriteInfos[ 4 ];
		} else if( (330f <= angle && angle < 350f) ) {
			spriteInfo = spriteInfos[ 5 ];
		} else if( (310f <= angle && angle < 330f) ) {
			spriteInfo = spriteInfos[ 6 ];
		} else if( (290f <= angle && angle < 310f) ) {
			spriteInfo = spriteInfos[ 7 ];
		}
		
		// Separate check so 180 to 290 uses frame 8; e.g. an angle of 45 picks frame 2 and 200
		// picks frame 8. Only angles outside 0 to 360 leave null, which Update skips.
		if( (180f <= angle && angle < 290f) ) {
			spriteInfo = spriteInfos[ 8 ];
		}
		
		return spriteInfo;
	}
}
