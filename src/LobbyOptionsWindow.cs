/*
 * Binds the options screen to the graphics, sound, language and version settings held elsewhere,
 * and selects the toggles that match the current values on Start.
 */
using System.Linq;
using UnityEngine;

public class LobbyOptionsWindow : NGUIAnimatedWindow 
{
	public UIToggle[] graphicalOptions;
	public UIToggle[] languageOptions;

    public string GameVersionString
    {
        get { return string.Format ("v{0}", GameVersion.instance.version); }
        set { }
    }

	public float BGMVolume
	{
		get{ return SoundOptions.instance.BGMVolume;}
		set{SoundOptions.instance.BGMVolume=value;}
	}

	public float SFXVolume
	{
		get{ return SoundOptions.instance.SFXVolume;}
		set{SoundOptions.instance.SFXVolume=value;}
	}

	private void Start()
	{
		// Quality values start at 1 and the toggle array at 0; quality 2 selects
		// graphicalOptions[1].
		int index=(int)GraphicalOptions.instance.CurrentQuality-1;
		graphicalOptions[index].value=true;
		// Needs a language toggle whose name equals the current language; First throws if there is
		// none.
		languageOptions.First(t=>t.name==Localization.language).value=true;
	}

	public void OnQualityChange()
	{
		if(UIToggle.current.value)
		{
			int qlt;
			// The quality number is the second character of the toggle's name; a name such as "Q3"
			// gives 3. If it does not parse, qlt stays 0.
			int.TryParse(UIToggle.current.name.Substring(1,1),out qlt);
			GraphicalOptions.instance.CurrentQuality=(GraphicalOptions.GraphicQuality)qlt;
		}
	}

	public void OnLanguageChange()
	{
		if(UIToggle.current.value)
		{
			// The toggle's name is used directly as the language name.
			Localization.language=UIToggle.current.name;
		}		
	}
}
