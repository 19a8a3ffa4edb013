/*
 * Finds three named scene objects for the rain, wind and storm loops and gives each an AudioSource
 * with its clip, looping and silent. Update keeps all three playing, sets their volumes straight
 * from its arguments, and moves them to 5 units above the camera. Objects with these exact names
 * must exist, because GameObject.Find returns null and the next line would then throw.
 */
using SeltaVel.Core.CSharp;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Effects
{
	public class SoundFx
	{
		private readonly GameObject _rainSfxgo;
		private readonly AudioSource _rainSfx;
		private readonly GameObject _ambientSfxgo;
		private readonly AudioSource _ambientSfx;
		private readonly GameObject _stormSfxgo;
		private readonly AudioSource _stormSfx;

		public SoundFx()
		{
			_rainSfxgo = GameObject.Find( "Rain SoundFX" );
			_rainSfx = _rainSfxgo.EnsureComponent<AudioSource>();

			_ambientSfxgo = GameObject.Find( "Ambient SFX" );
			_ambientSfx = _ambientSfxgo.EnsureComponent<AudioSource>();

			_stormSfxgo = GameObject.Find( "Storm SFX" );
			_stormSfx = _stormSfxgo.EnsureComponent<AudioSource>();

			_rainSfx.clip = R_Sky.Rain.Get();
			_ambientSfx.clip = R_Sky.Wind.Get();
			_stormSfx.clip = R_Sky.Storm.Get();

			_rainSfx.playOnAwake = false;
			// Starts silent, so nothing is heard until Update sets real volumes.
			_rainSfx.volume = 0;
			_rainSfx.loop = true;

			_stormSfx.playOnAwake = false;
			_stormSfx.volume = 0;
			_stormSfx.loop = true;

			_ambientSfx.playOnAwake = false;
			_ambientSfx.volume = 0;
			_ambientSfx.loop = true;
		}

		public void Update( float rainNoise, float stormNoise, float windNoise )
		{
			// Restarts any loop that has stopped. Unity clamps AudioSource volume to 0..1, so
			// larger noise values play at full volume.
			if ( !_rainSfx.isPlaying )
			{
				_rainSfx.Play();
			}

			if ( !_stormSfx.isPlaying )
			{
				_stormSfx.Play();
			}

			if ( !_ambientSfx.isPlaying )
			{
				_ambientSfx.Play();
			}

			_rainSfx.volume = rainNoise;
			_stormSfx.volume = stormNoise;
			_ambientSfx.volume = windNoise;

			//##Position the audio
			var pos = Core.Constants.Get.CamData.Position + new Vector3( 0, 5f, 0 );

			//You can just set the world position of these gameobjects and they play relative to that
			_ambientSfxgo.transform.position = pos;
			_rainSfxgo.transform.position = pos;
			_stormSfxgo.transform.position = pos;
		}
	}
}
