/*
 * Produces smooth 3D value noise from a stateless integer hash, so the same coordinates always
 * give the same value.
 */
using UnityEngine;

namespace QuavaRa
{
    public static class Noise
    {
        /// <summary>
        /// Smooth value noise in 0..1: random values at whole coordinates, blended with a smooth
        /// curve in between, so nearby points give nearby values.
        /// </summary>
        public static float GetNoise(float x, float y, float z)
        {
            // Trilinear blend of the eight lattice corners around the point.
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y), z0 = Mathf.FloorToInt(z);
            // Fade maps 0 to 0, 0.5 to 0.5 and 1 to 1 with zero slope at both ends, so cells join
            // without creases.
            float u = Fade(x - x0), v = Fade(y - y0), w = Fade(z - z0);

            float x00 = Mathf.Lerp(Hash(x0, y0, z0), Hash(x0 + 1, y0, z0), u);
            float x10 = Mathf.Lerp(Hash(x0, y0 + 1, z0), Hash(x0 + 1, y0 + 1, z0), u);
            float x01 = Mathf.Lerp(Hash(x0, y0, z0 + 1), Hash(x0 + 1, y0, z0 + 1), u);
            float x11 = Mathf.Lerp(Hash(x0, y0 + 1, z0 + 1), Hash(x0 + 1, y0 + 1, z0 + 1), u);

            return Mathf.Lerp(Mathf.Lerp(x00, x10, v), Mathf.Lerp(x01, x11, v), w);
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6f - 15f) + 10f);
        }

        private static float Hash(int x, int y, int z)
        {
            unchecked
            {
                int h = x * 374761393 + y * 668265263 + z * 1274126177;
                h = (h ^ (h >> 13)) * 1274126177;
                // Clearing the sign bit and dividing by int.MaxValue keeps the result in 0..1.
                return ((h ^ (h >> 16)) & 0x7fffffff) / (float)int.MaxValue;
            }
        }
    }
}
