using System;

namespace NetworkPrediction
{
    /// <summary>
    /// Average of the last sampleCount values added; coche uses it to smooth the clock difference
    /// with a remote machine. Before sampleCount values have come in, it averages those there are.
    /// </summary>
    public class RollingAverage
    {
        // The last values, written in a circle: the newest overwrites the oldest.
        float[] muestras;
        int siguiente = 0;
        int cuenta = 0;

        public RollingAverage(int sampleCount)
        {
            muestras = new float[sampleCount];
        }

        public void AddValue(float newValue)
        {
            muestras[siguiente] = newValue;
            siguiente = (siguiente + 1) % muestras.Length;
            if (cuenta < muestras.Length)
                cuenta++;
        }

        /// <summary>
        /// 0 until a value has been added.
        /// </summary>
        public float AverageValue
        {
            get
            {
                if (cuenta == 0)
                    return 0;
                // Summed afresh each time, so no rounding builds up over a long race.
                float suma = 0;
                for (int i = 0; i < cuenta; i++)
                    suma += muestras[i];
                return suma / cuenta;
            }
        }
    }
}
