using UnityEngine;

/// <summary>
/// A helper property that lets the user pick one of the available packages.
/// </summary>

public class PackageSelectorAttribute : PropertyAttribute {}

/// <summary>
/// Loads the specified remote package on start and replaces this object with the loaded instance.
/// </summary>

public class RemotePackage : MonoBehaviour
{
	[PackageSelectorAttribute]
	public string package = string.Empty;

	void Start()
	{
		if (!string.IsNullOrEmpty(package))
		{
			// Instantiated under the same parent so the copied local position and rotation place
			// it where this object was.
			RemotePackageManager.Load(package).GetAndInstantiate(transform.parent, OnLoad);
		}
	}
	
	void OnLoad (GameObject go) {
		go.name = name;
		go.transform.localPosition = transform.localPosition;
		go.transform.localRotation = transform.localRotation;
		// Destroyed only after loading; with an empty package this object stays.
		Destroy(gameObject);
	}
}
