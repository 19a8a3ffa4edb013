/*
 * Plane maths for the planar reflection camera: the matrix that mirrors the world about a plane,
 * and a world plane expressed in a camera's space for an oblique near clip plane.
 */
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Maths
{
    public static class ShaderMaths
    {
        /// <summary>
        /// The plane is (n, d) with n of unit length: a point p lies on it when dot(n, p) + d = 0.
        /// The mirror image of p is p - 2 (dot(n, p) + d) n, which is I - 2 n n^T with -2 d n as the
        /// translation.
        /// </summary>
        public static void CalculateReflectionMatrix(ref Matrix4x4 reflectionMat, Vector4 plane)
        {
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    reflectionMat[row, column] = (row == column ? 1f : 0f) - 2f * plane[row] * plane[column];
                }
                reflectionMat[row, 3] = -2f * plane[3] * plane[row];
                reflectionMat[3, row] = 0f;
            }
            reflectionMat[3, 3] = 1f;
        }

        /// <summary>
        /// The plane through pos, moved clipPlaneOffset along its normal, in the camera's space; a
        /// sideSign of -1 flips it to face the other way.
        /// </summary>
        public static Vector4 CameraSpacePlane(Camera cam, Vector3 pos, Vector3 normal, float sideSign, float clipPlaneOffset)
        {
            Matrix4x4 worldToCamera = cam.worldToCameraMatrix;
            Vector3 point = worldToCamera.MultiplyPoint(pos + normal * clipPlaneOffset);
            Vector3 cameraNormal = worldToCamera.MultiplyVector(normal).normalized * sideSign;
            return new Vector4(cameraNormal.x, cameraNormal.y, cameraNormal.z, -Vector3.Dot(point, cameraNormal));
        }
    }
}
