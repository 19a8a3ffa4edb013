/*
 * The flock keeps its child Seagull components in step with a requested count, adding or removing
 * at most one per RunUpdate. It gives each gull a random aim point when the gull has none, when
 * its target becomes invalid, or when its retarget timer runs out. Each Seagull sets up random
 * flight values 0.1 s after starting. It then circles its target, or the main camera when it has
 * none, in FixedUpdate. It picks a point on a drifting circle above the target, pushes its
 * rigidbody toward it, turns toward it, and matches its wing animation speed to the push.
 */
using System.Collections.Generic;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Returns;
using SeltaVel.Core.Returns.Positions;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using SeltaVel.Core.Widgets;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Effects
{
	public class SeagullFlock : MainFrameGameObject
	{
		private readonly List<Seagull> _gulls = new List<Seagull>();

		public override void Awake()
		{
			base.Awake();
			foreach ( Transform t in transform )
			{
				_gulls.Add( t.gameObject.EnsureComponent<Seagull>() );
			}

			// OnStart moves the flock to (0, 100, 0) in global position once the start event
			// fires.
			GameEvents.StartEvent.RegWithEvent( OnStart );
		}

		private void OnStart()
		{
			GlobalPosition.Position = new Vector3( 0f, 100f, 0f );
		}

		public void RunUpdate( int flockCount, List<IPositionReturn> aimPoints )
		{
			// Only one gull changes per call, so the flock reaches its count over several calls.
			// The oldest gull is removed first.
			if ( _gulls.Count > flockCount )
			{
				Destroy( _gulls[0].gameObject );
				_gulls.RemoveAt( 0 );
			}

			if ( _gulls.Count < flockCount )
			{
				var spawned = R_Sky.Seagull.InstantiateACopy( transform );
				_gulls.Add( spawned );
			}

			for ( int i = 0; i < _gulls.Count; i++ )
			{
				// With no aim points, a null target stays null and the gull circles its fallback
				// instead.
				if ( _gulls[i].Target == null )
				{
					if ( aimPoints.Count > 0 )
					{
						_gulls[i].SetTarget( aimPoints.GetRandomFromList() );
					}

					continue;
				}

				// An invalid target is replaced, or cleared so the next call takes the null
				// branch.
				if ( !_gulls[i].Target.Valid )
				{
					if ( aimPoints.Count > 0 )
					{
						_gulls[i].SetTarget( aimPoints.GetRandomFromList() );
					}
					else
					{
						_gulls[i].Target = null;
					}

					continue;
				}

				if ( _gulls[i].RetargetTime.Happened )
				{
					if ( aimPoints.Count > 0 )
					{
						_gulls[i].SetTarget( aimPoints.GetRandomFromList() );
					}
				}
			}
		}
	}

	public class Seagull : MonoBehaviour
	{
		/// <summary>
		/// Starts as an invalid position, so FixedUpdate uses the fallback until SetTarget runs.
		/// </summary>
		public IPositionReturn Target { get; set; } = new PositionReturnInvalid();

		public GameTimeUntil RetargetTime { get; } = new GameTimeUntil();

		private float _radius = 20f;
		private float _altitude = 15f;
		private float _angle = 5f;
		private float _flyForce = 5f;
		private float _angleInc = 0.5f;
		private EnumDirection _direction = EnumDirection.Clockwise;
		private float _cachedSpeed = -1;

		private enum EnumDirection
		{
			Clockwise,
			Anticlockwise,
		}

		private IPositionReturn _fallbackTarget;
		private bool _initialised;
		private Rigidbody _myRigidbody;
		private Animation _myAnimation;

		/// <summary>
		/// The fallback is the main camera's transform. FixedUpdate does nothing until Initialise
		/// runs 0.1 s later. Needs a Rigidbody here and a child named "Seagull" that has an
		/// Animation.
		/// </summary>
		public void Start()
		{
			_fallbackTarget = new PositionReturnTransform( Core.Constants.Get.CamData.Main.transform );
			Invoke( nameof(Initialise), 0.1f );

			var t = transform.Find( "Seagull" );
			_myRigidbody = GetComponent<Rigidbody>();
			_myAnimation = t.GetComponent<Animation>();
		}

		private void Initialise()
		{
			_initialised = true;

			_myAnimation.Play();

			// The integer Random.Range excludes its maximum, so radius is 15–59, altitude 5–49 and
			// force 3–9.
			_radius = Random.Range( 15, 60 );
			_altitude = Random.Range( 5, 50 );

			_flyForce = Random.Range( 3, 10 );
			_angleInc = Random.Range( 0.4f, 0.5f );

			if ( Random.value > 0.5f )
			{
				_direction = EnumDirection.Clockwise;
			}
			else
			{
				_direction = EnumDirection.Anticlockwise;
			}

			// Sets the gull to layer 0, Unity's Default layer.
			gameObject.layer = 0;
		}

		public void FixedUpdate()
		{
			if ( !_initialised )
			{
				return;
			}

			var aimPoint = GetAimPoint( Target != null && Target.Valid ? Target : _fallbackTarget );
			Fly( aimPoint );
		}

		private Vector3 GetAimPoint( IPositionReturn targetToUse )
		{
			var realTarget = targetToUse.Position;

			// The angle steps in degrees on each fixed update, scaled by timeScale, so circling
			// stops while the game is paused.
			if ( _direction == EnumDirection.Clockwise )
			{
				_angle += _angleInc*Time.timeScale;
			}
			else
			{
				_angle -= _angleInc*Time.timeScale;
			}

			// Wraps to 1 or 359 instead of 0 or 360. For example, 359.8 + 0.5 moves on to 1.
			if ( _angle >= 360 )
			{
				_angle = 1;
			}

			if ( _angle <= 0 )
			{
				_angle = 359;
			}

			// Altitude swings ±10 with a period of about 63 s and never drops below 2. Radius
			// swings ±15 over about 628 s and never drops below 15.
			var newAltitude = _altitude + Mathf.Sin( Time.time*0.1f )*10f;
			newAltitude = Mathf.Max( newAltitude, 2 );

			var newRadius = _radius + Mathf.Cos( Time.time*0.01f )*15f;
			newRadius = Mathf.Max( newRadius, 15 );

			var yClamped = realTarget.y;
			// The target height is clamped to 25..250, so low or high targets still give a flight
			// band.
			yClamped = Mathf.Clamp( yClamped, 25, 250 );
			
			// Aim point = clamped target, plus an offset of the current radius at the current
			// angle around the vertical, plus the altitude offset.
			return new Vector3( realTarget.x, yClamped, realTarget.z ) +
			       Quaternion.Euler( 0, _angle, 0 )*
			       new Vector3( 0, 0, newRadius ) +
			       new Vector3( 0f, newAltitude, 0 );
		}

		internal void SetTarget( IPositionReturn positionReturn )
		{
			if ( positionReturn != null )
			{
				if ( positionReturn.Valid )
				{
					// Go to a new position.
					Target = positionReturn;
					// Retargets after a random 30 to 120 seconds.
					RetargetTime.Now( Aux.Rnd.NextFloat( 30f, 120f ) );
				}
				else
				{
					// Die
					Target = null;
				}
			}
			else
			{
				// Die
				Target = null;
			}
		}

		private void Fly( Vector3 aimPoint )
		{
			// Force flies towards our aim point and then matches the animation to
			// the speed.

			var targetVec = aimPoint - transform.position;
			float dist = targetVec.magnitude;

			// Within 2 units of the aim point, the gull gets no force, turn or animation change.
			if ( dist > 2 )
			{
				var relativeVerticalPos = targetVec.y;
				// The speed factor depends on how far the aim point lies above or below the gull,
				// and it scales both force and animation.
				var speed = Interp.TwoPointsClamped( -10f, 20f, 0f, 1f, relativeVerticalPos );
				_myRigidbody.AddForce( targetVec/dist*_flyForce*speed );

				// Flattened so the gull turns only around the vertical. The small x offset keeps
				// the vector non-zero when the aim point is straight above or below.
				targetVec.y = 0;
				targetVec.x += 0.001f;
				transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( targetVec, Vector3.up ), 1*Time.deltaTime );

				// Animation speeds are rewritten only when the speed factor moves by more than
				// 0.05.
				if ( Mathf.Abs( _cachedSpeed - speed ) > 0.05f )
				{
					_cachedSpeed = speed;
					foreach ( AnimationState animationState in _myAnimation )
					{
						animationState.speed = speed*3;
					}
				}
			}
		}
	}
}
