using UnityEngine;

public class MB2_TestUpdate : MonoBehaviour 
{
	public MB3_MeshBaker meshbaker;
	public GameObject[] objsToMove;
	public GameObject objWithChangingUVs;

	private Vector2[] origUVs;
	private Mesh mesh;

	void Start()
	{
		//A combined mesh will be created by MB3_MeshBaker even if the game objects aren't moved
		//This tells MB3_MeshBaker to include these game objects when it combines mesh
		meshbaker.AddDeleteGameObjects(objsToMove, null, true);

		//AddDeleteGameObjects can be used to remove objects from the combined mesh. If it is 
		//called again after new mesh has already been baked using Apply() then it will make changes
		//take effect but it will not change the GameObjects that have already been combined.

		//The changes to become take effect when Apply() is called 

		//This tells the mesh baker to happen UV of objWithChangingUVs and update the UV
		//on the combined mesh when UpdateGameObject() is called
		meshbaker.AddDeleteGameObjects( new GameObject[]{ objWithChangingUVs }, null, true );
		
		//When you call AddDeleteGameObjects new mesh isn't actually generated. New mesh is generated
		//either by calling Apply or by calling an UpdateGameObjects function
		//If you call AddGameObjects or DeleteGameObjects after calling Apply the changes will not 
		//take effect and Apply will need to be called again
		MeshFilter AAA = objWithChangingUVs.GetComponent<MeshFilter>();
		mesh = AAA.sharedMesh;
		// The original UVs are captured once, before any animation, so LateUpdate always scales
		// from these. Scaling the current UVs instead would compound frame after frame.
		origUVs = mesh.uv;
		//When you make any changes to GameObjects that are being combined you must call Apply to make them take effect

		meshbaker.Apply();

		
	}

	/// <summary>
	/// LateUpdate runs after every Update, so any movement applied to objsToMove this frame is
	/// already done when it is copied into the combined mesh.
	/// </summary>
	void LateUpdate()
	{
		//The first parameter of UpdateGameObjects is any game objects that you want to update
		//in this case we want to update the whole heart model which is composed of lots
		//of objects. objsToMove has an array of those objects
		//The remaining parameters of UpdateGameObjects tell it what you are updating.
		meshbaker.UpdateGameObjects( objsToMove, false, true, true, true, false, false, false, false, false );
		Vector2[] uvs = mesh.uv;
		for (int i = 0; i < uvs.Length; i++) {
			// Sin ranges from -1 to 1, so UVs shrink, flip and grow back. When sin is 0.5, (0.4,
			// 0.8) becomes (0.2, 0.4). This relies on the mesh keeping the same vertex count as
			// when origUVs was read.
			uvs[i] = Mathf.Sin(Time.time)* origUVs[i];
		}
		// mesh.uv returns a copy, so the edits reach the mesh only when the array is assigned
		// back. This must happen before the update below reads the mesh.
		mesh.uv = uvs;


		//call update gameobject to copy any changed vertices into combined mesh
		meshbaker.UpdateGameObjects( new GameObject[]{ objWithChangingUVs }, true, true, true, true,true,false,false,false,false );		
		
		//call Apply to make all these changes take effect
		//this would make changes to game objects that were combined in the call to Start() also take effect
		meshbaker.Apply(false, true, true, true, true, false, false, false, false, null);
	}
	
}
