// Stand-in for the Unity engine's UnityEngine.Events: UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>,
// (EngineHost.AddPersistentListener gives scene builders the calls Unity's inspector would store).
// Listeners are kept as plain delegates in two private List<Delegate> fields so that Object.Instantiate can
// deep-copy an event and re-bind the delegates whose target lies in the copied hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Persistent calls (set up with the scene) run first and survive RemoveAllListeners, as in Unity.
		private List<Delegate> m_PersistentCalls = new List<Delegate>();
		private List<Delegate> m_Calls = new List<Delegate>();

		internal void AddPersistentCall(Delegate call)
		{
			if (call != null) m_PersistentCalls.Add(call);
		}

		protected void AddCall(Delegate call)
		{
			if (call != null) m_Calls.Add(call);
		}

		/// <summary>The calls to make now: persistent ones, then the runtime ones (a snapshot).</summary>
		protected Delegate[] Calls()
		{
			Delegate[] all = new Delegate[m_PersistentCalls.Count + m_Calls.Count];
			m_PersistentCalls.CopyTo(all, 0);
			m_Calls.CopyTo(all, m_PersistentCalls.Count);
			return all;
		}

		/// <summary>Removes the listeners added from code; the persistent ones stay.</summary>
		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void Invoke()
		{
			foreach (Delegate d in Calls()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
