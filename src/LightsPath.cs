/*
 * Lays out a row of light objects at startup. It places amount copies of prelight beside this
 * object, spaced dis apart along diraction, and alternates mat1 and mat2 between them.
 */
using UnityEngine;

public class LightsPath : MonoBehaviour 
{
	public GameObject prelight;
	public float dis;
	public int amount;
	public Vector2 diraction;
	public Material mat1;
	public Material mat2;

	private bool isTweenOne = true;

	void Start () 
	{
		GameObject go = null;
		for(int i = 0; i < amount; i++)
		{
			go = (GameObject)Object.Instantiate(prelight);
			go.transform.parent = transform.parent;
			go.transform.localScale = Vector3.one;
			// With dis 10 and diraction (1,0), copy 2 sits 20 units to the right.
			go.transform.localPosition = transform.localPosition + new Vector3(dis * i * diraction.x, dis * i * diraction.y);
			go.GetComponentInChildren<UITexture>().material = (isTweenOne) ? mat1 : mat2;
			isTweenOne = !isTweenOne;
		}
	}
}
