/*
 * Passes each OnGUI call on to the Reporter on the same object, which is looked up once in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{

	private Reporter reporter;

	// Use this for initialization
	void Awake ()
	{
		reporter = gameObject.GetComponent<Reporter> ();
		 
	}



	void OnGUI(){
		reporter.OnGUIDraw ();
	}




}
