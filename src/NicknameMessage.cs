/*
 * Carries a name with an error string returned for a nickname operation.
 */
using UnityEngine;

public class NicknameMessage {
	public string name;
	public string error;
}
