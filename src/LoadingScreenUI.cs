/*
 * Drives the loading screen's panels: an informative area with a label and progress bar, a tip
 * line, an error panel with a button, and a level heading. Start loads tip and joke strings from
 * localization and reloads them whenever localization changes. It also changes the tip on a
 * repeating timer. The informative and error panels are cross-faded against each other. Update
 * watches the animator and fires onLoadingAnimationFinished once, on the first frame its layer 0
 * state is no longer LoadingScreenStart.
 */
using UnityEngine;
using System;

[Serializable]
public class InformativeAreaVariables
{
	public UIWidget container;
	public UILabel textLabel;
	public UIProgressBar progressBar;
}

[Serializable]
public class MiscInformationAreaVariables
{
	public UILabel text;
}

[Serializable]
public class ErrorAreaVariables
{
	public UIWidget container;
	public UILabel title;
	public UILabel text;
	public UILabel buttonLabel;
	public UIButton buttonScript;
}

[Serializable]
public class LevelAreaVariables
{
	public UIWidget container;
	public UILabel levelName;
	public UILabel gameMode;
}

[Serializable]
public class LoadingScreenUIInformationMessage
{
	public string title;
	public float progress;
}

[Serializable]
public class LoadingScreenUIErrorMessage
{
	public string title;
	[Multiline(2)] public string text;
	public string buttonText;
}

public class LoadingScreenUI: Singleton<LoadingScreenUI> 
{
	/// <summary>
	/// Seconds before the first tip change and between later ones; it is read once, in Start.
	/// </summary>
	public float changeTipDelay = 15f;

	public InformativeAreaVariables informationArea;
	public MiscInformationAreaVariables miscArea;
	public ErrorAreaVariables errorArea;
	public LevelAreaVariables levelArea;

	private string[] randomFunnyMessages;
	private string[] randomTips;

	public UnityEngine.Animator guiAnimator;

	public Action onLoadingAnimationFinished;

	/// <summary>
	/// Latches so that onLoadingAnimationFinished fires at most once.
	/// </summary>
	private bool ended = false;

	private void Start()
	{
		LoadStrings();
		Singleton<LocalizationController>.instance.onLoadedLocalization += LoadStrings;

		InvokeRepeating("SetupRandomTipText", changeTipDelay, changeTipDelay);
		SetupLevelArea(string.Empty, string.Empty);
	}

	private void LoadStrings()
	{
		int funnySize;
		int tipSize;
		
		// A missing or non-numeric size leaves the count at 0, so the array is empty and the
		// random setters do nothing.
		int.TryParse(Localization.Get("FUNNY_THINGS_SIZE"),  out funnySize);
		int.TryParse(Localization.Get("LOADING_TIPS_SIZE"),  out tipSize);

		randomFunnyMessages	= new string[funnySize];
		randomTips = new string[tipSize];

		for(int i = 0; i < funnySize; i++)
		{
			// Keys are numbered from 00 with two digits; for example, a size of 3 reads
			// FUNNY_THINGS_00 through FUNNY_THINGS_02.
			randomFunnyMessages[i] = Localization.Get(string.Format("FUNNY_THINGS_{0:00}", i));
		}

		for(int i = 0; i < tipSize; i++)
		{
			randomTips[i] = Localization.Get(string.Format("LOADING_TIPS_{0:00}", i));
		}

		InitialSetup();
	}

	public void SetupRandomInformativeAreaText()
	{
		if(randomFunnyMessages.Length > 0)
		{
			// Random.Range with int bounds excludes the maximum, so the index stays inside the
			// array.
			SetupInformativeArea(randomFunnyMessages[UnityEngine.Random.Range(0,randomFunnyMessages.Length)],0);
		}
	}

	public void SetupRandomTipText()
	{
		if(randomTips.Length > 0)
		{
			SetupMiscArea(randomTips[UnityEngine.Random.Range(0,randomTips.Length)]);
		}
	}

	private void InitialSetup()
	{
		SetupRandomInformativeAreaText();
		SetupRandomTipText();
	}

	public void SetupLevelArea(string level, string gameMode)
	{
		levelArea.container.alpha = 1f;
		// An empty level clears the heading instead of formatting it into the localized template.
		if(level == string.Empty)
		{
			levelArea.levelName.text = string.Empty;
		}
		else
		{
			levelArea.levelName.text = string.Format(Localization.Get("LOADING_HEADING_TO"), level);
		}
		levelArea.gameMode.text = Localization.Get(gameMode).ToUpperInvariant();
	}

	public void SetupMiscArea(string message)
	{
		miscArea.text.text = message;
	}

	public void SetupInformativeArea(string title, float value)
	{
		// An empty title keeps the current label and a negative value keeps the current progress,
		// so callers can update one without the other.
		if(title != string.Empty)
		{
			informationArea.textLabel.text = title.ToUpperInvariant();
		}
		
		if(value >= 0)
		{
			informationArea.progressBar.value = value;
		}
		
		// Fades the informative panel in and the error panel out over one second; SetupError does
		// the reverse.
		TweenAlpha.Begin(informationArea.container.gameObject, 1f, 1f);
		TweenAlpha.Begin(errorArea.container.gameObject, 1f, 0f);
	}

	public void SetupInformativeArea(LoadingScreenUIInformationMessage message)
	{
		SetupInformativeArea(Localization.Get(message.title), message.progress);
	}

	public void SetupError(LoadingScreenUIErrorMessage message, EventDelegate.Callback buttonAction)
	{
		errorArea.title.text = message.title;
		errorArea.text.text = message.text;
		errorArea.buttonLabel.text = message.buttonText; 
		// The true argument adds the callback as one-shot, so it runs on the next click and is
		// then removed.
		EventDelegate.Add(errorArea.buttonScript.onClick, buttonAction, true);

		TweenAlpha.Begin(informationArea.container.gameObject, 1f, 0f);
		TweenAlpha.Begin(errorArea.container.gameObject, 1f, 1f);
	}

	private void Update()
	{
		if(guiAnimator.GetCurrentAnimatorStateInfo(0).IsName("LoadingScreenStart") == false && ended != true)
		{
			ended = true;

			if(onLoadingAnimationFinished != null)
			{
				onLoadingAnimationFinished();
			}
		}
	}
}
