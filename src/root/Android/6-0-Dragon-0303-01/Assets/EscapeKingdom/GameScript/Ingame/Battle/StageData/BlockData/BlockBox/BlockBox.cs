using UnityEngine;

public class BlockBox : MonoBehaviour
{
    public int initDuration { get { throw new System.NotImplementedException(); } }
    public int duration { get { throw new System.NotImplementedException(); } }
}
