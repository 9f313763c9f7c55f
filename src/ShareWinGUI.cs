/*
 * End-of-match result panel. Start spawns the burst effect and subscribes to the game mode's
 * result event, picking the handler by the mode's exact type. The handler writes the winner text
 * and shows the burst and optional share button only when the local player or team won. DoShare
 * posts a Facebook feed story with the app link, and ShareCallback logs the outcome as a design
 * event and notifies the player.
 */
using UnityEngine;

public class ShareWinGUI : GUIWidget
{

    public UIWidget container;
    public UILabel label;
    public GameObject shareButton;

    public ShareWinAwesomeEffect shareWinAwesomeEffectPrefab;
    GameObject shareWinEffect;

    public void Start()
    {
        shareWinEffect = NGUITools.AddChild(container.gameObject, shareWinAwesomeEffectPrefab.gameObject);

        // Wait for game end to present results
        if (ServerManager.instance.gameMode.GetType() == typeof(Deathmatch))
        {
            ServerManager.instance.gameMode.onGameResult += HandleDeathmatchResult;
        }
        else if (ServerManager.instance.gameMode.GetType() == typeof(TeamDeathmatch))
        {
            ServerManager.instance.gameMode.onGameResult += HandleTDMResult;
        }
    }

    /// <summary>
    /// Showing and hiding only change the container's alpha; the base class behaviour is not run.
    /// </summary>
    protected override void ShowWidget()
    {
        container.alpha = 1f;
    }

    protected override void HideWidget()
    {
        container.alpha = 0f;
    }

    void HandleDeathmatchResult()
    {
        Deathmatch deathmatch = ServerManager.instance.gameMode as Deathmatch;

        // Photon ownership of the winner's object decides whether the local player won.
        if (deathmatch.winner.gameObject.GetPhotonView().isMine)
        {
            label.text = "YOU WIN!";
            shareWinEffect.SetActive(true);

			if (shareButton != null)
			{
				shareButton.SetActive(true);
			}
        }
        else
        {
            label.text = string.Format("{0} WON!", deathmatch.winner.playerName);
            shareWinEffect.SetActive(false);

			if (shareButton != null)
			{
				shareButton.SetActive(false);
			}
        }
    }	

    void HandleTDMResult()
    {
        TeamDeathmatch teamDeathmatch = ServerManager.instance.gameMode as TeamDeathmatch;

        TeamController localTeamController = InGameGUIBridge.instance.player.GetComponentSafe<TeamController>();

        // NoTeam as the winner means a draw.
        if (teamDeathmatch.winnerTeam == Team.NoTeam)
        {
            label.text = "DRAW!";
        }
        else
        {
            label.text = string.Format("{0} WON!", TeamController.GetTeamName(teamDeathmatch.winnerTeam));
        }

        shareWinEffect.SetActive(localTeamController.Team == teamDeathmatch.winnerTeam);

        if (shareButton != null)
        {
            shareButton.SetActive(localTeamController.Team == teamDeathmatch.winnerTeam);
        }
    }

    public void DoShare()
    {
        string appUrl = FacebookManager.instance.AppUrl;

        Facebook.FacebookDelegate callback = ShareCallback;

        FB.Feed(
            toId: string.Empty,
            link: appUrl,
            linkName: "I've won a Match on Project Tilt!",
            linkCaption: "Come play project tilt and try to kill me!",
            linkDescription: "Click on the link above to join me in the endless mayhem!",
            picture: "http://www.gamemaker.example/img/Tilt-share.jpg",
            mediaSource: string.Empty,
            actionName: string.Empty,
            actionLink: string.Empty,
            reference: "ShareWin",
            properties: null,
            callback: callback
            );

        // The attempt is logged when the dialog opens, before any result arrives.
        GA.API.Design.NewEvent("Metrics:Referral:WinnerShare:Try");
    }

    void ShareCallback(FBResult result)
    {
        FacebookShareRequestData fbResult = FacebookDataHandler.GetFBResultObject<FacebookShareRequestData>(result);

        // A cancelled share gives the error notification; any other result counts as a success.
        if (!fbResult.cancelled)
        {
            GA.API.Design.NewEvent("Metrics:Referral:WinnerShare:Success");
            InGameNotification.instance.NotifyMessage("Share successful");
        }
        else
        {
            GA.API.Design.NewEvent("Metrics:Referral:WinnerShare:Cancel");
            InGameNotification.instance.NotifyError("Share failed!");
        }
    }
}
