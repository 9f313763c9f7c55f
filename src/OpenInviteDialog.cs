/*
 * A behaviour whose OnGUI is empty, so it draws nothing.
 */
using UnityEngine;

public class OpenInviteDialog : BaseBehaviour {

    void OnGUI() {
    }
}
