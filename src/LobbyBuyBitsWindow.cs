/*
 * Lists the coin packs sold for bits and relays a purchase to FacebookManager. Start subscribes to
 * the payment events and requests the pack list. The packs are sorted and get one widget each,
 * whose Buy calls back into this window. The payment events then open the processing window and
 * the completion alert.
 */
using System;
using UnityEngine;

public class LobbyBuyBitsWindow : NGUIAnimatedWindow 
{
	public UIGrid packGrid;
	public GameObject packPrefab;

	private static LobbyBuyBitsWindow _instance = null;
	public static LobbyBuyBitsWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyBuyBitsWindow>(); }
			
			return _instance;
		}
	}

	public int userBits
	{
		// Returns 0 while no UserManager exists.
		get { return UserManager.instance == null ? 0 : UserManager.instance.user.p_currency; }
		set { } 
	}

	private void Start()
	{
		FacebookManager.instance.onPaymentReceived+=OnPaymentReceived;
		FacebookManager.instance.onPaymentComplete+=OnPaymentComplete;

		CoinPackModel.All.Call()
			.OnJsonResponse<CoinPackModel[]>(OnReceivedPacks);
	}

	private void OnReceivedPacks(CoinPackModel[] packs)
	{
		// Packs are shown smallest first; for quantities 1000, 100 and 500 the order becomes 100,
		// 500, 1000.
		Array.Sort(packs,(a, b)=>{return a.quantity.CompareTo(b.quantity);});

		foreach (var pack in packs)
		{
			BuyBitsWidget bbw = NGUITools.AddChild(packGrid.gameObject, packPrefab)
					.GetComponentSafe<BuyBitsWidget>();
			bbw.Setup(pack);
		}
		packGrid.Reposition();
	}

	public void Buy(CoinPackModel model)
	{
		FacebookManager.instance.BuyCoins (model);
	}

	#region Events

	private void OnPaymentReceived()
	{
		// Shown while the payment is received but not yet complete.
		LobbyPaymentProcessingWindow.instance.OpenAtManagerLevel ();
	}
		
	private void OnPaymentComplete()
	{
		LobbyAlertWindow.instance.OpenPaymentAlert ();
	}

	#endregion
}
