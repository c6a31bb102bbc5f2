/*
 * Drives one cell of an editable block map. Each frame it compares partsNo and propertyNo with the
 * values last drawn and, on a change, swaps the cell's tile sprite, tint, property icon and effect
 * objects. Some numbers also need companion objects (instances of cannnonPartsPrefab,
 * propertyCirclePrefab or shotMarkPrefab), which are created under MapContent and destroyed once
 * the number no longer matches. Pointer handlers write into the shared map through
 * MapContentScript using this cell's x and y. They share its isMouseDown and isDeleteModeOn flags
 * and do nothing while the toolbar reports scrolling.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBlockScript : MonoBehaviour {
    
	private GameObject mapContentObj;
	[SerializeField]
	private GameObject mapDataObj;
	[SerializeField]
	private GameObject partsContentObj;
	[SerializeField]
	private GameObject partsImage;
	[SerializeField]
	private GameObject propertyIcon;
	[SerializeField]
	private GameObject text;
	[SerializeField]
	private GameObject setEffectObj;
	[SerializeField]
	private GameObject propertyEffectObj;
	[SerializeField]
	private GameObject cannnonPartsPrefab;
	[SerializeField]
	private GameObject propertyCirclePrefab;
	[SerializeField]
	private GameObject shotMarkPrefab;
	[SerializeField]
	private GameObject boxEffectPrefab;
	[SerializeField]
	private GameObject putEffectPrefab;
	private GameObject cannonParts;
	private GameObject propertyCircle;
	private GameObject shotMark;
	private MapContentScript mcs;
	private ToolBarScript tbs;
	/// <summary>
	/// Part shown by this cell; Update redraws the tile only when it differs from prevPartsNo.
	/// </summary>
	public short partsNo;
	public short prevPartsNo;
	/// <summary>
	/// -1 means no property; changeProperty then leaves the property icon hidden.
	/// </summary>
	public short propertyNo;
	public short prevPropertyNo;
	/// <summary>
	/// Grid coordinates passed to MapContentScript when this cell is written or cleared.
	/// </summary>
	public int x;
	public int y;
	/// <summary>
	/// Sprite tables read by GetSprite; Start does not assign it, so it must be set before any
	/// GetSprite call is reached.
	/// </summary>
	public PartsContentScript pcs;
	private float doubleTapTime;
	/// <summary>
	/// Set when a press starts on this cell, so setPartsExit places a part only for a press that
	/// began here.
	/// </summary>
	private bool isThisBlockTapStart;
	/// <summary>
	/// One-shot flag per press: whichever of setPartsExit, setPartsClick or deleteParts acts first
	/// clears it, so the others do nothing until setPartsFirst runs again.
	/// </summary>
	private bool canAcceptLongPress;
	/// <summary>
	/// Image of partsImage, fetched once in Start so Update does not look it up each frame.
	/// </summary>
	private Image partsImageImageClass;

	// Use this for initialization
	void Start () {
		mapContentObj = GameObject.Find ("MapContent");
		mcs = mapContentObj.GetComponent<MapContentScript>();
		tbs = GameObject.Find ("ToolBarContent").GetComponent<ToolBarScript>();
		// The previous values start one step off the current ones (0 vs -1, -1 vs -2), so the
		// first Update hides the empty tile and calls changeProperty once.
		partsNo = 0;
        prevPartsNo = -1;
		propertyNo = -1;
		prevPropertyNo = -2;
		partsImageImageClass = partsImage.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		// Redraws only on change. In the default case, partsNo 12 loads the sprite named
		// "StageBlock_12" from the SPRITE_2DTILED table.
		if (partsNo != prevPartsNo) {
			partsImage.SetActive (true);
			switch (partsNo) {
				default:
					partsImageImageClass.color = new Color (1f, 1f, 1f, 1f);
					partsImageImageClass.sprite = GetSprite (PartsContentScript.SPRITE_2DTILED, "StageBlock_" + partsNo);
					break;
				case 0:
					partsImage.SetActive (false);
					break;
				case 500:
				case 501:
				case 502:
				case 503:
				case 504:
					// 500 through 504 get no sprite, only a translucent red tint.
					partsImageImageClass.color = new Color (1f, 0f, 0f, 0.3f);
					partsImageImageClass.sprite = null;
					break;
				case 505:
					partsImageImageClass.color = new Color (1f, 1f, 1f, 1f);
					// 505 uses a fixed palette sprite instead of a StageBlock tile.
					partsImageImageClass.sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "BlockPalette2_01");
					break;

			}
			prevPartsNo = partsNo;
		}
		// The companion is created once and kept while partsNo stays 83; any other value destroys
		// it.
		if (partsNo == 83) {
			if (cannonParts == null) {
				cannonParts = (GameObject)Instantiate (cannnonPartsPrefab);
				cannonParts.transform.localScale = new Vector3 (this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y, 1f);
				// Raised by 35 units times this cell's y scale. Because SetParent below passes
				// false, this cell's localPosition is reused as local coordinates under
				// MapContent.
				cannonParts.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 35f * this.gameObject.transform.localScale.y, 0f);
				cannonParts.transform.SetParent (mapContentObj.transform, false);
				cannonParts.transform.SetSiblingIndex (1);
				cannonParts.SetActive (true);
				cannonParts.name = this.gameObject.name + "_cannon";
			}
		} else if (cannonParts != null) {
			Destroy (cannonParts);
		}
		if (partsNo == 267) {
			if (propertyCircle == null) {
				propertyCircle = (GameObject)Instantiate (propertyCirclePrefab);
				propertyCircle.transform.localScale = new Vector3 (this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y, 1f);
				propertyCircle.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0f);
				propertyCircle.transform.SetParent (mapContentObj.transform, false);
				// Sibling order sets draw order under MapContent. Index 0 draws behind later
				// children, and the shot mark's 9999 puts it last, drawn over them.
				propertyCircle.transform.SetSiblingIndex (0);
				propertyCircle.SetActive (true);
				propertyCircle.name = this.gameObject.name + "_circle";
			}
		} else if (propertyCircle != null) {
			Destroy (propertyCircle);
		}
		// Unlike the two companions above, this one follows propertyNo, not partsNo.
		if (propertyNo == 502) {
			if (shotMark == null) {
				shotMark = (GameObject)Instantiate (shotMarkPrefab);
				shotMark.transform.localScale = new Vector3 (this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y, 1f);
				shotMark.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0f);
				shotMark.transform.SetParent (mapContentObj.transform, false);
				shotMark.transform.SetSiblingIndex (9999);
				shotMark.SetActive (true);
			}
		} else {
			if (shotMark != null) {
				Destroy (shotMark);
			}
		}
		// This runs after the companions are created in the same frame, because changeProperty
		// rotates cannonParts and rescales propertyCircle directly. A partsNo change on its own
		// does not trigger it.
		if (propertyNo != prevPropertyNo) {
			changeProperty ();
		}
	}

	/// <summary>
	/// Companions are parented to MapContent, not to this cell, so they are destroyed explicitly
	/// here.
	/// </summary>
	void OnDestroy () {
		Destroy (cannonParts);
		Destroy (propertyCircle);
		Destroy (shotMark);
	}

	/// <summary>
	/// Rebuilds the property visuals from scratch. Icon and effect are hidden, then re-enabled
	/// according to partsNo and propertyNo. prevPropertyNo is recorded so Update calls this again
	/// only on the next change.
	/// </summary>
	void changeProperty () {
		propertyIcon.SetActive (false);
		propertyEffectObj.SetActive (false);
		// The effect shows for parts that require a property, and also for propertyNo 500 or 502.
		if (mapDataObj.GetComponent<MapDataScript> ().needProperty (partsNo)) {
			propertyEffectObj.SetActive (true);
		}
		switch (propertyNo) {
			default:
				break;
			case 500:
			case 502:
				propertyEffectObj.SetActive (true);
				break;

		}
		// With no property (-1), only the effect logic above applies. Part numbers outside the
		// listed cases also leave the icon hidden.
		if (propertyNo != -1) {
			int rotateSpeed;
			int rotateDirection;
			int circleDiameter;
			switch (partsNo) {
				default:
					break;
				case 45:
				case 48:
				case 51:
				case 54:
				case 57:
				case 60:
				case 61:
				case 62:
				case 63:
				case 64:
					propertyIcon.SetActive (true);
					Image propertyIconImage = propertyIcon.GetComponent<Image> ();
					switch (propertyNo) {
						case MapDataScript.PROPERTY_NO_TIME1:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_time1");
							break;
						case MapDataScript.PROPERTY_NO_TIME2:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_time2");
							break;
						case MapDataScript.PROPERTY_NO_TIME3:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_time3");
							break;
						case MapDataScript.PROPERTY_NO_TIME4:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_time4");
							break;
						default:
							break;
					}
					break;
				case 70:
				case 71:
				case 72:
				case 73:
				case 74:
				case 75:
				case 76:
				case 119:
					propertyIcon.SetActive (true);
					// propertyNo is used directly as an index into MapContentScript's arrow sprite
					// array.
					propertyIcon.GetComponent<Image> ().sprite = mcs.propertyIconArrow [propertyNo];
					break;
				case 79:
					propertyIcon.SetActive (true);
					propertyIconImage = propertyIcon.GetComponent<Image> ();
					switch (propertyNo) {
						case 64:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right1");
							break;
						case 65:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right2");
							break;
						case 66:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right3");
							break;
						case 67:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right4");
							break;
						default:
							break;
					}
					break;
				case 80:
					propertyIcon.SetActive (true);
					propertyIconImage = propertyIcon.GetComponent<Image> ();
					switch (propertyNo) {
						case 64:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left1");
							break;
						case 65:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left2");
							break;
						case 66:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left3");
							break;
						case 67:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left4");
							break;
						default:
							break;
					}
					break;
				case 83:
					propertyIcon.SetActive (true);
					// Undoes the current z rotation first so the fixed angles below are absolute.
					// For example, a cannon at 30 degrees turns by -30 to 0, then by +60 to end at
					// 60, instead of adding up across changes.
					cannonParts.transform.Rotate (new Vector3 (0f, 0f, cannonParts.transform.eulerAngles.z * (-1f))	);
					propertyIconImage = propertyIcon.GetComponent<Image> ();
					switch (propertyNo) {
						case MapDataScript.PROPERTY_NO_CANNON_L30S:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, 60f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left1");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_L60S:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, 30f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left1");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_R30S:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, -60f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right1");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_R60S:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, -30f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right1");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_L30L:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, 60f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left4");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_L60L:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, 30f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left4");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_R30L:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, -60f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right4");
							break;
						case MapDataScript.PROPERTY_NO_CANNON_R60L:
							cannonParts.transform.Rotate (new Vector3 (0f, 0f, -30f)	);
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right4");
							break;
						default:
							break;
					}
					break;
				case 267:
					propertyIcon.SetActive (true);
					// propertyNo packs three fields. For example, 21 gives direction 21%16/4 = 1,
					// speed 21/16 = 1 and diameter (21%16%4+2)*2+1 = 7, so the circle is scaled to
					// 7/11 of the cell's scale. Only direction 0 or 1 with speed 0 or 1 picks an
					// icon sprite.
					rotateDirection = propertyNo % 16 / 4;
					rotateSpeed = propertyNo / 16;
					circleDiameter = (propertyNo % 16 % 4 + 2) * 2 + 1;
					propertyCircle.transform.localScale = new Vector3 (circleDiameter / 11f * this.gameObject.transform.localScale.x, circleDiameter / 11f * this.gameObject.transform.localScale.y, 1f);
					propertyIconImage = propertyIcon.GetComponent<Image>();
					switch (rotateDirection) {
						case 0:
							switch (rotateSpeed) {
								case 0:
									propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_rotate_right1");
									break;
								case 1:
									propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_rotate_right2");
									break;
								default:
									break;
							}
							break;
						case 1:
							switch (rotateSpeed) {
								case 0:
									propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_rotate_left1");
									break;
								case 1:
									propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_rotate_left2");
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
					break;
				case 256:
				case 257:
				case 258:
				case 259:
				case 268:
					propertyIcon.SetActive (true);
					propertyIcon.GetComponent<Image> ().sprite = mcs.propertyIconArrow [propertyNo];
					break;
				case 265:
					propertyIcon.SetActive (true);
					propertyIcon.GetComponent<Image> ().sprite = mcs.propertyIconArrow [propertyNo];
					break;
				case 261:
					propertyIcon.SetActive (true);
					propertyIconImage = propertyIcon.GetComponent<Image>();
					switch (propertyNo) {
						case 12:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_left1");
							break;
						case 4:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right1");
							break;
						case 0:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_both");
							break;
						default:
							break;
					}
					break;
				case 263:
				case 269:
					propertyIcon.SetActive (true);
					propertyIconImage = propertyIcon.GetComponent<Image>();
					switch (propertyNo) {
						case 0:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right1");
							break;
						case 48:
							propertyIconImage.sprite = GetSprite (PartsContentScript.SPRITE_PROPERTY, "Images/block_property_right4");
							break;
						default:
							break;
					}
					break;
			}
		}
		prevPropertyNo = propertyNo;
	}

	/// <summary>
	/// Returns the cell to its Start values so the next Update redraws from scratch. The fields are
	/// nulled because Destroy only takes effect at the end of the frame.
	/// </summary>
	public void changeScale () {
		if (cannonParts != null) {
			Destroy (cannonParts);
			cannonParts = null;
		}
		if (propertyCircle != null) {
			Destroy (propertyCircle);
			propertyCircle = null;
		}
		partsNo = 0;
        prevPartsNo = -1;
		propertyNo = -1;
		prevPropertyNo = -2;
	}

	/// <summary>
	/// Begins a press on this cell; ignored while the toolbar is scrolling.
	/// </summary>
	public void setPartsFirst () {
		if (tbs.IsScroll ()) return;
		isThisBlockTapStart = true;
		canAcceptLongPress = true;
	}

	/// <summary>
	/// Places the selected part while the map reports the pointer held, as when dragging across
	/// cells. Parts that need a property are skipped unless delete mode is on.
	/// </summary>
	public void setPartsAfter () {
		if (tbs.IsScroll ()) return;
		if (!mcs.isMouseDown)
			return;
		short nextPartsNo = partsContentObj.GetComponent<PartsContentScript>().getSelectedPartsNo();
		if (mapDataObj.GetComponent<MapDataScript> ().needProperty (nextPartsNo)
			&& !mcs.isDeleteModeOn) {
			return;
		}
		setParts();
	}

	/// <summary>
	/// Places a part once when the pointer leaves the cell its press started on, then clears both
	/// press flags.
	/// </summary>
	public void setPartsExit () {
		if (tbs.IsScroll ()) return;
		if (!mcs.isMouseDown) {
			return;
		}
		if (isThisBlockTapStart) {
			isThisBlockTapStart = false;
			canAcceptLongPress = false;
			setParts ();
		}
	}

	/// <summary>
	/// Places the part if the press flag is still set. It then turns delete mode off, so
	/// setPartsAfter again skips parts that need a property.
	/// </summary>
	public void setPartsClick () {
		if (tbs.IsScroll ()) return;
		if (canAcceptLongPress) {
			setParts ();
			canAcceptLongPress = false;
			mcs.isDeleteModeOn = false;
		}
	}

	/// <summary>
	/// Writes the selected part at this cell's x and y through MapContentScript, then plays the box
	/// effect.
	/// </summary>
	public void setParts () {
		mcs.setMapPartsNo (x, y);
		setPartsAnim ();
	}

	private void setNullParts () {
		mcs.setMapNullPartsNo (x, y);
            setPartsAnim();
	}

	/// <summary>
	/// Spawns the box effect at this cell, sized by the current grid scale. It is parented to
	/// MapContent with worldPositionStays false, so the cell's localPosition is reused as is.
	/// </summary>
	private void setPartsAnim () {
		float tmpGridScale = mcs.getGridScale ();
		GameObject boxEffectPrefabObj = (GameObject)Instantiate (boxEffectPrefab);
		boxEffectPrefabObj.transform.localScale = new Vector3(tmpGridScale, tmpGridScale, 1f);
		boxEffectPrefabObj.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0f);
		boxEffectPrefabObj.transform.SetParent (mapContentObj.transform, false);
		boxEffectPrefabObj.SetActive (true);
		boxEffectPrefabObj.GetComponent<BoxEffectScript> ().effectStart (tmpGridScale);
	}

	/// <summary>
	/// Clears the cell if the press flag is still set. It then turns delete mode on, which lets
	/// setPartsAfter place even parts that need a property during drags.
	/// </summary>
	public void deleteParts () {
		if (canAcceptLongPress) {
			setNullParts();
			canAcceptLongPress = false;
			mcs.isDeleteModeOn = true;
		}
    }

    /// <summary>
    /// Same spawning pattern as setPartsAnim, but with putEffectPrefab, started through
    /// PartsPutEffectScript.put.
    /// </summary>
    public void displaySetAnimation()
    {
		float tmpGridScale = mcs.getGridScale();
		GameObject putEffectPrefabObj = (GameObject)Instantiate(putEffectPrefab);
		putEffectPrefabObj.transform.localScale = new Vector3(tmpGridScale, tmpGridScale, 1f);
		putEffectPrefabObj.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0f);
		putEffectPrefabObj.transform.SetParent(mapContentObj.transform, false);
		putEffectPrefabObj.SetActive(true);
		putEffectPrefabObj.GetComponent<PartsPutEffectScript>().put();
        //アニメーションの再生
    }

	/// <summary>
	/// Two-level lookup: the table for kind, then the entry named spriteName, cast to Sprite.
	/// </summary>
	public Sprite GetSprite (int kind, string spriteName) {
		return (Sprite)pcs.spriteHash [kind] [spriteName];
	}
}
