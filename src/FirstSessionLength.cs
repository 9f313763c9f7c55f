using UnityEngine;

/// <summary>
/// First session length.
/// 
/// Script que controla  metrica de retencao da primeira sessao do usuario.
/// </summary>
public class FirstSessionLength : BaseBehaviour
{
	private float firstTime;
	
	void Start()
	{
		DontDestroyOnLoad(this);
	}
	
	void Update()
	{
		// Time counts only while the user is new, including time spent in other scenes.
		if(Singleton<UserManager>.instance.isNewUser)
			firstTime += Time.deltaTime;
	}
	
	void OnApplicationQuit()
	{
		if(Singleton<UserManager>.instance.isNewUser)
		{
			// Sends the accumulated seconds as the event value.
			GA.API.Design.NewEvent("Metrics:Retention:FirstExperience:Session:Length", firstTime);
		}
	}
};
