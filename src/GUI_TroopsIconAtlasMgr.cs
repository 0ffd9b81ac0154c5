/*
 * Maps troop ids to an icon atlas and sprite name, and (re)loads the icon textures into a fixed
 * set of atlases. updateTexture clears the ready flag, creates the atlas components once, gives
 * each a new MaskClipShader material and starts the asset-bundle loader, whose completion sets the
 * flag. Until then getSpriteInfo returns nulls, so callers must wait for isTextureReady or the
 * updateTexture callback.
 */
using UnityEngine;

public class GUI_TroopsIconAtlasMgr : Gui.SingletonBase<GUI_TroopsIconAtlasMgr>
{
	/// <summary>
	/// Positive ids are spread over the atlases by id modulo this count, so changing it changes
	/// both how many atlas components are created and which atlas each id resolves to.
	/// </summary>
	public const int ATLAS_COUNT = 2;
	
	UIAtlas[] atlas_list;
    bool isUpdateTextureFinished = false;
	
	public bool isTextureReady {
		get { return isUpdateTextureFinished; }
		
		private set { isUpdateTextureFinished = value; }
	}
	
	public void getSpriteInfo (int id, out UIAtlas out_atlas, out string out_sn)
    {
        if (isTextureReady == false ) {
            out_atlas = null;
            out_sn = null;
            return;
        }
		if( id == 0 )
		{
			//empty
			out_atlas = atlas_list[0];
			out_sn = "none";		//クローラアイコン
			return;
		}
		else if (id < 0)
		{
			//empty
			out_atlas = atlas_list[0];
			out_sn = "unsure";		//不明アイコン
			return;
		}
        
        // ソース分割用に変更
		int atlasIdx = id % ATLAS_COUNT;

		// Example: id 37 gives 37 % 2 = 1, so the second atlas.
		out_atlas = atlas_list[atlasIdx];
		// D4 pads to at least four digits: id 37 gives "ico_0037", id 12345 gives "ico_12345".
		out_sn = string.Format("ico_{0:D4}", id);		//アイコン
	}
    
    /// <summary>
    /// Can be called again to reload; readiness stays false from here until the loader's completion
    /// delegate runs.
    /// </summary>
    public void updateTexture(System.Action callback = null)
    {
        isUpdateTextureFinished = false;
        UnityEngine.Shader maskClipShader = Resources.Load("MaskClipShader") as Shader;
		
		// Atlases are created only on the first call and reused afterwards, so reloads keep the
		// same UIAtlas instances.
		if (atlas_list == null)
		{
			atlas_list = new UIAtlas[ ATLAS_COUNT ];
			for( int i = 0; i < ATLAS_COUNT; ++i )
			{
				UIAtlas atlas = gameObject.AddComponent<UIAtlas>();
				atlas_list[i] = atlas;
			}
		}
		
		for( int i = 0; i < ATLAS_COUNT; ++i )
		{
			UIAtlas atlas = atlas_list[i];
			
			//事前に破棄してるのでバグらないはずだが
			if( atlas.spriteMaterial != null )
			{
				// The previous material is destroyed before being replaced so repeated reloads do
				// not leave orphaned materials.
				Object.Destroy( atlas.spriteMaterial );
			}
			
			atlas.spriteMaterial = new Material( maskClipShader );
		}
		
		// The loader fills all atlases; only after it finishes is the flag set and the optional
		// callback invoked.
		StartCoroutine( GUI_AssetBundle.instance.LoadTroopsIconSet(atlas_list, delegate{
			isTextureReady = true;
			if( callback != null ) callback();
		}));
    }
	
	protected override void Awake()
	{
		base.Awake();
		updateTexture(null);
	}
}
