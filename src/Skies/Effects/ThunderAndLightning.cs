/*
 * Makes random lightning strikes. Each Update rolls a chance scaled by frame time. On a hit it
 * reuses an idle LightningFlasher or makes a new one, places it ahead of the camera at altitude
 * 1000, and plays thunder from that spot at a random pitch. Every flasher is updated each frame
 * and flickers for ten visible frames before going idle, so the pool only grows to the number of
 * flashes that overlap.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Effects
{
	public class ThunderAndLightning
	{
		private Transform _thunderAudioTransform;
		private AudioSource _thunderAudioSource;
		private List<LightningFlasher> _flashers = new List<LightningFlasher>();

		public ThunderAndLightning()
		{
			_thunderAudioTransform = GameObject.Find( "Thunder SoundFX" ).transform;
			_thunderAudioSource = _thunderAudioTransform.gameObject.EnsureComponent<AudioSource>();

			_thunderAudioSource.clip = R_Sky.Thunder.Get();
			_thunderAudioSource.playOnAwake = false;
			_thunderAudioSource.loop = false;

			// Parked far away until the first strike.
			_thunderAudioTransform.position = new Vector3( 99999, 99999, 99999 );
		}

		public void Update( float lightningChancePerSecond )
		{
			float delta = Time.deltaTime;

			// A zero frame time, as when the game is paused, skips both the roll and the flicker.
			if ( delta == 0 )
				return;

			// Worked example: a chance of 2 at delta 0.02 gives 0.4 on a 0–100 roll, which is 0.4%
			// per frame and about 20% per second at 50 frames per second.
			if ( Random.Range( 0f, 100f ) < lightningChancePerSecond*delta*10 )
			{
				var lightningFlasher = _flashers.FirstOrDefault( t => !t.Active );

				if ( lightningFlasher == null )
				{
					lightningFlasher = new LightningFlasher();
					_flashers.Add( lightningFlasher );
				}

				var pos = lightningFlasher.FlashNow();


				_thunderAudioTransform.position = pos;
				_thunderAudioSource.volume = 1;
				// There is one thunder source, so a new strike restarts it and cuts off any
				// thunder still sounding.
				_thunderAudioSource.pitch = Random.Range( 0.3f, 1.8f );
				_thunderAudioSource.Play();

			}

			// Update Lightning
			_flashers.ForEach( t => t.Update() );

		}

	}

	public class LightningFlasher
	{
		public bool Active;
		private bool _switchState;
		private int _flashCounter;
		private readonly Transform _transform;
		private readonly Renderer _lightningFlashRenderer;
		private float _rangeFromCamera;
		private Material _instancedMaterial;

		public LightningFlasher()
		{
			// Each flasher owns its own lightning object, which is kept across scene loads.
			_transform = R_Sky.Lightning.InstantiateACopy().transform;
			
			Object.DontDestroyOnLoad(_transform.gameObject);
			_transform.name = "Lightning";
			_transform.position = new Vector3( 99999, 9999, 99999 );

			_lightningFlashRenderer = _transform.Find( "Render" ).GetComponent<Renderer>();

			// Remember - material is instanced. This means that changes made to it are NOT saved. Changes to SharedMaterial are saved.
			_instancedMaterial = _lightningFlashRenderer.material;
		}

		public Vector3 FlashNow()
		{
			Active = true;
			_flashCounter = 0;

			var forward = Core.Constants.Get.CamData.Rotation*Vector3.forward;

			var position = Core.Constants.Get.CamData.Position;

			// Worked example: the point is moved 500–3999 units along the camera's view. It is
			// then jittered by -1000..999 on each axis and lifted to altitude 1000.
			position += forward*Random.Range( 500, 4000 );

			position += new Vector3( Random.Range( -1000, 1000 ), Random.Range( -1000, 1000 ), Random.Range( -1000, 1000 ) );

			int height = 1000;

			position = UniMath.MainFrame.MovePointToAltitude( position, height );

			var gravDir = UniMath.MainFrame.GravityDirection( position );

			_transform.position = position;
			// Forward points along gravity, with a random roll around it.
			_transform.rotation = Quaternion.LookRotation( gravDir, Vectors.RandomVector3( 1 ).normalized );
			// With height 1000, every axis of the scale is 100.
			_transform.localScale = Vector3.one*height/10;

			// This distance dims the flash in Update.
			_rangeFromCamera = Vector3.Distance( position, Core.Constants.Get.CamData.Position );

			return position;
		}

		/// <summary>
		/// Turns visible and hidden frames on and off. Each visible frame gets a random alpha
		/// between bounds that Interp derives from the distance: 0.5–1 near the camera, falling to
		/// 0–0.1 at 10000. After ten visible frames, the flash hides and becomes idle for reuse.
		/// </summary>
		public void Update()
		{
			if ( Active )
			{
				if ( _switchState )
				{
					_instancedMaterial.SetColor( "_Color", new Color( 1f, 1f, 1f, 0f ) );
					_switchState = false;
				}
				else
				{
					float maxAlpha = Interp.TwoPoints( new Vector2( 0, 1f ), new Vector2( 10000, 0.1f ), _rangeFromCamera );
					float minAlpha = Interp.TwoPoints( new Vector2( 0, 0.5f ), new Vector2( 10000, 0f ), _rangeFromCamera );

					_instancedMaterial.SetColor( "_Color", new Color( 1f, 1f, 1f, Random.Range( minAlpha, maxAlpha ) ) );
					_switchState = true;
					_flashCounter++;
				}

				if ( _flashCounter == 10 )
				{
					_instancedMaterial.SetColor( "_Color", new Color( 1f, 1f, 1f, 0f ) );
					_flashCounter = 0;
					Active = false;
				}
			}
		}
	}
}
