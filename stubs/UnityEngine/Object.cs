// Stand-in for the Unity engine's UnityEngine.Object: name, instance id, the "destroyed equals null" comparison,
// Instantiate (a deep copy of a hierarchy, see EngineHost.Clone), Destroy at the end of the frame, DestroyImmediate
// and FindObjectOfType(s) over the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		readonly int m_InstanceID = ++s_NextID;
		string m_Name = "";
		internal bool m_Destroyed;

		protected Object() { }

		public string name { get { return GetName(); } set { SetName(value); } }

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		public int GetInstanceID() { return m_InstanceID; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			EngineHost.DestroyNow(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in EngineHost.FindAll<T>()) return found;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(EngineHost.FindAll<T>()).ToArray();
		}
	}
}
