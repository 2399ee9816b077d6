/*
 * A sphere with a centre and a radius that can intersect a Ray. Intersection solves the ray's
 * quadratic and returns how many hits there are. It writes each hit's point into xyz and its ray
 * parameter t into w.
 */
using UnityEngine;

namespace SeltaNex.Geometry
{
    /// <summary>
    /// The class represents sphere.
    /// </summary>
    public class Sphere
    {
        private float _radius;
        private Vector3 _center;

        public Sphere(float radius)
        {
            _radius = radius;
            _center = Vector3.zero;
        }
        public Sphere(Vector3 center, float radius)
        {
            _center = center;
            _radius = radius;
        }

        /// <summary>
        /// This function calculates ray/instance interseection.
        /// </summary>
        /// <param name="ray">An incident ray.</param>
        public int Intersection(Ray ray, ref Vector4 p1, ref Vector4 p2)
        {
            // Putting origin + t * D into |X - centre|² = r² gives a t² + b t + c = 0, with P the
            // origin relative to the centre.
            Vector3 P = ray.origin - _center;
            Vector3 D = ray.direction;

            float a = Vector3.Dot(D, D);
            float b = 2f * Vector3.Dot(P, D);
            float c = Vector3.Dot(P, P) - (_radius * _radius);

            // The discriminant: a negative value means a miss, zero a tangent, and a positive
            // value two hits.
            float q = b * b - 4f * a * c;

            if (q < 0.0f)
            {
                return 0;
            }
            else if (q == 0.0f)
            {
                // In the tangent case only p1 is written; p2 keeps whatever the caller passed in.
                float root = -b / (2f * a);

                Vector3 point = ray.Point(root);

                p1.Set(point.x,
                       point.y,
                       point.z,
                       root);

                return 1;
            }
            else if (q > 0.0f)
            {
                float root = Mathf.Sqrt(q);

                // Since a = |D|² is positive, t1 < t2, so p1 is always the nearer point along the
                // ray. For example, origin (0,0,-5), D (0,0,1) and radius 1 at zero give b = -10,
                // c = 24 and q = 4, so t1 = 4 and t2 = 6.
                float t1 = (-b - root) / (2f * a);
                Vector3 point1 = ray.Point(t1);

                p1.Set(point1.x,
                       point1.y,
                       point1.z,
                       t1);

                float t2 = (-b + root) / (2f * a);
                Vector3 point2 = ray.Point(t2);

                p2.Set(point2.x,
                       point2.y,
                       point2.z,
                       t2);

                return 2;
            }

            // Reached only when q is NaN, since none of the comparisons hold then.
            return 0;
        }
    }
}
