/*
 * Keeps float, int and bool values under string keys in three separate dictionaries, so one key
 * can hold one value of each type. Awake must run before any Set, Get or Reset call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TelretiaDataHolder : MonoBehaviour {
	private Dictionary<string, float> floatValues;
	private Dictionary<string, int> intValues;
	private Dictionary<string, bool> boolValues;

	public TelretiaDataHolder() {
	}

	/// <summary>
	/// Creates the dictionaries; the accessors rely on these fields being non-null.
	/// </summary>
	void Awake() {
		floatValues = new Dictionary< string, float >();
		intValues = new Dictionary< string, int >();
		boolValues = new Dictionary< string, bool >();
	}

	public void Set( string key, float value ) {
		// Adds a new key or overwrites the existing value.
		floatValues[ key ] = value;
	}
	
	public bool Get( string key, out float value ) {
		// A missing key gives 0 and returns false, so only the return value tells a stored zero
		// from an absent key.
		value = 0f;
		if( floatValues.ContainsKey( key ) ) {
			value = floatValues[ key ];
			return true;
		}
		return false;
	}

	public void Set( string key, int value ) {
		intValues[ key ] = value;
	}

	public bool Get( string key, out int value ) {
		value = 0;
		if( intValues.ContainsKey( key ) ) {
			value = intValues[ key ];
			return true;
		}
		return false;
	}

	public void Set( string key, bool value ) {
		boolValues[ key ] = value;
	}
	
	public bool Get( string key, out bool value ) {
		value = false;
		if( boolValues.ContainsKey( key ) ) {
			value = boolValues[ key ];
			return true;
		}
		return false;
	}
	/// <summary>
	/// Clears all three types together.
	/// </summary>
	public void Reset() {
		floatValues.Clear();
		intValues.Clear();
		boolValues.Clear();
	}
}
