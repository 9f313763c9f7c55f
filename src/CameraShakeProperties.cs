/*
 * Holds a serializable pair of camera shake strength and its decrease factor, which can be set
 * from the constructor.
 */
using System;

[Serializable]
public class CameraShakeProperties
{
	public float shakeAmount;
	public float decreaseFactor;

	public CameraShakeProperties(float shakeAmount, float decreaseFactor)
	{
		this.shakeAmount = shakeAmount;
		this.decreaseFactor = decreaseFactor;
	}
}
