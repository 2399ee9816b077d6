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

        public Ray(Vector3 direction)
        {
            _origin = new Vector3(0.0f, 0.0f, 0.0f);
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
