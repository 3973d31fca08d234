/*
 * Per-region colour settings: gradient direction or angle, texture rotation, greyscale,
 * desaturation and brightness, with From and To colours both defaulting to white. UseOwnSettings
 * starts false.
 */
using UnityEngine;

namespace galneZo
{
	[System.Serializable]
	public class kissImageShaderData
	{
		 [SerializeField]
		 public bool UseOwnSettings			= false;
		 /// <summary>
		 /// Uses kissImageData's GradientDirection, not the separate enum declared in
		 /// kissImageState.
		 /// </summary>
		 [SerializeField]
		 public kissImageData.GradientDirection	GradientDir		= kissImageData.GradientDirection.TopToBottom;
		 [SerializeField]
		 public int GradientAngle			= 0;
		 [SerializeField]
		 public int TextureRotation			= 0;
		 [SerializeField]
		 public bool ApplyGrayscale			= false;
		 [SerializeField]
		 public float GrayscaleBrightness;
		 [SerializeField]
		 public float Desaturate			= 0.0f;
		 [SerializeField]
		 public float Brightness			= 0.0f;
		 [SerializeField]
		 public Color From					= Color.white;
		 [SerializeField]
		 public Color To					= Color.white;
	}
}
