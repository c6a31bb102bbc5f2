/*
 * One tile in a stage list: it holds its images and title text, tints itself bright or dim to show
 * selection, and fills in its stage picture and flag from a file, a Resources texture or a sprite
 * sheet. The list that creates it sets StageID and the content, then sets Blightness on each click
 * so that only the chosen tile stays bright.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ScrollItemView : MonoBehaviour
{

	public Image MainThumbnail;
	public Image RightUpIcon;
	public Image LeftUpIcon;
	public Image RecommendIcon;

	public Text Info1;

	public Sprite label_01_biginner;
	public Sprite label_02_biginner_en;

	public RawImage StageThumbnail;
	public Image Flag;
	public Image MiniFlag;

	public string StageID;

	bool _Blightness = false;
	Color DarkColor = new Color(0.7f, 0.7f, 0.7f);

	/// <summary>
	/// The clickable Button sits two levels above the main thumbnail in the prefab, so this lookup
	/// depends on that nesting.
	/// </summary>
	public Button GetButton()
	{
		return MainThumbnail.transform.parent.parent.GetComponent<Button>();
	}

	/// <summary>
	/// True paints the thumbnail, the stage picture and this object's own frame Image white; false
	/// paints all three DarkColor, a 70% gray.
	/// </summary>
	public bool Blightness
	{
		get
		{
			return _Blightness;
		}
		set
		{
			_Blightness = value;
			var frameImage = GetComponent<Image>();
			if(value == true){
				MainThumbnail.color = Color.white;
				StageThumbnail.color = Color.white;
				frameImage.color = Color.white;
			}
			else{
				MainThumbnail.color = DarkColor;
				StageThumbnail.color = DarkColor;
				frameImage.color = DarkColor;
			}
		}
	}

	public void SetBrightness(){
	}
	
	public void LoadStageThumbnail(string path){
		// Reads the size of the current texture, so one must already be assigned; LoadImage then
		// resizes to the decoded image. Point filtering keeps pixel edges sharp, and a missing
		// file throws from ReadAllBytes.
		Texture2D tex2D = new Texture2D(StageThumbnail.texture.width, StageThumbnail.texture.height, TextureFormat.ARGB32, false);
		byte[] bytes = File.ReadAllBytes(path);
		tex2D.LoadImage(bytes);
		tex2D.filterMode = FilterMode.Point;
		StageThumbnail.texture = tex2D;
	}
	
	public void LoadStageThumbnailFromResource(string path){
		var image = Resources.Load<Texture2D>(path);
		if(image != null){
			StageThumbnail.texture = Resources.Load<Texture2D>(path);
		}
	}
	
	/// <summary>
	/// An unknown flag name falls back to the Stage1Flag sprite; only the chosen mini or full flag
	/// is set and turned white.
	/// </summary>
	public void LoadFlag(string FlagName, bool IsMini = false){
		var sprite = SpriteMaster.GetSprite("MenuParts", FlagName);
		if(sprite == null){
			sprite = SpriteMaster.GetSprite("MenuParts", "Stage1Flag");
		}
		
		if(sprite != null){
			if(IsMini == true){
				MiniFlag.sprite = sprite;
				MiniFlag.color = Color.white;
			}
			else{
				Flag.sprite = sprite;
				Flag.color = Color.white;
			}
		}
	}

	void Start()
	{
	
	}

	void Update()
	{
	
	}
}
