/*
 * Fills a ToggleButtonGroup with one button per record of GameData.csvBgList. It clears the
 * group's list and destroys the existing children, then instantiates BackgroundItemPrefab for each
 * record, names it by BGID and gives it the record's sprite from MenuParts2. Finally it selects
 * the first button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgScrollView : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
        LoadBackground();
	}
	
    public GameObject BackgroundItemPrefab;
    
	// Update is called once per frame
	void Update()
	{
	}

    public void LoadBackground() 
    {
        ToggleButtonGroup BgSelector = GetComponent<ToggleButtonGroup>();
        BgSelector.Buttons.Clear();
        var csv = GameData.csvBgList;

        foreach(Transform t in this.transform) Destroy(t.gameObject);
        // Destroy takes effect at the end of the frame, so the old items are detached now to leave
        // only the new ones under this transform.
        this.transform.DetachChildren();
        
        csv.Fetch(record =>
            {
                GameObject parts = Instantiate(BackgroundItemPrefab) as GameObject;
                parts.transform.SetParent(this.transform, false);
                parts.name = record["BGID"];
                parts.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts2", record["SpriteName"]);
                BgSelector.AddButton(parts.GetComponent<Button>());
            });
        
        BgSelector.ExecuteOnClick(0);
    }
}
