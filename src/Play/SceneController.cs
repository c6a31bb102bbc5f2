/*
 * Runs the play scene's stage: decodes Interface's map bytes (the editor's format: a width word,
 * bit 15 set for a run-length body, a height word, then the part layer and the property layer),
 * keeps per cell the part, the raw property and the live object, builds the cells (prefab
 * "Parts/<part id>", at 0.48 a cell, named ((y << 16) | x)) as they come into the camera's view with
 * a margin and removes them as they leave it, puts the player at the checkpoint, the test start or
 * the start gate, keeps the camera on the player inside the map, carries out warps and starts the
 * stage's music.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Play
{
	public class SceneController : MonoBehaviour
	{
		const	float	CHIP = 0.48f;
		const	float	VIEW_W = 10.56f;
		const	float	VIEW_H = 5.76f;
		const	float	MARGIN = 0.96f;
		const	float	CATCH_UP = 0.48f;		// camera's step per frame to a warp's exit

		static	int				width;
		static	int				height;
		static	short[]			mapNo;
		static	int[]			proparties;
		static	GameObject[]	mapObj;

		Dictionary<short, GameObject>	prefabs = new Dictionary<short, GameObject>();
		Transform	cameraTransform;
		int		left, right = -1, bottom, top = -1;		// cells in view, inclusive
		int		warpState;

		void Awake () {
			Globals.counter = 0;
			loadMap(Interface.mapData);
			Globals.RightLimit = width * CHIP;
			Globals.TopLimit = height * CHIP;

			float aspect = VIEW_W / VIEW_H;
			float screen = (float)Screen.width / Screen.height;
			if (screen > aspect) {
				Globals.CameraRect = new Rect((1 - aspect / screen) / 2, 0, aspect / screen, 1);
			} else {
				Globals.CameraRect = new Rect(0, (1 - screen / aspect) / 2, 1, screen / aspect);
			}
			Camera.main.rect = Globals.CameraRect;
			cameraTransform = Camera.main.transform;

			placePlayer();
			cameraTransform.position = cameraTarget();
			updateChips();
		}

		void Start () {
			if (SoundManager.Instance != null) {
				SoundManager.Instance.PlayBGM();
			}
		}

		void Update () {
			Globals.counter += 1;
		}

		void LateUpdate () {
			updateWarp();
			Vector3 target = cameraTarget();
			if (warpState == 2 && !Globals.doneCameraCatchUp) {
				Vector3 d = target - cameraTransform.position;
				if (d.magnitude <= CATCH_UP) {
					cameraTransform.position = target;
					Globals.doneCameraCatchUp = true;
				} else {
					cameraTransform.position += d.normalized * CATCH_UP;
				}
			} else {
				cameraTransform.position = target;
			}
			updateChips();
		}

		static void loadMap (byte[] data) {
			int offset = 0;
			width = height = 0;
			if (data == null) {
				data = new byte[0];
			}
			if (data.Length >= 4) {
				width = getWord(data, ref offset);
				height = getWord(data, ref offset);
			}
			bool rle = (width & 0x8000) != 0;
			width &= 0x7fff;
			int size = width * height;
			int[] words = new int[size * 2];
			int pos = 0;
			while (offset + 1 < data.Length && pos < words.Length) {
				if (rle) {
					if (offset + 3 >= data.Length) {
						break;
					}
					int count = getWord(data, ref offset);
					int value = getWord(data, ref offset);
					for (int i = 0; i < count && pos < words.Length; i++) {
						words[pos++] = value;
					}
				} else {
					words[pos++] = getWord(data, ref offset);
				}
			}

			mapNo = new short[size];
			proparties = new int[size];
			mapObj = new GameObject[size];
			Globals.warpPoint = new Vector2[5];
			for (int i = 0; i < size; i++) {
				mapNo[i] = (short)(words[i] == 0 ? 0 : words[i] - 1);
				proparties[i] = words[size + i];
				if (mapNo[i] >= 109 && mapNo[i] <= 113) {
					// the player comes out at the exit's cell (PlayerController takes 0.48 off)
					Globals.warpPoint[mapNo[i] - 109] = new Vector2(i % width * CHIP, (i / width + 1) * CHIP);
				}
			}
		}

		static int getWord (byte[] data, ref int offset) {
			int word = data[offset] | data[offset + 1] << 8;
			offset += 2;
			return word;
		}

		static bool isInside (int x, int y) {
			return x >= 0 && x < width && y >= 0 && y < height;
		}

		public static short getMapNo (int x, int y) {
			return isInside(x, y) ? mapNo[y * width + x] : (short)0;
		}

		public static void setMapNo (short no, int x, int y) {
			if (isInside(x, y)) {
				mapNo[y * width + x] = no;
			}
		}

		public static int getProparties (int x, int y) {
			return isInside(x, y) ? proparties[y * width + x] : 0;
		}

		public static void setMapObj (GameObject obj, int x, int y) {
			if (isInside(x, y)) {
				mapObj[y * width + x] = obj;
			}
		}

		public void removeChipByName (string name) {
			int s = int.Parse(name);
			int x = s & 65535;
			int y = (s >> 16) & 65535;
			if (isInside(x, y)) {
				mapNo[y * width + x] = 0;
				removeChip(x, y);
			}
		}

		void placePlayer () {
			GameObject player = GameObject.Find("Player");
			Vector2 position = new Vector2(float.NaN, 0);
			if (Globals.startPoint.x >= 0) {
				position = Globals.startPoint * CHIP;
			} else if (Interface.testStart.x >= 0) {
				position = Interface.testStart * CHIP;
			} else {
				for (int i = 0; i < mapNo.Length; i++) {
					if (mapNo[i] == 3) {
						// the middle of the 2x2 gate whose bottom-left cell this is
						position = new Vector2(i % width * CHIP + CHIP / 2, i / width * CHIP + CHIP / 2);
						break;
					}
				}
			}
			if (player != null && !float.IsNaN(position.x)) {
				player.transform.position = new Vector3(position.x, position.y, player.transform.position.z);
			}
		}

		Vector3 cameraTarget () {
			Vector3 position = cameraTransform.position;
			if (Globals.playerTransform != null) {
				position.x = Globals.playerTransform.position.x;
				position.y = Globals.playerTransform.position.y;
			} else {
				GameObject player = GameObject.Find("Player");
				if (player != null) {
					position.x = player.transform.position.x;
					position.y = player.transform.position.y;
				}
			}
			float minX = -CHIP / 2 + VIEW_W / 2;
			float minY = -CHIP / 2 + VIEW_H / 2;
			position.x = Mathf.Max(Mathf.Min(position.x, Globals.RightLimit - CHIP / 2 - VIEW_W / 2), minX);
			position.y = Mathf.Max(Mathf.Min(position.y, Globals.TopLimit - CHIP / 2 - VIEW_H / 2), minY);
			return position;
		}

		// PlayerController sets jumpPoint 0.6 s into a warp; the player goes there, and unless the warp
		// is a short cut the camera pans to it before doneCameraCatchUp lets the warp end.
		void updateWarp () {
			if (!Globals.playerIsWarp) {
				warpState = 0;
				return;
			}
			if (warpState == 0) {
				Globals.jumpPoint = new Vector2(float.NaN, float.NaN);
				warpState = 1;
			} else if (warpState == 1 && !float.IsNaN(Globals.jumpPoint.x)) {
				Vector3 position = Globals.playerTransform.position;
				Globals.playerTransform.position = new Vector3(Globals.jumpPoint.x, Globals.jumpPoint.y, position.z);
				warpState = 2;
			}
		}

		void updateChips () {
			Vector3 c = cameraTransform.position;
			Rect rect = new Rect(c.x - VIEW_W / 2 - MARGIN, c.y - VIEW_H / 2 - MARGIN, VIEW_W + MARGIN * 2, VIEW_H + MARGIN * 2);
			Globals.ChipScreenRect = rect;

			int newLeft = Mathf.Max(-Mathf.FloorToInt(-rect.xMin / CHIP), 0);
			int newRight = Mathf.Min(Mathf.FloorToInt(rect.xMax / CHIP), width - 1);
			int newBottom = Mathf.Max(-Mathf.FloorToInt(-rect.yMin / CHIP), 0);
			int newTop = Mathf.Min(Mathf.FloorToInt(rect.yMax / CHIP), height - 1);

			for (int y = bottom; y <= top; y++) {
				for (int x = left; x <= right; x++) {
					if (x < newLeft || x > newRight || y < newBottom || y > newTop) {
						removeChip(x, y);
					}
				}
			}
			for (int y = newBottom; y <= newTop; y++) {
				for (int x = newLeft; x <= newRight; x++) {
					if (x < left || x > right || y < bottom || y > top) {
						makeChip(x, y);
					}
				}
			}
			left = newLeft;
			right = newRight;
			bottom = newBottom;
			top = newTop;
		}

		void makeChip (int x, int y) {
			int i = y * width + x;
			short no = mapNo[i];
			if (no == 0 || mapObj[i] != null) {
				return;
			}
			GameObject prefab;
			if (!prefabs.TryGetValue(no, out prefab)) {
				prefab = Resources.Load<GameObject>("Parts/" + no);
				prefabs[no] = prefab;
			}
			if (prefab == null) {
				return;
			}
			GameObject obj = Instantiate(prefab, new Vector3(x * CHIP, y * CHIP, 0), prefab.transform.rotation) as GameObject;
			obj.name = ((y << 16) | x).ToString();
			mapObj[i] = obj;
		}

		void removeChip (int x, int y) {
			int i = y * width + x;
			if (mapObj[i] != null) {
				Destroy(mapObj[i]);
			}
			mapObj[i] = null;
		}
	}
}
