/*
 * Shows a full-size preview of a stage thumbnail over its background and closes it when the
 * preview is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogThumbnail : MonoBehaviour {
    public Image BackgroundThumbnail;
    public RawImage StageThumbnail;

    public void OnClickThumbnail()
    {
        gameObject.GetComponent<UIPlace>().Return();
    }

    /// <summary>
    /// Sets both images before moving the dialog to the origin to show it.
    /// </summary>
    public void Show(Sprite background, Texture stageThumbnail)
    {
        StageThumbnail.texture = stageThumbnail;
        BackgroundThumbnail.sprite = background;
        gameObject.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
    }

    // Use this for initialization
    void Start()
    {
        // Clicking the stage image calls OnClickThumbnail, which returns the dialog to where
        // UIPlace last placed it.
        StageThumbnail.gameObject.GetComponent<Button>().onClick.AddListener(OnClickThumbnail);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
