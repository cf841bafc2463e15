/// <summary>
/// Difference of a cube's position and velocities from a baseline (or from a prediction), in the
/// integer units of CubeState. Rotation is never sent as a delta.
/// </summary>
public struct CubeDelta
{
    public int position_delta_x;
    public int position_delta_y;
    public int position_delta_z;

    public int linear_velocity_delta_x;
    public int linear_velocity_delta_y;
    public int linear_velocity_delta_z;

    public int angular_velocity_delta_x;
    public int angular_velocity_delta_y;
    public int angular_velocity_delta_z;
}
