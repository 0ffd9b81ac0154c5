/*
 * Gives static access to version-dependent Unity operations by forwarding every call to one shared
 * MBVersionInterface object. That object is created on demand from MBVersionConcrete through
 * Activator.CreateInstance and kept in a static field. Each public method creates it if it is
 * still null and then delegates to it, so any method may be called first and no setup call is
 * needed.
 */
using UnityEngine;
using System;
using DigitalOpus.MB.Core;


namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Stub methods used to test if newer Unity version features are available.
	/// </summary>
	public class MBVersion 
	{
		/// <summary>
		/// Shared by every call. It stays null until the first public method runs and is then
		/// reused by every later call.
		/// </summary>
		static private MBVersionInterface _inst;
		
		static MBVersionInterface _CreateMBVersionConcrete()
		{
			System.Type mbVersionClassType = null;
			mbVersionClassType = typeof(MBVersionConcrete);
			// The cast throws InvalidCastException if MBVersionConcrete does not implement
			// MBVersionInterface.
			return (MBVersionInterface) Activator.CreateInstance(mbVersionClassType);
		}
		
		public static string version()
		{
			// The same lazy-creation check is repeated in every method below, so none of them
			// depends on another having run first.
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.version();
		}
		public static int GetMajorVersion()
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetMajorVersion ();
		}
		public static int GetMinorVersion()
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetMinorVersion ();	
		}
		public static bool GetActive(GameObject go)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetActive(go);
		}
		public static void SetActive(GameObject go, bool isActiveAndEnabled)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			_inst.SetActive(go,isActiveAndEnabled);
		}
		public static void SetActiveRecursively(GameObject go, bool isActiveAndEnabled)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			_inst.SetActiveRecursively(go,isActiveAndEnabled);
		}
		public static UnityEngine.Object[] FindSceneObjectsOfType(System.Type type)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.FindSceneObjectsOfType (type);
		}
		public static bool IsRunningAndMeshNotReadWriteable(Mesh m)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.IsRunningAndMeshNotReadWriteable(m);
		}
		public static Vector2[] GetMeshUV1s(UnityEngine.Mesh m, MB2_LogLevel l)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetMeshUV1s(m, l);
		}
		public static void MeshClear(Mesh m, bool t)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			_inst.MeshClear(m, t);
		}
		public static void MeshAssignUV1(Mesh m, Vector2[] uv1s)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			_inst.MeshAssignUV1(m,uv1s);
		}
		public static Vector4 GetLightmapTilingOffset(Renderer r)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetLightmapTilingOffset (r);
		}
		public static Transform[] GetBones(Renderer r)
		{
			if (_inst == null) _inst = _CreateMBVersionConcrete();
			return _inst.GetBones(r);
		}
	}
}
