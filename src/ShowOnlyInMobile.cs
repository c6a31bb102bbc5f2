/*
 * Awake, Start and Update are all empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ShowOnlyInMobile : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
