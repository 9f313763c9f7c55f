/*
 * Adds the PhotonBootstrap scene on top of the current one when this object starts, keeping the
 * existing scene objects loaded.
 */
using UnityEngine;

/// <summary>
/// This class is responsible for injecting the loading screen scene when the game starts.
/// When the lobby loads, it will instantiate this prefab and then the loading screen kicks in.
/// </summary>
public class LoadBootstrapAdditive : MonoBehaviour {

    // Use this for initialization
    void Start() {
        Application.LoadLevelAdditive("PhotonBootstrap");
    }
}
