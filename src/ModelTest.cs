/*
 * A test behaviour that calls TestModel.TestAction with "Tester" at start, and again on each
 * Return press, and logs the text reply.
 */
using UnityEngine;
using JsonFx.Json;

public class TestModel : Model
{
    public TestModel()
    {
    }

	public static ModelAction TestAction = new ModelAction( "data" );
}


public class ModelTest : MonoBehaviour {

	void Start () {
		TestModel.TestAction.Call("Tester").OnTextResponse(Response);
	}

	void Update () {
		if ( Input.GetKeyDown(KeyCode.Return) )
		{
			// Each press sends a new request and registers a new handler on its own response.
			Start();
		}
	}

	void Response(string text)
	{
		Debug.Log("GOT: " + text);
	}
}
