/*
 * Holds an inspector-set mark type, target sprite and parent transform; its Awake does nothing.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ExtraMarkAnimationPosition : MonoBehaviour 
{
	public EExtraMarkType mark_type = new EExtraMarkType();

	public UISprite target_sprite;
	public Transform parent_sprite;

	void Awake()
	{

	}
}
