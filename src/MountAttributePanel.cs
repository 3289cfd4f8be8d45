/*
 * Start and Update are empty, so the component adds no behaviour to its object.
 */
using UnityEngine;

public class MountAttributePanel : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
