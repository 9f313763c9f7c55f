using UnityEngine;

/// <summary>
/// Tutorial metrics.
/// 
///	Script para registrar eventos que estejam ocorrendo durante o tutorial
/// </summary>
public class TutorialMetrics : BaseBehaviour {

	public string tutorialStepMetrics	= string.Empty;
	/// <summary>
	/// Each step's name is appended to this prefix to form the event name.
	/// </summary>
	private string gaTutorialPrefix 			= "Metrics:Retention:Tutorial:";

	/// <summary>
    /// Registers the tutorial step.
    /// Registra que X passo do tutorial foi percorrido
	/// </summary>
	public void RegisterTutorialStep() 
	{
		GA.API.Design.NewEvent(gaTutorialPrefix + tutorialStepMetrics);
	}
}
