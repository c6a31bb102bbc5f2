/*
 * Shows the PanelList entry whose name matches at the local origin with a fully transparent Image
 * colour. Every other panel is moved upward and tinted black at 0.2 alpha.
 */
using UnityEngine;

public class DetailView : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	}

    public RectTransform[] PanelList;
    private int OuterScreenOffset = 500;
    
    public void SwitchPanel(string panelName)
    {
        for (int i = 0; i < PanelList.Length; i++)
        {
            if (PanelList[i].name == panelName)
            {
                PanelList[i].localPosition = new Vector3(0,0,0);
                PanelList[i].GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0.0f);
                continue;
            }
            else
            {
                // Offsets grow with list position: with OuterScreenOffset at 500, the panel at
                // index 2 goes to y = 1500.
                PanelList[i].localPosition = new Vector3(0, OuterScreenOffset * (i+1), 0);
                PanelList[i].GetComponent<UnityEngine.UI.Image>().color = new Color(0,0,0,0.2f);
            }
        }
    }
}
