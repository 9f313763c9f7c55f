// Stand-in of the iTween tweening library: the object goes at once to its end point and "oncomplete" is sent.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutSine }

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var path = args["path"] as Vector3[];
		if (path != null && path.Length > 0) target.transform.position = path[path.Length - 1];
		else if (args["position"] is Vector3) target.transform.position = (Vector3)args["position"];
		var method = args["oncomplete"] as string;
		if (method != null)
			(args["oncompletetarget"] as GameObject ?? target).SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}

// A path of nodes set in the inspector.
public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
