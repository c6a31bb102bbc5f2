// Stand-in for the Unity engine's SystemInfo and DeviceType, read from this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		/// <summary>
		/// Always Desktop in this stub; Unity reports the actual device's type.
		/// </summary>
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }

		public static string deviceModel
		{
			get {
				const string dmi = "/sys/class/dmi/id/product_name";
				string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
				return model.Length > 0 ? model : Environment.MachineName;
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}
}
