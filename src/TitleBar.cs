/*
 * Switches the title bar between preset, editor and search modes. Each mode sets a background
 * color and a localized panel title, and decides which of the two extra layouts sits at the local
 * origin; preset mode hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleBar : MonoBehaviour {
	public UnityEngine.UI.Text GameTitle;
	public UnityEngine.UI.Text PanelTitle;
	public UnityEngine.UI.Image TitleBackImage;
	public GameObject ForSearchLayout;
	public GameObject ForEditorLayout;

	/// <summary>
	/// Colors use 0 to 1 floats; the search and editor colors are written as byte values over 255,
	/// e.g. 86/255 ≈ 0.337.
	/// </summary>
	static Color PresetColor = new Color(1.0f, 0f, 0f);
	static Color SearchColor = new Color(0f/ 255f, 86f / 255f, 255f / 255f);
	static Color EditorColor = new Color(37f / 255f,184f / 255f, 0f / 255f);

	public void ShowPresetTitle()
	{
		TitleBackImage.GetComponent<Image>().color = PresetColor;
		ForSearchLayout.GetComponent<UIPlace>().Return();
		ForEditorLayout.GetComponent<UIPlace>().Return();
		// The chained assignment writes the same localized text to this bar's title and to the one
		// on Compo.TitleBar.
		PanelTitle.text = Compo.TitleBar.PanelTitle.text = Compo.LocalizeMaster.Check("btnPreset");
	}
	public void ShowEditorTitle()
	{
		TitleBackImage.GetComponent<Image>().color = EditorColor;
		ForSearchLayout.GetComponent<UIPlace>().Return();
		ForEditorLayout.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
		PanelTitle.text = Compo.TitleBar.PanelTitle.text = Compo.LocalizeMaster.Check("btnEdit");
	}
	public void ShowSearchTitle()
	{
		TitleBackImage.GetComponent<Image>().color = SearchColor;
		ForSearchLayout.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
		ForEditorLayout.GetComponent<UIPlace>().Return();
		PanelTitle.text = Compo.TitleBar.PanelTitle.text = Compo.LocalizeMaster.Check("btnSearch");
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
