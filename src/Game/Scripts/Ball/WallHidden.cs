/*
 * Turns on bottom-wall collision for each Ball-tagged object entering this trigger.
 */
using UnityEngine;

public class WallHidden : MonoBehaviour 
{

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Ball")
		{
			// Expects every Ball-tagged object to carry a BallCollider.
			BallCollider ballCollider = other.gameObject.GetComponent<BallCollider>();
			ballCollider.ball.SetEnableCollisionWallBottom();
		}
	}
}
