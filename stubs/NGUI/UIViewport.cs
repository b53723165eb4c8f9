// Stand-in for NGUI's UIViewport: makes the camera on its object draw only a part of the screen,
// as seen by sourceCamera (CList sets sourceCamera). There is no renderer, so nothing is drawn.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
}
