/*
 * Re-centres a container at its parent's origin and moves the content by the same offset.
 */
using System;
using UnityEngine;

[Serializable]
public class CenterContent
{
	public EnvelopContent topContainer;
	public Transform content;

	public void Center()
	{
		topContainer.Execute();
		// While the content is parented under the container it moves with it; after it is moved
		// back to its old parent, it keeps that shifted world position.
		content.parent=topContainer.transform;
		topContainer.transform.localPosition=Vector3.zero;
		content.parent=topContainer.transform.parent;
	}
}
