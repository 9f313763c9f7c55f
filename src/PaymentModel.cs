/*
 * Exposes one static action that processes a payment for a user.
 */
using UnityEngine;

using JsonFx.Json;

public class PaymentModel : Model {
	public static ModelAction Process = new ModelAction("user_id", "payment_object");	
}
