/// <summary>
/// Ballistic prediction on the quantized integer state, so sender and receiver reach exactly the
/// same result from the same baseline: each physics tick gravity is taken from the vertical
/// velocity, then the velocity moves the position (no drag, no collisions); angular velocity is
/// kept.
/// </summary>
public class Prediction
{
    const long Micro = 1000000;

    int gravityPerTick;                         // units per second lost by vertical velocity each tick
    long tickMicros;                            // length of a tick in microseconds

    public Prediction(MultiplayerContextConfiguration configuration)
    {
        gravityPerTick = (int)System.Math.Round(9.81 * configuration.UnitsPerMeter / configuration.PhysicsFrameRate);
        tickMicros = (long)System.Math.Round(Micro / (double)configuration.PhysicsFrameRate);
    }

    /// <summary>
    /// Predicts the state numTicks physics ticks after the given one. Positions are carried in
    /// millionths of a unit between ticks and rounded once at the end.
    /// </summary>
    public void PredictBallistic(int numTicks,
                                 int position_x, int position_y, int position_z,
                                 int linear_velocity_x, int linear_velocity_y, int linear_velocity_z,
                                 int angular_velocity_x, int angular_velocity_y, int angular_velocity_z,
                                 out int predicted_position_x, out int predicted_position_y, out int predicted_position_z,
                                 out int predicted_linear_velocity_x, out int predicted_linear_velocity_y, out int predicted_linear_velocity_z,
                                 out int predicted_angular_velocity_x, out int predicted_angular_velocity_y, out int predicted_angular_velocity_z)
    {
        long x = position_x * Micro;
        long y = position_y * Micro;
        long z = position_z * Micro;
        long vy = linear_velocity_y;

        for (int i = 0; i < numTicks; i++)
        {
            vy -= gravityPerTick;
            x += linear_velocity_x * tickMicros;
            y += vy * tickMicros;
            z += linear_velocity_z * tickMicros;
        }

        predicted_position_x = RoundMicro(x);
        predicted_position_y = RoundMicro(y);
        predicted_position_z = RoundMicro(z);

        predicted_linear_velocity_x = linear_velocity_x;
        predicted_linear_velocity_y = (int)vy;
        predicted_linear_velocity_z = linear_velocity_z;

        predicted_angular_velocity_x = angular_velocity_x;
        predicted_angular_velocity_y = angular_velocity_y;
        predicted_angular_velocity_z = angular_velocity_z;
    }

    static int RoundMicro(long value)
    {
        if (value >= 0)
            return (int)((value + Micro / 2) / Micro);
        return -(int)((-value + Micro / 2) / Micro);
    }
}
