// Stand-in of the camera image effects (Glow11 glow and Bloom): plain components, nothing is drawn.
using UnityEngine;

namespace Glow11
{
	public class Glow11 : MonoBehaviour { }
}

public class Bloom : MonoBehaviour { }
