/*
 * Exposes static purchase and redeem-code actions, each taking a user id.
 */
using JsonFx.Json;

using Glow11;

 
public class StoreModel : Model {
    public static ModelAction BuyItem = new ModelAction("user_id", "item_id");
    public static ModelAction RedeemItem = new ModelAction("user_id", "redeem_code");
}
