/*
 * Start and Update are empty, so the component has no behaviour.
 */
using UnityEngine;

public class CameraUtility : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
