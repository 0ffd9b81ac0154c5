// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the script component. Its messages (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy...) are found by reflection and called by the player
// loop in Loop.cs; coroutines and Invoke run on that loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;
		internal bool m_StartQueued;

		internal override Component CloneComponent()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneComponent();
			copy.m_Awoken = false;
			copy.m_EnableCalled = false;
			copy.m_Started = false;
			copy.m_StartQueued = false;
			return copy;
		}

		internal void Activate()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				Scene.Call(this, Messages.For(GetType()).Awake);
				if (m_Destroyed) return;
			}
			if (m_Enabled && !m_EnableCalled && m_GameObject.activeInHierarchy) CallEnable();
		}

		internal void Deactivate()
		{
			if (m_EnableCalled)
			{
				m_EnableCalled = false;
				Scene.Call(this, Messages.For(GetType()).OnDisable);
			}
			Scene.StopCoroutines(this, null);
		}

		private void CallEnable()
		{
			m_EnableCalled = true;
			if (!m_Started && !m_StartQueued) Scene.QueueStart(this);
			Scene.Call(this, Messages.For(GetType()).OnEnable);
		}

		internal override void OnEnabledChanged()
		{
			if (!m_Awoken || m_Destroyed || !m_GameObject.activeInHierarchy) return;
			if (m_Enabled) { if (!m_EnableCalled) CallEnable(); }
			else if (m_EnableCalled)
			{
				m_EnableCalled = false;
				Scene.Call(this, Messages.For(GetType()).OnDisable);
			}
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			IEnumerator e = r as IEnumerator;
			if (e == null) return null;
			return Scene.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Scene.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { Scene.StopCoroutine(this, routine); }
		public void StopCoroutine(string methodName) { Scene.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Scene.StopCoroutines(this, null); }

		// ---- invoke ----

		public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }

		public static void print(object message) { Debug.Log(message); }
	}
}
