/*
 * Holds arrays of ids for new troops, guardians, crystals, weapons, materials and recipes inside
 * the saveflags field sv. The whole object is saved as XML to newflag.xml under the save path.
 * Setters replace each stored array, and getters return the stored array itself. Load returns null
 * when the file is missing or its XML is malformed, and Remove deletes the file. sv must be
 * non-null before any setter or getter runs, since each one dereferences it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class NewFlag
{
	public saveflags sv;

	public void SetNewTroopsUidx(List<long> uidxList)
	{
		// ToArray creates a separate array, so later changes to the caller's list do not alter the
		// stored ids.
		this.sv.NewTroopsUidx = new long[uidxList.Count];
		this.sv.NewTroopsUidx = uidxList.ToArray();
	}

	public void SetNewGuardiansUidx(List<long> uidxList)
	{
		this.sv.NewGuardiansUidx = new long[uidxList.Count];
		this.sv.NewGuardiansUidx = uidxList.ToArray();
	}

	public void SetNewCrystalUidx(List<long> uidxList)
	{
		this.sv.NewCrystalUidx = new long[uidxList.Count];
		this.sv.NewCrystalUidx = uidxList.ToArray();
	}

	public void SetNewWeaponNo(List<int> noList)
	{
		this.sv.NewWeaponNo = new int[noList.Count];
		this.sv.NewWeaponNo = noList.ToArray();
	}

	public void SetNewWeaponMaterialNo(List<int> noList)
	{
		this.sv.NewWeaponMaterialNo = new int[noList.Count];
		this.sv.NewWeaponMaterialNo = noList.ToArray();
	}

	public void SetNewEvolutionMaterialNo(List<int> noList)
	{
		this.sv.NewEvolutionMaterialNo = new int[noList.Count];
		this.sv.NewEvolutionMaterialNo = noList.ToArray();
	}

	public void SetNewRecipeNo(List<int> noList)
	{
		this.sv.NewRecipeNo = new int[noList.Count];
		this.sv.NewRecipeNo = noList.ToArray();
	}

	public long[] GetNewTroopsUidx()
	{
		return this.sv.NewTroopsUidx;
	}

	public long[] GetNewGuardianUidx()
	{
		return this.sv.NewGuardiansUidx;
	}

	public long[] GetNewCrystalUidx()
	{
		return this.sv.NewCrystalUidx;
	}

	public int[] GetNewWeaponNo()
	{
		return this.sv.NewWeaponNo;
	}

	public int[] GetNewWeaponMaterialNo()
	{
		return this.sv.NewWeaponMaterialNo;
	}

	public int[] GetNewEvolutionMaterialNo()
	{
		return this.sv.NewEvolutionMaterialNo;
	}

	public int[] GetNewRecipeNo()
	{
		return this.sv.NewRecipeNo;
	}

	public void Save()
	{
		// XmlSerializer writes the public fields of this object, so sv and its arrays end up in
		// the file.
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(NewFlag));
		Debug.Log("save path : " + SharePathManager.Instance.SavePath.Replace("file://", string.Empty) + "newflag.xml");
		using (StreamWriter streamWriter = new StreamWriter(SharePathManager.Instance.SavePath.Replace("file://", string.Empty) + "newflag.xml", false, new UTF8Encoding(false)))
		{
			xmlSerializer.Serialize(streamWriter, this);
			streamWriter.Close();
		}
	}

	public static NewFlag Load()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(NewFlag));
		NewFlag result = null;
		string text = SharePathManager.Instance.SavePath.Replace("file://", string.Empty) + "newflag.xml";
		if (File.Exists(text))
		{
			using (StreamReader streamReader = new StreamReader(text, new UTF8Encoding(false)))
			{
				// Malformed XML is swallowed and leaves result null. An InvalidOperationException
				// is rethrown unless it wraps an XmlException.
				try
				{
					result = (xmlSerializer.Deserialize(streamReader) as NewFlag);
				}
				catch (XmlException)
				{
				}
				catch (InvalidOperationException ex)
				{
					if (!(ex.InnerException is XmlException))
					{
						throw;
					}
				}
				finally
				{
					streamReader.Close();
				}
			}
		}
		return result;
	}

	public static void Remove()
	{
		string text = SharePathManager.Instance.SavePath.Replace("file://", string.Empty) + "newflag.xml";
		// If no file exists, Remove does nothing.
		if (File.Exists(text))
		{
			File.Delete(text);
		}
	}
}
