/*
 * Gathers the shared services an environment provides as read-only properties: the BufferServer
 * for networking, the tracker, the ServerWorld and the CursorDB.
 */
using ProjectorToolkit.Network;
using ProjectorToolkit.Tracking;
using ProjectorToolkit.Configuration;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Controller;
using ProjectorToolkit.World;

namespace ProjectorToolkit
{
    public interface IEnvironment
    {
        BufferServer Server { get; }
        ITracker Tracker { get; }
        ServerWorld World { get; }
        CursorDB CursorDB { get; }
    }
}
