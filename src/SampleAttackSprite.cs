/*
 * Plays an attack animation by swapping sprite frames on a private copy of the renderer's mesh.
 * Start copies the mesh, looks up the named motion's "None" direction frames and shows the first;
 * attack then steps through every frame over animateTime and returns to the first.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SampleAttackSprite : MonoBehaviour {
	[SerializeField]
	private kgSpriteInfoIncDirection spriteInfoInc;
	[SerializeField]
	private string motionName;
	
	[SerializeField]
	private GameObject targetTrans;
	[SerializeField]
	private SkinnedMeshRenderer sr;
	
	[SerializeField]
	private EditorOnly editorOnly;
	[System.Serializable]
	private class EditorOnly
	{
		public bool isAnimate=false;
	}
	
	[SerializeField]
	private float animateTime = 0.5f;
	
	private Mesh mesh;
	private Transform myTransform;
	
	private SpriteInfo[] spriteInfos;
	// Use this for initialization
	void Start () {
		Mesh org_mesh = sr.sharedMesh;
		// Copying the shared mesh keeps the UV changes below on this renderer instead of on every
		// user of the mesh asset.
		sr.sharedMesh = mesh = (Mesh)Instantiate(org_mesh);
		myTransform = targetTrans.transform;
		
		kgSpriteInfoIncDirection.MotionInfo[] motionInfo = spriteInfoInc.motionInfos;
		kgSpriteInfoIncDirection.MotionInfo infoActive = motionInfo.FirstOrDefault( a => a.name == motionName );
		
		kgSpriteInfoIncDirection.DirectionInfo infoActiveDirectionInfo = infoActive.directionInfos.FirstOrDefault( d => d.directionName == "None" );
		
		spriteInfos = infoActiveDirectionInfo.spriteInfos;
		setSprite ( spriteInfos[0] );
	}
	
	void OnDisable() {
		if( mesh ) {
			// Disabling restores full-quad UVs on the copy.
			mesh.uv = new Vector2[] {new Vector2(0,0), new Vector2(1,1), new Vector2(1,0), new Vector2(0,1) };
		}
	}
	void OnValidate() {
		if( animateTime < 0 ) {
			// Negative times are clamped to 0.01; zero is allowed.
			animateTime = 0.01f;
		}
	}
	
	public void attack () {
        StartCoroutine(attackCoroutine());
	}
	
	private IEnumerator attackCoroutine() {
        yield return null;
        
        // Each frame gets an equal share, e.g. 0.5 s over 5 frames shows each for 0.1 s.
        float interval = animateTime / spriteInfos.Length;
		foreach( var spriteInfo  in spriteInfos ) {
			setSprite ( spriteInfo );
			yield return new WaitForSeconds( interval );
		}
		setSprite ( spriteInfos[0] );
    }
    
    private void setSprite( SpriteInfo spriteInfo ) {
		myTransform.localPosition = spriteInfo.localPosition;
		myTransform.localScale = spriteInfo.localScale;
		mesh.uv = spriteInfo.uv;
	}
}
