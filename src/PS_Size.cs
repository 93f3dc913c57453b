namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// Page sizes are in PostScript points, 72 to the inch.
    /// </summary>
    public static class PS_Size
    {
        public static float mm2pt(float mm)
        {
            return mm * 72f / 25.4f;
        }
    }

    /// <summary>
    /// What GetColor reports: 0 for a single value, 1 for four CMYK components.
    /// </summary>
    public enum Color
    {
        Absence = 0,
        CMYK = 1
    }
}
