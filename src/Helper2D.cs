/*
 * Projects 3D positions onto the x–z ground plane by dropping y, so distances ignore height; for
 * example, (1,5,2) and (4,0,6) are 5 apart.
 */
using UnityEngine;

public class Helper2D
{
	public static Vector2 Position2D(Transform trans) 
	{
		return new Vector2(trans.position.x, trans.position.z);
	}
	
	public static Vector2 Position2D(Vector3 position) 
	{
		return new Vector2(position.x, position.z);
	}
	
	public static float Distance2D(Vector3 v1, Vector3 v2) 
	{
		return Vector2.Distance(Position2D(v1), Position2D(v2));
	}
}
