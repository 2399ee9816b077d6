/*
 * A ray stored as an origin and a direction, with Point(t) = origin + t * direction. The direction
 * is not normalised, so t counts in multiples of its length. For example, origin (1,0,0),
 * direction (0,2,0) and t = 0.5 give (1,1,0).
 */
using UnityEngine;

namespace SeltaNex.Geometry
{
    /// <summary>
    /// The class represents ray.
    /// </summary>
    public class Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        /// <summary>
        /// The origin is placed at the world zero point.
        /// </summary>
        public Ray(Vector3 direction)
        {
            _origin = Vector3.zero;
            _direction = direction;
        }

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public Vector3 Point(float t)
        {
            return _origin + t * _direction;
        }
    }
}
