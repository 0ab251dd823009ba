/*
 * Adds a fixed step to the main texture offset every frame, so scroll speed follows frame rate:
 * 0.01 per frame at 60 fps gives 0.6 units per second.
 */
using UnityEngine;

public class HologramMaterial : MonoBehaviour 
{
	private float _currentOffsetX = 0;
	private float _currentOffsetY = 0;
	public float OffsetSpeedX = 0.010f;
	public float OffsetSpeedY = 0.010f;

	void Update () 
	{
		_currentOffsetX += OffsetSpeedX;
		_currentOffsetY += OffsetSpeedY;

		transform.renderer.material.mainTextureOffset = new Vector2( _currentOffsetX, _currentOffsetY );
	}
}
