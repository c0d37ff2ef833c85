/*
 * Fills an odd-length array with a symmetric set of Gaussian weights, normalized to sum to 1. The
 * center weight comes first, and each distance's weight is stored twice.
 */
using System;

namespace GraphiXNA.MathHelpers
{
    public static class Gaussian
    {
        public static void Fill(float[] Weights, float theta)
        {
            if (Weights == null)
                throw new ArgumentNullException("Weights");

            if (Weights.Length % 2 != 1)
                throw new ArgumentException("Array length must be odd.");

            Weights[0] = Formula(0, theta);

            float totalWeights = Weights[0];

            // Pair i holds distance i+1 at indices 2i+1 and 2i+2. For length 5 the layout is w0,
            // w1, w1, w2, w2.
            for (int i = 0; i < (Weights.Length / 2); ++i)
            {
                float Weight = Formula(i + 1, theta);
                Weights[(i * 2) + 1] = Weight;
                Weights[(i * 2) + 2] = Weight;
                totalWeights += Weight * 2;
            }

            // Dividing by the sum makes the weights total 1, so the constant factor in Formula
            // cancels out.
            for (int i = 0; i < Weights.Length; ++i)
                Weights[i] /= totalWeights;
        }

        private static float Formula(float radius, float theta)
        {
            theta += float.Epsilon;
            return (float)((0.39894228 * theta) * Math.Exp(-(radius * radius) / (2 * theta * theta)));
        }
    }
}
