public static class Tween
{
    /// <summary>
    /// Penner's cubic ease in/out: time t of duration d, from b by change c.
    /// </summary>
    public static float CubicEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1)
        {
            return c / 2 * t * t * t + b;
        }
        t -= 2;
        return c / 2 * (t * t * t + 2) + b;
    }
}
