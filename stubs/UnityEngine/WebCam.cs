// Stand-in for the Unity engine's camera device access: WebCamDevice and WebCamTexture. The device is simulated:
// WebCamTexture.devices lists one back camera when EngineHost.HasCamera is set, and a playing texture delivers
// a generated picture (a colour gradient) at the requested size (640x480 when none is asked).
using System;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		internal WebCamDevice(string name, bool isFrontFacing)
		{
			this.name = name;
			this.isFrontFacing = isFrontFacing;
		}

		public string name { get; private set; }
		public bool isFrontFacing { get; private set; }
	}

	public class WebCamTexture : Texture
	{
		const string DeviceName = "Camera";

		readonly int requestedWidth;
		readonly int requestedHeight;
		bool playing;

		public static WebCamDevice[] devices
		{
			get { return EngineHost.HasCamera ? new[] { new WebCamDevice(DeviceName, false) } : new WebCamDevice[0]; }
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			this.requestedWidth = requestedWidth;
			this.requestedHeight = requestedHeight;
		}

		public string deviceName { get; set; }
		public bool isPlaying { get { return playing; } }

		/// <summary>As in Unity: 16x16 until the device delivers frames.</summary>
		public override int width { get { return playing ? (requestedWidth > 0 ? requestedWidth : 640) : 16; } }
		public override int height { get { return playing ? (requestedHeight > 0 ? requestedHeight : 480) : 16; } }

		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }

		public void Play()
		{
			if (!EngineHost.HasCamera || (!string.IsNullOrEmpty(deviceName) && deviceName != DeviceName)) {
				Debug.Log("Couldn't find a webcam device named \"" + deviceName + "\"");
				return;
			}
			playing = true;
		}

		public void Stop() { playing = false; }

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, width, height);
		}

		/// <summary>The block of the current frame: red grows to the right, green upwards, blue is half.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			int w = width, h = height;
			Color[] colors = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					colors[j * blockWidth + i] = playing
						? new Color((float)(x + i) / Math.Max(1, w - 1), (float)(y + j) / Math.Max(1, h - 1), 0.5f, 1f)
						: Color.black;
			return colors;
		}
	}
}
