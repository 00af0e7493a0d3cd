/*
 * At start this always shows the portrait panel and hides the landscape panel.
 */
using UnityEngine;

public class CheckForAspectRatio : MonoBehaviour
{
    public GameObject PortraitPanel;
    public GameObject LandscapePanel;

	// Use this for initialization
	void Start ()
    {
        PortraitPanel.SetActive(true);
        LandscapePanel.SetActive(false);
	}
}
