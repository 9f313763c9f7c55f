/*
 * Reports whether a redeem code found an item, with the item's name or an error.
 */
using System;

public class RedeemItemMessage
{
    public bool foundItem = false;
    public string error;
    public String itemName;
}
