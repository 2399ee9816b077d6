/*
 * Estimates how much of the sun's light reaches the camera, from the atmosphere sphere that the
 * camera-to-sun ray crosses. Sphere.Intersection finds the entry and exit points, with the ray
 * parameter stored in w. Their distance gives the path length through the atmosphere. That length
 * is scaled against the longest chord that grazes the planet and inverted into a factor from 0 to
 * 1.
 */
using UnityEngine;
using SeltaNex.Geometry;

namespace AssemblyCSharp
{
    public class SunAttenuationCalculator
    {
        private Vector3 _sunPos;
        private Camera _camera;
        private Vector3 _planetPos;
        private float _atmosphereRadius;
        private float _planetRadius;


        public SunAttenuationCalculator(Vector3 sunPos, Camera camera, Vector3 planetPos, float atmosphereRadius, float planetRadius)
        {
            _sunPos = sunPos;
            _camera = camera;
            _planetPos = planetPos;
            _atmosphereRadius = atmosphereRadius;
            _planetRadius = planetRadius;
        }

        public float CalcPlanetBlockageFactor()
        {
            float blockageFactor;

            // Sunlight direction as seen from camera.
            Vector3 sunlightDirection = _sunPos - _camera.transform.position;

            // The direction is the unnormalised camera-to-sun vector, so t = 0 is the camera and t
            // = 1 the sun.
            SeltaNex.Geometry.Ray cameraSunlightRay = new SeltaNex.Geometry.Ray(_camera.transform.position, sunlightDirection);

            Sphere sphere = new Sphere(_planetPos, _atmosphereRadius);

            var p1 = new Vector4();
            var p2 = new Vector4();

            int intersections = sphere.Intersection(cameraSunlightRay, ref p1, ref p2);

            if (intersections == 0)
            {
                blockageFactor = 1.0f;
            }
            else if (intersections == 1)
            {
                // A tangent ray touches the atmosphere at one point only, so it is treated like a
                // miss.
                blockageFactor = 1.0f;
            }
            else
            {
                float pathLength;

                // w holds the ray parameter t; since p1 is always the nearer point, a negative t
                // means that point lies behind the camera.
                if (p1.w < 0.0f && p2.w < 0.0f) // both intersection points are behind than the camera.
                {
                    pathLength = 0.0f;
                }
                else if (p1.w < 0.0f && p2.w > 0.0f) // one of the intersection points is behind than the camera.
                {
                    // The camera is inside the atmosphere, so the path runs from the camera to the
                    // exit point.
                    pathLength = ((Vector3)p2 - cameraSunlightRay.Point(0.0f)).magnitude;
                }
                else
                {
                    pathLength = ((Vector3)p2 - (Vector3)p1).magnitude;
                }

                // Chord of the atmosphere that just touches the planet surface; for example,
                // atmosphere 10 and planet 8 give 2 * 6 = 12.
                float max = 2.0f * Mathf.Sqrt(_atmosphereRadius * _atmosphereRadius - _planetRadius * _planetRadius);

                // 0 - where camera's behind inside planet's atmosphere.
                // 1 - ray misses atmosphere completely.
                blockageFactor = (Mathf.Min(pathLength, max) / max);

                // Continuing that example, a path of 6 gives 6 / 12 = 0.5, which is inverted to
                // 0.5; paths of 12 or more give 0.
                blockageFactor = 1 - blockageFactor;
            }

            return blockageFactor;
        }
    }
}
