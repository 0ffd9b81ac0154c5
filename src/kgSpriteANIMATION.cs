/*
 * Animates a sprite sheet by shifting a mesh's UVs across a grid of sprite_anim_pattern.x columns
 * by y rows. Awake caches the original UVs, Start wraps animateCoroutine in kgCoroutineDelay, and
 * Update advances it once per frame until next() returns false. OnValidate clamps values set in
 * the inspector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using evrovel.unity;

// スプライトの切り替えが出来る
public class kgSpriteAnimation : MonoBehaviour
{
	[SerializeField]
	private Vector2 sprite_anim_pattern = new Vector2 (1, 1);
	[SerializeField]
	private float anim_speed = 0.05f;
	
	[SerializeField]
	private int     spriteIndex;
	[SerializeField]
	private bool    random;
	
	// Mesh fileter
	MeshFilter meshF;
	// Original uv1 cordinate
	Vector2[] org_uv1;	

	private kgCoroutineDelay coroutine;
	
	void Awake()
	{
		meshF = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = meshF.sharedMesh;
		org_uv1 = mesh.uv;
	}

	void OnValidate()
	{
		if (sprite_anim_pattern.x < 1)
		{
			sprite_anim_pattern.x = 1;
		}
		
		if (sprite_anim_pattern.y < 1)
		{
			sprite_anim_pattern.y = 1;
		}
		
		if (spriteIndex < 0)
		{
			spriteIndex = 0;
		}
		// Highest index is columns times rows minus one; a 4×2 grid gives 7.
		int max = Mathf.RoundToInt(sprite_anim_pattern.x * sprite_anim_pattern.y) - 1;
		if (spriteIndex > max)
		{
			spriteIndex = max;
		}
		
		if (anim_speed < 0)
		{
			anim_speed = 0f;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		// UV setting
		coroutine = new kgCoroutineDelay(animateCoroutine, false);
	}
	
	void Update()
	{
		if (coroutine == null)
		{
			return;
		}
		
		if (!coroutine.next())
		{
			coroutine = null;
		}
	}
	
	// スプライトアニメーション
	IEnumerator animateCoroutine()
	{
		if (meshF == null)
		{
			yield break;
		}
		
		//Nextの１フラーム前にデータを用意しておく
		var anime_max = Mathf.RoundToInt (sprite_anim_pattern.x * sprite_anim_pattern.y); // The number of sprite
		
		// 1スプライトあたりのuv距離
		var u = 1f / sprite_anim_pattern.x;
		var v = 1.0f / sprite_anim_pattern.y;
		
		// Sprite number
		var currAnimaNum = random ? Random.Range (0, anime_max) : spriteIndex;
		
		// Subtracting anim_speed keeps the leftover time, so at most one frame step happens per
		// Update while the timing carries over.
		var deltaTime = 0f;
		
		var now_uv = new Vector2[org_uv1.Length];
		for (var i = 0; i < now_uv.Length; i++)now_uv [i] = Vector2.zero;
		
		var vec2 = new Vector2 ();
		
		while (true)
		{
			deltaTime += Time.deltaTime;
			if (deltaTime >= anim_speed)
			{
				// Sprite calculation of cordinate
				// X
				vec2.x = currAnimaNum % sprite_anim_pattern.x;
				// Y
				vec2.y = currAnimaNum / Mathf.RoundToInt (sprite_anim_pattern.x);
				
				// Caching uv ober cordinate
				var length = org_uv1.Length;
				for (var i = 0; i < length; i++)
				{
					var orgUV = org_uv1 [i];
					now_uv [i].x = orgUV.x + u * vec2.x;
					// Rows are subtracted because later rows lie below the original UV region.
					now_uv [i].y = orgUV.y - v * vec2.y;
				}
				//change of uv
				meshF.mesh.uv = now_uv;
				
				// Next sprite preparation
				currAnimaNum++;
				if (currAnimaNum >= anime_max)
				{
					currAnimaNum = 0;
				}
				
				deltaTime -= anim_speed;
			}
			yield return null;
		}
	}
}
