/*
 * Polls the server every 10 seconds for the user's notifications and syncs one widget per
 * notification in a grid. Each response hides all grid children except the empty-message object.
 * It then reuses or creates widgets by notification id and reactivates them, and destroys the
 * children left inactive. After a short delay it updates the empty message and raises
 * onNotificationsUpdate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LobbyNotificationWindow : NGUIAnimatedWindow 
{
	public GameObject notificationWidgetPrefab;
	public UIGrid notificationGrid;
	public GameObject noNotificationMessage;
	public Action onNotificationsUpdate;

	private List<NotificationWidget> widgets=new List<NotificationWidget>();

	private static LobbyNotificationWindow _instance = null;
	public static LobbyNotificationWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyNotificationWindow>(); }
			
			return _instance;
		}
	}

	public int NotificationCount
	{
		// Counts every grid child, including the child named like the empty-message object, so 1
		// means no notification widgets.
		get { return notificationGrid.transform.childCount;}
	}
	private void Start()
	{
		// Polling starts at once and repeats every 10 seconds for as long as the component is
		// active.
		InvokeRepeating("GetNotifications",0f,10f);
	}

	private void GetNotifications()
	{
		NotificationModel.GetUserNotifications.Call(UserManager.instance.user.id)
			.OnJsonResponse<NotificationModel[]>(OnReceivedNotifications);
	}

	public void UpdateNotifications()
	{	
		notificationGrid.repositionNow=true;
		// Unity destroys objects at the end of the frame, so the count is taken after a delay,
		// once the removed children are gone.
		Invoke("FireNotificationUpdate",0.5f);		
	}
	
	private void FireNotificationUpdate()
	{
		// A count of 1 leaves only the empty-message child.
		noNotificationMessage.SetActive(NotificationCount==1);

		if(onNotificationsUpdate!=null)
			onNotificationsUpdate();
	}

	private void OnReceivedNotifications(NotificationModel[] allNotifications)
	{
		noNotificationMessage.SetActive(allNotifications.Length==0);

		foreach (Transform child in notificationGrid.transform) 
		{	
			if(child.name!=noNotificationMessage.name)
				child.gameObject.SetActive(false);
		}

		// Widgets destroyed since the last response are dropped, so a notification that comes back gets a new one.
		widgets.RemoveAll(n=>n==null);
		foreach (var notif in allNotifications) 
		{
			// Matches on notification id, so a widget whose notification is still present is
			// reused instead of created again.
			var widget=widgets.FirstOrDefault(n=>n.notification.ID==notif.id);
			if(widget==null)
			{
				widget=NGUITools.AddChild(notificationGrid.gameObject, notificationWidgetPrefab)
				.GetComponentSafe<NotificationWidget>();
				widgets.Add(widget);
			}
			                                   
			widget.window=this;
			widget.gameObject.SetActive(true);
			widget.Setup(NotificationController.GetController(notif));
		}

		foreach (Transform child in notificationGrid.transform) 
		{
			if(child.name!=noNotificationMessage.name&&!child.gameObject.activeSelf)
				Destroy(child.gameObject);
		}

		UpdateNotifications();
	}
}
