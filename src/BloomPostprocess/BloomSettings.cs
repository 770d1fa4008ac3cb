using System;

namespace BloomPostprocess
{
    /// <summary>
    /// Indexes into BloomSettings.PresetSettings. The game uses only Menu, which gestionbloom also
    /// changes while racing.
    /// </summary>
    public enum BloomPresets
    {
        Menu = 6,
    }

    /// <summary>
    /// How strong the bloom is. The fields are written while the game runs (tunnels darken the
    /// Menu preset), and BloomComponent reads them on every Draw.
    /// </summary>
    public class BloomSettings
    {
        // Brightness, 0 to 1, below which a pixel does not glow.
        public float BloomThreshold;

        // Spread of the glow (Gaussian deviation, in half-size pixels).
        public float BlurAmount;

        public float BloomIntensity;
        public float BaseIntensity;

        // 0 is grey, 1 leaves the colour as it is, above 1 makes it stronger.
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings(float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// Shared objects, indexed by BloomPresets: a change to a preset is seen by every
        /// component using it. Indexes 0 to 5 are presets the game does not use; they leave the
        /// picture as it is.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(1, 0, 0, 1, 1, 1),
            new BloomSettings(1, 0, 0, 1, 1, 1),
            new BloomSettings(1, 0, 0, 1, 1, 1),
            new BloomSettings(1, 0, 0, 1, 1, 1),
            new BloomSettings(1, 0, 0, 1, 1, 1),
            new BloomSettings(1, 0, 0, 1, 1, 1),
            // Menu, the race look: gestionbloom eases BaseIntensity back to 1 and BloomThreshold
            // up to 0.75 outside tunnels, and sets the other four each frame.
            new BloomSettings(0.75f, 8, 1.55f, 1, 2.7f, 1.2f),
        };
    }
}
