/// <summary>
/// Pool key under which SlowMotionPowerUp hands its pickup back to Pooling.
/// </summary>
public enum PowerUpPool
{
    slowMotionPowerUp
}
