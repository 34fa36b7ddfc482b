/*
 * Moves the layer opposite to the main camera, scaled per axis, to fake depth; a disabled axis
 * keeps its position.
 */
using NaughtyAttributes;
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	private new Camera camera;
	public bool horizontal = true;
	[ShowIf("horizontal")] public float horizontalSpeed = 1f;
	public bool vertical = true;
	[ShowIf("vertical")] public float verticalSpeed = 1f;

	void Start()
	{
		this.camera = Camera.main;
	}

	void Update()
	{
		if(!this.camera.gameObject.activeInHierarchy)
		{
			return;
		}

		var camPos = this.camera.transform.position;

		var thisPos = this.transform.position;

		if(horizontal)
		{
			// Example: camera at x = 10 with horizontalSpeed 0.5 puts the layer at x = -5.
			thisPos.x = -camPos.x * horizontalSpeed;
		}

		if(vertical)
		{
			thisPos.y = -camPos.y * verticalSpeed;
		}

		this.transform.position = thisPos;
	}
}
