using UnityEngine;

/// <summary>
/// Adds no behaviour of its own to the base contents.
/// </summary>
public class GUI_TownB_Plant : GUI_TownB_Contents {

    public GUI_TownB_Plant()
    {

    }

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
