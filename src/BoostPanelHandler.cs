/*
 * Holds cost labels for a panel; its Start and Update do nothing.
 */
using UnityEngine;

public class BoostPanelHandler : MonoBehaviour 
{
	public UILabel[] labelsCost;

	void Start()
	{

	}

	void Update () 
	{

	}
}
