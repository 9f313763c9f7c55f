/*
 * Draws an outline over this camera's image. Enabling builds a material from the glow shader and
 * copies this camera's settings into the substitute camera. Each frame the substitute camera
 * renders with the substitute shader into a temporary texture, which is blitted through that
 * material onto the source, which then goes to the destination.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class OutlineEffect : BaseBehaviour
{
	public Camera substituteCamera;

	public Shader outlineGlowShader;

	public Shader outlineSubstituteShader;

	private Material material;

	[Range(0f, 10f)]
	public float thickness = 1f;

	public Color color = Color.red;

	/// <summary>
	/// Pushes inspector edits into the material, if OnEnable has created it.
	/// </summary>
	private void OnValidate()
	{
		if (this.material)
		{
			this.material.color = this.color;
			this.material.SetFloat("_Thickness", this.thickness);
		}
	}

	private void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			base.enabled = false;
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture dest)
	{
		RenderTexture temporary = RenderTexture.GetTemporary(source.width, source.height);
		RenderTexture temporary2 = RenderTexture.GetTemporary(source.width, source.height);
		RenderTexture temporary3 = RenderTexture.GetTemporary(source.width, source.height);
		this.substituteCamera.targetTexture = temporary;
		// Objects are drawn only where the substitute shader has a subshader whose "RenderType"
		// tag matches theirs.
		this.substituteCamera.RenderWithShader(this.outlineSubstituteShader, "RenderType");
		Graphics.Blit(temporary, source, this.material);
		RenderTexture.ReleaseTemporary(temporary);
		RenderTexture.ReleaseTemporary(temporary2);
		RenderTexture.ReleaseTemporary(temporary3);
		Graphics.Blit(source, dest);
	}

	private void SetupMaterial()
	{
		// Keeps repeated enables from creating a second material.
		if (this.material)
		{
			return;
		}
		this.material = new Material(this.outlineGlowShader);
		this.material.color = this.color;
		this.material.SetFloat("_Thickness", this.thickness);
	}

	private void SetupSubstituteCamera()
	{
		this.substituteCamera.CopyFrom(base.camera);
		this.substituteCamera.transform.localPosition = Vector3.zero;
		this.substituteCamera.transform.localRotation = Quaternion.identity;
		this.substituteCamera.transform.localScale = Vector3.zero;
		this.substituteCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);
		this.substituteCamera.clearFlags = CameraClearFlags.Color;
	}

	private void OnEnable()
	{
		this.SetupMaterial();
		this.SetupSubstituteCamera();
	}

	private void OnDisable()
	{
		if (this.material)
		{
			// DestroyImmediate also works in edit mode, where this component runs.
			UnityEngine.Object.DestroyImmediate(this.material);
			this.material = null;
		}
	}
}
