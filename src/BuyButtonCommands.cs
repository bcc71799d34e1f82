/*
 * Starts an in-app purchase when a button is clicked whose object name begins with "Button (buy)",
 * taking the product type from the name.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class BuyButtonCommands : MonoBehaviour 
{
	#region Unity Functions
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	#endregion
	
	#region Public Functions
	
	[Obfuscation(Exclude = true)]
	public void on_click()
	{
		if (gameObject.name.StartsWith("Button (buy)"))
		{
			// The name needs at least one underscore. For example, "Button (buy)_pack1" splits
			// into two parts and arr[1] is "pack1". A name with no underscore makes arr[1] throw.
			var arr = gameObject.name.Split('_');
			string product_type = arr[1];
			OpenIABSlots.purchaseProduct(product_type);
		}
	}
	
	#endregion
}
