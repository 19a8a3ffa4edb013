/*
 * Places the ocean grid on the y = 0 plane relative to a camera. SimpleCalc gives the corner of a
 * square patch pushed half a patch ahead of the camera. ProjPntToWorld turns a projected point
 * into a world point on y = 0 no further than maxDist from the camera. It relies on MulVec for its
 * row-by-vector matrix products.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Maths
{
    public class GridCalculator
    {
        // == SimpleCalculation
        public Vector3 SimpleCalc(Transform cam, float patchSize)
        {
            Vector3 lFwd = cam.forward;
            // An upward-looking forward keeps only its horizontal part, so upward pitch never
            // moves the patch. Looking straight up leaves a zero vector, and the patch then
            // centres on the camera.
            lFwd.y = Mathf.Min( lFwd.y , 0.0f );
            lFwd = lFwd.normalized;

            Vector3 fwd = cam.position + lFwd * patchSize / 2.0f;

            // Example: a camera at (10, 5, 20) facing +z with patchSize 100 gives fwd (10, 5, 70)
            // and corner (-40, 0, 20).
            Vector3 lPos = fwd - Vector3.right * patchSize / 2.0f - Vector3.forward * patchSize / 2.0f;
            lPos.y = 0.0f;

            return lPos;
        }

        // == ProjPntToWorld
        private Vector3 ProjPntToWorld(Vector3 pnt, Camera cam, Matrix4x4 invProj, Matrix4x4 invView, float maxDist, GameObject gameObject)
        {
            Vector3 camPos = cam.transform.position;
            Vector4 pnt2 = new Vector4(pnt.x, pnt.y, pnt.z, 1.0f);
            // Negating and then restoring x flips y, z and w of the unprojected point. w is then
            // zeroed so that invView treats it as a direction.
            pnt2 = -MulVec(invProj, pnt2);
            pnt2.x = -pnt2.x;
            pnt2.w = 0.0f;
            pnt2 = MulVec(invView, pnt2);

            Vector3 viewVec = new Vector3(pnt2.x, pnt2.y, pnt2.z);

            // Rays level with or above the horizon never reach y = 0. For these, the point is
            // instead placed maxDist out along a direction built from the camera's yaw alone.
            if (viewVec.y >= -0.001)
            {
                Vector3 camFwd = cam.transform.forward;
                float camAngle = Mathf.Atan2(camFwd.x, camFwd.z);
                Vector3 camRot = new Vector3(0, camAngle * Mathf.Rad2Deg, 0);

                Vector3 tempPos = gameObject.transform.position;
                gameObject.transform.position = Vector3.zero;
                // The passed object is borrowed as a scratch transform: it is moved to the origin,
                // yawed and read, then left at identity rotation and its old position.
                gameObject.transform.Rotate(camRot);

                Matrix4x4 toLocal = gameObject.transform.worldToLocalMatrix;
                toLocal = toLocal.inverse;

                gameObject.transform.rotation = Quaternion.identity;
                gameObject.transform.position = tempPos;

                pnt2.Set(pnt.x, 0.0f, pnt.z, 1.0f);
                pnt2 = -MulVec(invProj, pnt2);
                pnt2.x = -pnt2.x;
                pnt2.w = 0.0f;
                pnt2 = MulVec(toLocal, pnt2);

                viewVec.Set(pnt2.x, pnt2.y, pnt2.z);
                viewVec.Normalize();

                Vector3 newPos = camPos + viewVec * maxDist;
                newPos.y = 0.0f;
                return newPos;
            }

            // Scales the ray so it reaches y = 0. Camera y 10 and ray (0, -0.5, 1) give (0, -10,
            // 20), about 22.4 long; with maxDist 15 the point is cut to 15 units along that ray
            // and flattened to y 0.
            viewVec *= Mathf.Abs(camPos.y / viewVec.y);
            if (viewVec.magnitude > maxDist)
            {
                viewVec.Normalize();
                Vector3 newPos = camPos + viewVec * maxDist;
                newPos.y = 0.0f;

                return newPos;
            }

            return camPos + viewVec;
        }

        // == MulVec
        private Vector4 MulVec(Matrix4x4 mat, Vector4 vec)
        {
            // Same result as mat * vec: each component is the dot product of one matrix row with
            // vec.
            Vector4 res;

            Vector4 mRow = mat.GetRow(0);
            res.x = vec.x * mRow.x +
                vec.y * mRow.y +
                vec.z * mRow.z +
                vec.w * mRow.w;

            mRow = mat.GetRow(1);
            res.y = vec.x * mRow.x +
                vec.y * mRow.y +
                vec.z * mRow.z +
                vec.w * mRow.w;

            mRow = mat.GetRow(2);
            res.z = vec.x * mRow.x +
                vec.y * mRow.y +
                vec.z * mRow.z +
                vec.w * mRow.w;

            mRow = mat.GetRow(3);
            res.w = vec.x * mRow.x +
                vec.y * mRow.y +
                vec.z * mRow.z +
                vec.w * mRow.w;

            return res;
        }
    }
}
