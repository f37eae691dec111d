/*
 * MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class BearStateKeysManager : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
