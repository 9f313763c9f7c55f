/*
 * Sorts a ping into three bands: below 200 is OK, 200 to 299 is Meh, and 300 or more is Poor.
 */
using UnityEngine;

public class Connection
{
    public enum Status
    {
        OK = 0, Meh = 1, Poor = 2
    }

    public static Status GetConnectionStatus(int ping)
    {
        if (ping < 200)
            return Status.OK;
        else if (ping < 300)
            return Status.Meh;
        else
            return Status.Poor;
    }
}
