/*
 * Base for cloud layers. On construction it gives the renderer its own copy of the shared material
 * and puts a freshly generated random noise texture into that copy. Subclasses then set shader
 * values each frame and call SetHeightAboveSeaLevel to pass the camera altitude.
 */
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Clouds
{
	public abstract class AbstractCloud
	{
		protected Material _material;
		protected MeshRenderer _renderer;
		protected bool off;

		protected AbstractCloud( Transform transform )
		{
			_renderer = transform.GetComponent<MeshRenderer>();
			// Copying the material keeps per-layer changes off every other renderer that uses the
			// shared one.
			_material = new Material( _renderer.sharedMaterial );
			_renderer.material = _material;
			_material.SetTexture( "_NoiseTexture", GenerateNoiseTexture() );
		}

		protected Texture2D GenerateNoiseTexture()
		{
			// The texture is 128x128 with no mipmaps. Point filtering keeps each texel's random
			// value instead of blending it with its neighbours.
			var result = new Texture2D( 128, 128, TextureFormat.ARGB32, false )
			{
				filterMode = FilterMode.Point,
			};

			var pixels = new Color[128*128];
			for ( int i = 0; i < 128; i++ )
			{
				for ( int j = 0; j < 128; j++ )
				{
					// The index is row-major. For example, row 1, column 2 gives 130.
					int pixelIndex = i*128 + j; 
					pixels[pixelIndex].r = Random.Range( 0f, 1f );
					pixels[pixelIndex].g = Random.Range( 0f, 1f );
					pixels[pixelIndex].b = Random.Range( 0f, 1f );
					pixels[pixelIndex].a = Random.Range( 0f, 1f );
				}
			}
			result.SetPixels( pixels );
			result.Apply();
			return result;
		}

		protected void SetHeightAboveSeaLevel()
		{
			var camPos = Core.Constants.Get.CamData.Position;
			var altitude = UniMath.MainFrame.GetAltitude( camPos );
			_material.SetFloat( "_CameraHeightAboveSeaLevel", altitude );
		}
	}
}
