/*
 * Map vote panel held in a static instance. When voting begins, the first three chosen maps fill
 * the rows, the container appears, and vote counts refresh every 0.1 seconds after one second.
 * When voting ends, the refresh stops, the winning row is enlarged and recolored, and the widget
 * hides after winnerMapAnimationTime.
 */
using UnityEngine;

public class VoteMapGUI : GUIWidget {
    public UIWidget container;
    public UILabel timeLeftLabel;
    public VoteMapEntry[] voteWidgets;
    public float winnerMapAnimationTime = 0;
    public int winnerMapFontSizeIncrease;
    public Color winnerMapFontColor;

    public static VoteMapGUI instance;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

	// Use this for initialization
	void Start () {
        VoteMap.instance.onVotingBegin += SetupVote;
        VoteMap.instance.onVotingEnded += AnimateWinnerMap;
        VoteMap.instance.onVotingEnded += CancelUpdateVotes;
	}

    void AnimateWinnerMap()
    {
        Level winnerMap = LevelManager.instance.nextLevel;
        foreach (VoteMapEntry voteWidget in voteWidgets)
        {
            // The winner is LevelManager's next level, matched to the row that stores the same
            // level.
            if (voteWidget.level == winnerMap)
            {
                voteWidget.levelNameLabel.fontSize += winnerMapFontSizeIncrease;
                voteWidget.levelNameLabel.color = winnerMapFontColor;
            }
        }
        Invoke("HideWidget", winnerMapAnimationTime);
    }
	
    void UpdateVotes()
    {
        foreach (VoteMapEntry voteWidget in voteWidgets)
        {
            voteWidget.voteCountLabel.text = string.Format("({0})",VoteMap.instance.GetNumberOfVotes(voteWidget.level));
        }
    }

	// Update is called once per frame
	void Update () {
        // The counter is clamped to 0..9999 and rounded to whole seconds: 3.6 shows "4", and a
        // negative counter shows "0".
        timeLeftLabel.text = string.Format("{0:0}", Mathf.Clamp(VoteMap.instance.votingCounter, 0, 9999));
	}

    void CancelUpdateVotes()
    {
        CancelInvoke("UpdateVotes");
    }

    protected override void ShowWidget()
    {
        // The container stays hidden on show until SetupVote activates it.
        container.gameObject.SetActive(false);
        base.ShowWidget();
    }

    void SetupVote()
    {
        // Needs at least three rows and three chosen maps.
        for (int i = 0; i < 3; i++)
        {
            voteWidgets[i].setup(VoteMap.instance.choosenMaps[i]);
        }
        container.gameObject.SetActive(true);
        InvokeRepeating("UpdateVotes", 1, 0.1f);
    }

    public void OnVoteClick()
    {
        if (UIToggle.current.value)
        {

            int chosenMap = 0;
            // The active toggle in group 1 names its row index: a toggle named "2" votes for the
            // third row, and a non-numeric name votes for the first.
            int.TryParse(UIToggle.GetActiveToggle(1).name, out chosenMap);
            VoteMap.instance.Vote(voteWidgets[chosenMap].level);
        }
    }
}
