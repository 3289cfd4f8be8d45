using UnityEngine;

public class TestUIScript : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
  {
	}
	
	// Update is called once per frame
	void Update ()
  {
	}

	/// <summary>
	/// Prints a fixed line so a touch hookup shows up in the console.
	/// </summary>
	public void TestTouch()
	{
		print("test touch testing touch, touch tested, touch test touched"); 
	}

}
