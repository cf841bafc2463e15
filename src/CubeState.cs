using System;

/// <summary>
/// Quantized network state of one cube (player or ball): integers in 1/UnitsPerMeter units, the
/// rotation as smallest three (index of the largest component, then the other three in
/// RotationBits each), and its authority. Two states are equal when every field is.
/// </summary>
public struct CubeState : IEquatable<CubeState>
{
    public bool active;

    public int authorityIndex;                  // client index + 1 of the authority, 0 = none
    public ushort authoritySequence;
    public ushort ownershipSequence;

    public int position_x;
    public int position_y;
    public int position_z;

    public uint rotation_largest;
    public uint rotation_a;
    public uint rotation_b;
    public uint rotation_c;

    public int linear_velocity_x;
    public int linear_velocity_y;
    public int linear_velocity_z;

    public int angular_velocity_x;
    public int angular_velocity_y;
    public int angular_velocity_z;

    /// <summary>
    /// Starting value before a real state is looked up: every field zero, inactive.
    /// </summary>
    public static readonly CubeState defaults = new CubeState();

    public bool Equals(CubeState other)
    {
        return active == other.active &&
               authorityIndex == other.authorityIndex &&
               authoritySequence == other.authoritySequence &&
               ownershipSequence == other.ownershipSequence &&
               position_x == other.position_x &&
               position_y == other.position_y &&
               position_z == other.position_z &&
               rotation_largest == other.rotation_largest &&
               rotation_a == other.rotation_a &&
               rotation_b == other.rotation_b &&
               rotation_c == other.rotation_c &&
               linear_velocity_x == other.linear_velocity_x &&
               linear_velocity_y == other.linear_velocity_y &&
               linear_velocity_z == other.linear_velocity_z &&
               angular_velocity_x == other.angular_velocity_x &&
               angular_velocity_y == other.angular_velocity_y &&
               angular_velocity_z == other.angular_velocity_z;
    }

    public override bool Equals(object obj)
    {
        return obj is CubeState && Equals((CubeState)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = position_x;
            hash = hash * 31 + position_y;
            hash = hash * 31 + position_z;
            hash = hash * 31 + (int)rotation_a;
            hash = hash * 31 + linear_velocity_x;
            hash = hash * 31 + authorityIndex;
            return hash;
        }
    }
}
