// Stand-in for Codes.Elnevan.IntVectors' Vector3i: a vector of three ints.
using System;

namespace Codes.Elnevan.IntVectors
{
    [Serializable]
    public struct Vector3i
    {
        public int x, y, z;

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
