/*
 * MonoBehaviour holding an inspector-set array of entries, each naming a map prefab by string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using UnityEngine;

public class MapData:MonoBehaviour {
	[Serializable]
	public class MapStruct {
	    public string MapPrefab;
	}

	public MapData.MapStruct[] MapDataStruct;
}
