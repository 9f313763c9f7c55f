/*
 * Holds a guest account's device identifier, with a static lookup action keyed on it.
 */
using UnityEngine;

using JsonFx.Json;

public class GuestAccountModel : Model {
	public static ModelAction FindByDeviceIdentifier = new ModelAction("device_identifier");
	
	public string device_identifier = string.Empty;
}
