/*
 * Serializable groups of ocean settings. Each derives from DirtyType and exposes its public fields
 * through properties whose setters pass through the base SetField. Writing a field directly, as
 * Unity serialization and Inspector edits do, skips that path. No setter clamps or checks its
 * value.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Parameters
{
	/// <summary>
	/// Deep foam settings, held by ShoreFX in its deepFoam field. None of the fields has an
	/// initializer, so a new instance starts with foam off and every number at 0.
	/// </summary>
	[System.Serializable]
	public class DeepFoam : DirtyType
	{
		[Tooltip("Enable deep foam for stormy ocean")]
		public bool enableDeepFoam;

		[Tooltip("Scale for low frequency foam layer")]
		public float lowFreq;

		[Tooltip("Scale for high frequency foam layer")]
		public float highFreq;

		[Tooltip("Speed of foam animation")]
		public float speed;

		[Tooltip("Amplitude at which foam begins")]
		public float threshold;

		[Tooltip("Power falloff curve for low frequency foam layer")]
		public float lowFreqPower;

		[Tooltip("Power falloff curve for high frequency foam layer")]
		public float highFreqPower;



		/// <summary>
		/// Wraps enableDeepFoam. The Tooltip attributes sit only on the fields, so they show in the
		/// Inspector but not on these properties.
		/// </summary>
		public bool EnableDeepFoam
		{
			get { return enableDeepFoam; }
			set { SetField(ref enableDeepFoam, value); }
		}

		public float LowFreq
		{
			get { return lowFreq; }
			set { SetField(ref lowFreq, value); }
		}

		public float HighFreq
		{
			get { return highFreq; }
			set { SetField(ref highFreq, value); }
		}

		public float Speed
		{
			get { return speed; }
			set { SetField(ref speed, value); }
		}

		public float Threshold
		{
			get { return threshold; }
			set { SetField(ref threshold, value); }
		}

		public float LowFreqPower
		{
			get { return lowFreqPower; }
			set { SetField(ref lowFreqPower, value); }
		}

		public float HighFreqPower
		{
			get { return highFreqPower; }
			set { SetField(ref highFreqPower, value); }
		}
	}

	/// <summary>
	/// Reflection settings. reflectionType is the only field in these classes with an initializer,
	/// so a new instance starts on ScreenSpace.
	/// </summary>
	[System.Serializable]
	public class ReflectFX : DirtyType
	{
		[Tooltip("Enable screenspace reflections or Enable planar reflections (slower, better looking than SSR). Or neither.")]
		public ReflectionType reflectionType = ReflectionType.ScreenSpace;

		[Tooltip("Sky to be reflected")]
		public Cubemap skybox;

		[Tooltip("Distortion applied to reflections")]
		[Range(0f, 1f)]
		public float reflectionDistortion;

		/// <summary>
		/// The property SkyBox wraps the field skybox; the two names differ only in letter case.
		/// </summary>
		public Cubemap SkyBox
		{
			get { return skybox; }
			set { SetField(ref skybox, value); }
		}

		public ReflectionType ReflectionType
		{
			get { return reflectionType; }
			set { SetField(ref reflectionType, value); }
		}

		/// <summary>
		/// Range(0, 1) on the field limits only the Inspector slider. A value such as 1.5 assigned
		/// here is stored unchanged.
		/// </summary>
		public float ReflectionDistortion
		{
			get { return reflectionDistortion; }
			set { SetField(ref reflectionDistortion, value); }
		}
	}

	/// <summary>
	/// Shore foam settings, held by ShoreFX in its shoreFoam field. It has the same frequency and
	/// speed fields as DeepFoam, with depth limits in place of the enable flag, threshold and power
	/// fields.
	/// </summary>
	[System.Serializable]
	public class ShoreFoam : DirtyType
	{
		[Tooltip("Scale for low frequency foam layer")]
		public float lowFreq;

		[Tooltip("Scale for high frequency foam layer")]
		public float highFreq;

		[Tooltip("Speed of foam animation")]
		public float speed;

		[Tooltip("Max depth for low frequency foam layer to appear")]
		public float depthLowFreq;

		[Tooltip("Max depth for high frequency foam layer to appear")]
		public float depthHighFreq;


		public float LowFreq
		{
			get { return lowFreq; }
			set { SetField(ref lowFreq, value); }
		}

		public float HighFreq
		{
			get { return highFreq; }
			set { SetField(ref highFreq, value); }
		}

		public float Speed
		{
			get { return speed; }
			set { SetField(ref speed, value); }
		}

		public float DepthLowFreq
		{
			get { return depthLowFreq; }
			set { SetField(ref depthLowFreq, value); }
		}

		public float DepthHighFreq
		{
			get { return depthHighFreq; }
			set { SetField(ref depthHighFreq, value); }
		}
	}

	/// <summary>
	/// Shoreline settings. shoreFoam and deepFoam are nested DirtyType objects with no wrapping
	/// property here, so replacing either one writes straight to the field. Edits made through
	/// their own properties go through their own SetField.
	/// </summary>
	[System.Serializable]
	public class ShoreFX : DirtyType
	{
		/// <summary>
		/// None of these fields has an initializer. A new instance has both flags false and both
		/// colors at the all-zero Color default.
		/// </summary>
		public bool enableShoreFX;
		public bool enableRefraction;
		public Color foamColor;
		public Color shallowColor;

		[Tooltip("ShallowColorMultiplier - allows way to brighten the shallow color")]
		public float shallowColorMultiplier;

		[Tooltip("Minimum wave amplidute - how high waves are coming up on shore. 0 will taper them to completely flat.")]
		public float minWaveAmp;

		public ShoreFoam shoreFoam;
		public DeepFoam deepFoam;

		[Tooltip("Clarity - higher values are clearer, allowing high view distance")]
		public float waterClarity;

		[Tooltip("Starting depth for when wave height begins to dampen going towards shore")]
		public float waveDampDepth;

		public bool EnableShoreFX
		{
			get { return enableShoreFX; }
			set { SetField(ref enableShoreFX, value); }
		}

		public bool EnableRefraction
		{
			get { return enableRefraction; }
			set { SetField(ref enableRefraction, value); }
		}

		public Color FoamColor
		{
			get { return foamColor; }
			set { SetField(ref foamColor, value); }
		}

		public Color ShallowColor
		{
			get { return shallowColor; }
			set { SetField(ref shallowColor, value); }
		}

		public float ShallowColorMultiplier
		{
			get { return shallowColorMultiplier; }
			set { SetField(ref shallowColorMultiplier, value); }
		}

		public float MinWaveAmp
		{
			get { return minWaveAmp; }
			set { SetField(ref minWaveAmp, value); }
		}

		public float WaterClarity
		{
			get { return waterClarity; }
			set { SetField(ref waterClarity, value); }
		}

		public float WaveDampDepth
		{
			get { return waveDampDepth; }
			set { SetField(ref waveDampDepth, value); }
		}
	}

	/// <summary>
	/// Subsurface scatter settings. Every field starts at its type's default, so SSS stays off
	/// until it is set.
	/// </summary>
	[System.Serializable]
	public class SSSFX : DirtyType
	{
		[Tooltip("Enable subsurface scatter")]
		public bool enableSSS;

		[Tooltip("Subsurface scatter color")]
		public Color subsurfaceColor;

		[Tooltip("Limit SSS to occer when wave is between viewer and light")]
		public bool enableSSSViewLimit;

		[Tooltip("SSS falloff curve")]
		public float sssPower;

		[Tooltip("Amplitude at which SSS cuts off")]
		public float sssThreshold;

		[Tooltip("Camera height above water at which point SSS is no longer visible")]
		public float sssHeightCutOff;


		/// <summary>
		/// Wraps enableSSS under the property name EnalbeSss.
		/// </summary>
		public bool EnalbeSss
		{
			get { return enableSSS; }
			set { SetField(ref enableSSS, value); }
		}

		public Color SubsurfaceColor
		{
			get { return subsurfaceColor; }
			set { SetField(ref subsurfaceColor, value); }
		}

		public bool EnableSSSViewLimit
		{
			get { return enableSSSViewLimit; }
			set { SetField(ref enableSSSViewLimit, value); }
		}

		public float SSSPower
		{
			get { return sssPower; }
			set { SetField(ref sssPower, value); }
		}

		public float SSSThreshold
		{
			get { return sssThreshold; }
			set { SetField(ref sssThreshold, value); }
		}

		/// <summary>
		/// Wraps sssHeightCutOff; the property and field names differ in the case of the final O.
		/// </summary>
		public float SSSHeightCutoff
		{
			get { return sssHeightCutOff; }
			set { SetField(ref sssHeightCutOff, value); }
		}
	}

	/// <summary>
	/// Surface look settings. The Range attributes bound only the Inspector sliders. Until values
	/// are assigned, a new instance holds 0 for specularPower and reflectPower, below their
	/// Inspector minimums of 2 and 1.
	/// </summary>
	[System.Serializable]
	public class SurfaceFX : DirtyType
	{
		public Color waterColor;
		public bool enableSpecular;

		[Tooltip("Light object used to control specular direction")]
		public Light specularLight;

		[Range(0f, 1f)]
		public float specularBrightness;

		[Tooltip("How concentrated the specular highlights are")]
		[Range(2f, 150f)]
		public float specularPower;
		public Color specularColor;

		[Tooltip("How concentrated the reflections are")]
		[Range(1f, 10f)]
		public float reflectPower;

		[Tooltip("How bright the reflections are")]
		[Range(0f, 2f)]
		public float reflectBlend;

		public Color WaterColor
		{
			get { return waterColor; }
			set { SetField(ref waterColor, value); }
		}

		public bool EnableSpecular
		{
			get { return enableSpecular; }
			set { SetField(ref enableSpecular, value); }
		}

		/// <summary>
		/// Holds a reference to a scene Light and stays null until one is assigned.
		/// </summary>
		public Light SpecularLight
		{
			get { return specularLight; }
			set { SetField(ref specularLight, value); }
		}

		public float SpecularBrightness
		{
			get { return specularBrightness; }
			set { SetField(ref specularBrightness, value); }
		}

		public float SpecularPower
		{
			get { return specularPower; }
			set { SetField(ref specularPower, value); }
		}

		public Color SpecularColor
		{
			get { return specularColor; }
			set { SetField(ref specularColor, value); }
		}

		public float ReflectPower
		{
			get { return reflectPower; }
			set { SetField(ref reflectPower, value); }
		}

		public float ReflectBlend
		{
			get { return reflectBlend; }
			set { SetField(ref reflectBlend, value); }
		}
	}

	/// <summary>
	/// Wave mesh and texture settings. texSize and patchSize are ints, while vertDensity is a
	/// float.
	/// </summary>
	[System.Serializable]
	public class WaveConstruct : DirtyType
	{
		[Tooltip("Size of wave-shape texture")]
		public int texSize;

		[Tooltip("Number of verts per unity spatial unit. Higher densities look smoother, but can impact performance.")]
		public float vertDensity;

		[Tooltip("Size of the patch of wave geometry. Larger numbers can impact performance, but allow waves to be seen further out from the camera.")]
		public int patchSize;

		/// <summary>
		/// Unity's serializer skips this private field because it has no SerializeField. It is not
		/// saved with the other settings and is set only through WaterHeight.
		/// </summary>
		private float waterHeight;

		public int TexSize
		{
			get { return texSize; }
			set { SetField(ref texSize, value); }
		}

		public float VertDensity
		{
			get { return vertDensity; }
			set { SetField(ref vertDensity, value); }
		}

		public int PatchSize
		{
			get { return patchSize; }
			set { SetField(ref patchSize, value); }
		}

		public float WaterHeight
		{
			get { return waterHeight; }
			set { SetField(ref waterHeight, value); }
		}
	}
}
