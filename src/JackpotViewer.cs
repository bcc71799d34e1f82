/*
 * Holds an NGUI texture and label objects assigned in the inspector.
 */
using UnityEngine;

public class JackpotViewer : MonoBehaviour
{
	public UITexture tex;
	public GameObject[] labels;
}
