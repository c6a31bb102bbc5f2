using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame tints this handle's Image MaxValueColor while the slider sits at its maximum, and
/// NormalValueColor otherwise; MyImage is fetched in Start.
/// </summary>
public class SilderHandle : MonoBehaviour {
	public Slider MySlider;
	Image MyImage;
	public Color MaxValueColor = Color.green;
	public Color NormalValueColor = Color.white;
	float LastValue = -1;

	void Start () {
		MyImage = this.gameObject.GetComponent<Image>();
	}

	void Update () {
		if(MySlider.value == MySlider.maxValue){
			MyImage.color = MaxValueColor;
		}else{
			MyImage.color = NormalValueColor;
		}
	}
}
