/*
 * Has no behaviour of its own; AudioManager finds it by type and stores it in its static Music
 * field.
 */
using UnityEngine;

public class Audio_Music : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
