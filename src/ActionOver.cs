/*
 * Private Over destroys the GameObject that carries this component.
 */
using UnityEngine;

public class ActionOver : MonoBehaviour
{
	private void Over()
	{
		Destroy(this.gameObject);
	}
}
