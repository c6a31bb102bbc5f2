/*
 * Moves a UI object to a given local position and back; the first call of either method records
 * the start position that Return restores.
 */
using UnityEngine;

public class UIPlace : MonoBehaviour
{
    private Vector3 InitialPosition;
    private bool PositionRecorded;

    public void SetLocalPosition(Vector3 position,float wait = 0)
    {
        if(!PositionRecorded)
        {
            this.InitialPosition = this.transform.localPosition;
            PositionRecorded = true;
        }
        transform.localPosition = position;
    }

    public void Return()
    {
        // If Return comes first, the current position is recorded, so the object does not move.
        if(!PositionRecorded)
        {
            this.InitialPosition = this.transform.localPosition;
            PositionRecorded = true;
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
