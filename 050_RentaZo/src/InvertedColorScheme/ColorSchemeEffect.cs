/*
 * Holds two Magnification API color effects as 5×5 matrices with the per-channel offsets in the
 * fifth row. Normal is the identity matrix, and Inverted flips the brightness of red, green and
 * blue while leaving alpha unchanged.
 */
namespace RentaZo.InvertedColorScheme
{
    class ColorSchemeEffect
    {
        /// <summary>
        /// Each color channel becomes c × invFactor + add, so white (1.0) maps to 0.1 and black
        /// maps to 0.9, a softened inversion rather than full black and white.
        /// </summary>
        const float invFactor = -0.8f;
        const float addR = 0.9f;
        const float addG = 0.9f;
        const float addB = 0.9f;

        internal static MAGCOLOREFFECT Inverted = new MAGCOLOREFFECT
        {
            transform = new float[]{invFactor,  0.0F,  0.0F, 0.0F, 0.0F, 
                              0.0F,  invFactor,  0.0F, 0.0F, 0.0F, 
                              0.0F,  0.0F,  invFactor, 0.0F, 0.0F, 
                              0.0F,  0.0F,  0.0F,  1.0F, 0.0F, 
                              addR, addG, addB, 0.0F, 1.0F} 
        };
        internal static MAGCOLOREFFECT Normal = new MAGCOLOREFFECT
        {
            transform = new float[]{1.0F,  0.0F,  0.0F, 0.0F, 0.0F, 
                              0.0F,  1.0F,  0.0F, 0.0F, 0.0F, 
                              0.0F,  0.0F,  1.0F, 0.0F, 0.0F, 
                              0.0F,  0.0F,  0.0F,  1.0F, 0.0F, 
                              0.0F, 0.0F, 0.0F, 0.0F, 1.0F} 
        };
    }
}
