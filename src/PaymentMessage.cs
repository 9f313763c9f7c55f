/*
 * Carries a payment outcome: a success flag, an error code and a quantity, all zero or false by
 * default.
 */
using UnityEngine;

using JsonFx.Json;

public class PaymentMessage {
    public bool success = false;
    public int error_code = 0;
    public int quantity = 0;
}
