/*
 * Lets a collider object reach the UserBall that UserBall.Init links to it.
 */
using UnityEngine;

public class BallCollider : MonoBehaviour
{
    public UserBall ball;
}
