/* Computes the optical-depth texture that the atmosphere shaders look up; OpticalDepthCalculator
 * imports it as PE.Plugin. */
#include <math.h>

/* A ray from a point inside the outer sphere: the distance to where it leaves that sphere. */
static float exitDistance(float height, float cosAngle, float radius)
{
    float b = height * cosAngle;
    return -b + sqrtf(b * b - height * height + radius * radius);
}

static float density(float height, float innerRadius, float thickness, float scaleHeight)
{
    return expf(-(height - innerRadius) / (scaleHeight * thickness));
}

/* bits: width x height texels of four floats (r, g, b, a), row by row. Row y holds points from the
 * planet's surface (y = 0) to the top of the atmosphere; column x holds rays from straight up (x = 0)
 * to straight down. r is the density at the point, g the optical depth along the ray in units of the
 * atmosphere's thickness, large where the ray meets the planet. */
void UpdateOpticalDepthTexture(float *bits, int width, int height, int numSampleSpheresAlongTheRay,
                               float innerRadius, float outerRadius, float scaleHeight)
{
    const float blocked = 1.0e6f;
    float thickness = outerRadius - innerRadius;

    for (int y = 0; y < height; ++y)
    {
        float h = innerRadius + (float)y / (height - 1) * thickness;

        for (int x = 0; x < width; ++x)
        {
            float cosAngle = 1.0f - 2.0f * (float)x / (width - 1);
            float *texel = bits + 4 * (y * width + x);
            float b = h * cosAngle;
            float depth;

            /* Downward rays that reach the inner sphere are all absorbed. */
            if (cosAngle < 0.0f && b * b - h * h + innerRadius * innerRadius >= 0.0f)
            {
                depth = blocked;
            }
            else
            {
                float step = exitDistance(h, cosAngle, outerRadius) / numSampleSpheresAlongTheRay;
                depth = 0.0f;
                for (int i = 0; i < numSampleSpheresAlongTheRay; ++i)
                {
                    float t = (i + 0.5f) * step;
                    float sh = sqrtf(h * h + 2.0f * t * b + t * t);
                    depth += density(sh, innerRadius, thickness, scaleHeight) * step;
                }
                depth /= thickness;
            }

            texel[0] = density(h, innerRadius, thickness, scaleHeight);
            texel[1] = depth;
            texel[2] = 0.0f;
            texel[3] = 1.0f;
        }
    }
}
