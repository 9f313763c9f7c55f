using UnityEngine;

/// <summary>
/// Packs directions, rotations and 2D vectors into single floats or ints for network sending. Only
/// the rotation about Z is kept, and each vector axis becomes a 16-bit fixed-point value. Each
/// Compress method pairs with the Decompress method of the same name.
/// </summary>
public static class Compressor { //Http://answers.unity3d.com/questions/196540/saving-vector3-in-playerprefs.html

    public static float CompressDirection(Vector3 direction)
    {
        // The sign of the cross product's Z separates counter-clockwise (0..180) from clockwise.
        // For (0,-1,0), z = -1, so the result is 360 - 90 = 270.
        if (Vector3.Cross(Vector3.right, direction).z >= 0)
        {
            return Vector3.Angle(Vector3.right, direction);
        }
        return 360 - Vector3.Angle(Vector3.right, direction);
    }

    public static Vector3 DecompressDirection(float dirAngle)
    {
        Quaternion rotation = Quaternion.Euler(0, 0, dirAngle);
        return rotation * Vector3.right;
    }

    public static float CompressQuaternion(Quaternion quat)
    {
        // X and Y rotation are discarded; only the angle about Z survives.
        return quat.eulerAngles.z;
    }

    public static Quaternion DecompressQuaternion(float dirAngle)
    {
        return Quaternion.Euler(0, 0, dirAngle);
    }

    public static int CompressVector(Vector2 vec, float maxAbsoluteValue, float precision)
    {
        // Adding maxAbsoluteValue makes the value non-negative. For x = 1 with 500 and 50 this
        // gives 501 * 50 = 25050, in steps of 1/50 = 0.02.
        int x = Mathf.RoundToInt((vec.x + maxAbsoluteValue) * precision);
        int y = Mathf.RoundToInt((vec.y + maxAbsoluteValue) * precision);
        // Each half must stay within 0..65535, which holds for inputs within ±maxAbsoluteValue (at
        // most 1000 * 50 = 50000 here). x in the top 16 bits can set the sign bit.
        return (x << 16) | y;
    }

    public static Vector2 DecompressVector(int vec, float maxAbsoluteValue, float precision)
    {
        // Masking with 0xFFFF removes the sign extension of the arithmetic shift, so a negative
        // packed int still yields the right x.
        int x = (vec >> 16) & 0xFFFF;
        int y = vec & 0xFFFF;
        float floatX = x / precision - maxAbsoluteValue;
        float floatY = y / precision - maxAbsoluteValue;
        return new Vector2(floatX, floatY);
    }

    public static int CompressPosition(Vector2 position)
    {
        return CompressVector(position, 500f, 50f);
    }

    public static Vector2 DecompressPosition(int position)
    {
        return DecompressVector(position, 500f, 50f);
    }
    public static int CompressVelocity(Vector2 veclocity)
    {
        return CompressVector(veclocity, 500f, 50f);
    }

    public static Vector2 DecompressVelocity(int veclocity)
    {
        return DecompressVector(veclocity, 500f, 50f);
    }
}
