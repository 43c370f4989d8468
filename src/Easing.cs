using UnityEngine;

namespace QuavaRa
{
    public static class Easing
    {
        /// <summary>
        /// Eases t in 0..1 in and out on the type's curve; Step jumps at the middle, the power
        /// curves (Quadratic to Quintic) accelerate to the middle and slow down after it.
        /// </summary>
        public static float EaseInOut(float t, EasingType type)
        {
            t = Mathf.Clamp01(t);

            switch (type)
            {
                case EasingType.Step:
                    return t < 0.5f ? 0f : 1f;
                case EasingType.Linear:
                    return t;
                case EasingType.Sine:
                    return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
                default:
                    // Quadratic is power 2, each later member one more.
                    float power = (int)type - (int)EasingType.Quadratic + 2;
                    return t < 0.5f
                        ? Mathf.Pow(2f * t, power) / 2f
                        : 1f - Mathf.Pow(2f - 2f * t, power) / 2f;
            }
        }
    }
}
