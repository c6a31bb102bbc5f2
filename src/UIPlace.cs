/*
 * Moves a UI object to a given local position and back; the first call of either method records
 * the start position that Return restores.
 */
using UnityEngine;

public class UIPlace : MonoBehaviour
{
    private Vector3 InitialPosition;
    private bool Memory;

    public void SetLocalPosition(Vector3 position,float wait = 0)
    {
        if(!Memory)
        {
            this.InitialPosition = this.transform.localPosition;
            Memory = true;
        }
        transform.localPosition = position;
    }

    public void Return()
    {
        // If Return comes first, the current position is recorded, so the object does not move.
        if(!Memory)
        {
            this.InitialPosition = this.transform.localPosition;
            Memory = true;
        }
        transform.localPosition = InitialPosition;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
