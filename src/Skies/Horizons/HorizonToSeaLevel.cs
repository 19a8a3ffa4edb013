/*
 * Keeps the horizon mesh sized from the planet's horizon constants and placed just below sea level
 * under the camera. The constructor assigns the shared horizon material and reads the graphics
 * profile. Update then rescales the mesh each frame. On a flat world it lays the mesh at y = -25
 * under the camera. Otherwise it moves the mesh along gravity to 25 below the surface offset and
 * turns it to face away from gravity.
 */
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Horizons
{
    public class HorizonToSeaLevel
    {
        private readonly Transform _myTransform;

        private MAdvGraphics _options;

        public HorizonToSeaLevel( Transform horizon )
        {
            //Set up transform
            _myTransform = horizon;
            // Starting depth scale, which the first Update replaces.
            _myTransform.localScale = new Vector3( _myTransform.localScale.x, _myTransform.localScale.y, 100 );

            //Set up material
            var meshRenderer = horizon.GetComponent<MeshRenderer>();
            // The shared material is assigned, so any change to it affects every renderer that
            // uses it.
            meshRenderer.sharedMaterial = R_Sky.HorizonMaterial.Get();
            
            _options = ProfileManager.Instance.GetModule<MAdvGraphics>();
        }

        public void Update( IEnvInputs inputs )
        {
            var planetConstants = PlanetList.MainFrame.PlanetInfo.Planet;

            var diameter = planetConstants.HorizonDiameter;
            // When the CPU ocean is forced, the diameter is capped at 4600. For example, 10000
            // becomes 4600, while 3000 stays 3000.
            if ( _options.ForceCpuOcean )
            {
                diameter = Mathf.Min( diameter, 4600 );
            }

            var height = planetConstants.HorizonHeight; // This does not change w.r.t users options.

            // Local z ends up vertical because of the rotations below, so height is the vertical
            // extent.
            _myTransform.localScale = new Vector3( diameter, diameter, height );

            var camPos = Core.Constants.Get.CamData.Position;


            if ( planetConstants.FlatWorld )
            {
                // No curving this thing, just put it at -25 (nice and 'visibly' low). 
                var newCamPos = camPos;
                // Keeps the camera's x and z, so the plane follows the camera horizontally.
                newCamPos.y = -25f;
                _myTransform.position = newCamPos;
                _myTransform.rotation = Quaternion.LookRotation( Vector3.up );
            }
            else
            {
                //Adjust position
                var gravDir = UniMath.MainFrame.GravityDirection( camPos );

                //First find out how far to move
                var yAdjust = planetConstants.PlanetSurfaceYAdjust( new Vector3( 0, 0, diameter/2f ) );

                //Put it slightly underwater so that the water and horizon dont Z-fight
                PosRot newCamPos = UniMath.MainFrame.MovePointToAltitude( camPos, yAdjust - 25f );

                //now set it
                _myTransform.position = newCamPos;
                // Faces away from gravity, so local z points up, as in the flat case.
                _myTransform.rotation = Quaternion.LookRotation( -gravDir );
            }
        }
    }
}
