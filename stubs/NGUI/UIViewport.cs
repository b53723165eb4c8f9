// Stand-in for NGUI's UIViewport: makes the camera on its object draw only the screen rectangle
// between two corner transforms, as seen by sourceCamera (CList sets sourceCamera). There is no
// renderer, so the rectangle is not computed; the fields are kept.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}
