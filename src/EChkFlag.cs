/*
 * Bit flag values, each a distinct power of two, combinable with bitwise OR.
 */
using UnityEngine;

public static class EChkFlag
{
    public static int None = 0;
    public static int Levelup = 1;
    public static int Upgrade = (1<<1);
    public static int Evolution = (1<<2);
    public static int Overlimit = (1<<3);
}
